/*
 * Drives the final battle's energy bar. PowerUp fills the slider, and a full bar marks the win,
 * starts the hero's win and the battle manager's ray reaction, then slides the bar away. A missed
 * bullet empties the bar, starts a timed alarm during which gains are refused, sends five pooled
 * effects toward the boss and raises OnMissBulet. StartGame must run before the first miss,
 * because the effect spawns use the pool and the instances it caches.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using OBTAVEL;

public class EnergyVisualize : MonoBehaviour {

    public delegate void CallBack(int line);
    public static event CallBack OnMissBulet;

    public static EnergyVisualize Instance;
    [SerializeField] private Slider energySlider;
    [SerializeField] private int missBuletPowerPercent;
    [SerializeField] private int maxMissCount;
    [SerializeField] private int missCount;
    [SerializeField] private float speedEnergyGain;
    [SerializeField] private ParticleSystem radioWave;
    [SerializeField] private GameObject energyAlarmOutline;
    [SerializeField] private float alarmTime;
    [SerializeField] private GameObject energyBlueOutline;
    [SerializeField] private ParticleSystem energyParticle;
    [SerializeField] private float energyTime;
    [SerializeField] private Transform energyDisablePos;
    Pool energyEffectPool;
    RewartEnergyEffect rewartEnergyEffect;
    SuperBoss superBoss;
    private Tween waitAlarmTween;
    private Tween energyTween;
    private Tween waitEnergyTween;
    private bool isEnergyActive;
    private bool isPause;
    private bool isAlarm;
    private bool isFail;
    private bool isWin;


    /// <summary>
    /// Fill as a fraction of the maximum: a value of 30 on a slider with maxValue 60 gives 0.5.
    /// </summary>
    public float EnergySliderPercent {
        get {
            return energySlider.value/energySlider.maxValue;
        }
    }
    public bool IsWin {
        get {
            return isWin;
        }
    }

    void Awake() {
        Instance = this;
    }
    public void StartGame() {
        energyEffectPool = PoolManager.GetPoolByName("EnergyEffectPool");
        rewartEnergyEffect = RewartEnergyEffect.Instance;
        superBoss = SuperBoss.Instance;
        radioWave.gameObject.SetActive(true);
    }
    /// <summary>
    /// Gains are dropped while paused, won, failed or during the alarm. Each accepted gain
    /// refreshes the particle timer, and reaching maxValue triggers the win once, because isWin
    /// then blocks later calls.
    /// </summary>
    public void PowerUp(float energy) {
        if(!isPause && !isWin && !isFail && !isAlarm) {
            energySlider.value += energy;
            EnergyActiveCheck();
            if(energySlider.value >= energySlider.maxValue) {
                GyperRayLaunch();
            }
        }
        
    }
    public void Fail() {
        isFail = true;
    }
    /// <summary>
    /// The blue outline shows for two seconds before the bar is hidden. The radio wave stops
    /// looping, so its current cycle can finish.
    /// </summary>
    void GyperRayLaunch() {
        isWin = true;
        radioWave.loop = false;
        energyBlueOutline.SetActive(true);
        DOVirtual.DelayedCall(2, () =>{
            energyBlueOutline.SetActive(false);
            HideEnergy();
        });
        IngenerHero.Instance.WinGame();
        FinalBattleManager.Instance.GyperRayLaunchReaction();
    }
    void HideEnergy() {
        energySlider.transform.DOMove(energyDisablePos.position, 0.8f).SetEase(Ease.Linear);
    }

    /// <summary>
    /// After a win, misses are ignored. Otherwise the bar resets to zero, so all progress is lost,
    /// and listeners receive the line index.
    /// </summary>
    public void MissBulet(int line) {
        if(isWin){
            return;
        }
        energySlider.value = 0;
        Alarm();
        EneregyWave();
        AudioController.PlaySound("Portarl");
        if(OnMissBulet != null) {
            OnMissBulet(line);
        }
    }
    /// <summary>
    /// A miss during an alarm restarts the existing delay, so the alarm lasts alarmTime after the
    /// latest miss.
    /// </summary>
    void Alarm() {
        if(isAlarm) {
            waitAlarmTween.Restart();
        } else {
            isAlarm = true;
            energyAlarmOutline.SetActive(true);
            waitAlarmTween = DOVirtual.DelayedCall(alarmTime, AlarmEnd, true);
        }
    }
    void AlarmEnd() {
        isAlarm = false;
        energyAlarmOutline.SetActive(false);
    }

    /// <summary>
    /// Five effects spawn 0.3 seconds apart, at 0, 0.3, 0.6, 0.9 and 1.2 seconds.
    /// </summary>
    void EneregyWave() {
        for(int i = 0; i<5; i++) {
            DOVirtual.DelayedCall(i*0.3f, EnergyEffectSpawn);
        }
    }
    void EnergyEffectSpawn() {
        GameObject effect = energyEffectPool.GetPooledObject();
        effect.transform.position = energySlider.transform.position;
        effect.SetActive(true);
        rewartEnergyEffect.Move(effect, superBoss.bossPosition());
    }
    /// <summary>
    /// Same restart pattern as the alarm: the particles stay on until energyTime passes without a
    /// new gain.
    /// </summary>
    void EnergyActiveCheck() {
        if(isEnergyActive) {
            EnergyRestart();
        } else {
            EneregyActive();
        }
    }
    void EnergyRestart() {
        waitEnergyTween.Restart();
    }
    void EneregyActive() {
        isEnergyActive = true;
        energyParticle.gameObject.SetActive(true);
        waitEnergyTween = DOVirtual.DelayedCall(energyTime, EnergyDisactive);
    }
    void EnergyDisactive() {
        isEnergyActive = false;
        energyParticle.gameObject.SetActive(false);
    }

    /// <summary>
    /// Static events outlive this object, so OnDisable removes every handler added here.
    /// </summary>
    void OnEnable() {
        UIManagerFinalBattle.OnPause += Pause;
        UIManagerFinalBattle.OnPlay += Play;
    }
    void OnDisable() {
        UIManagerFinalBattle.OnPause -= Pause;
        UIManagerFinalBattle.OnPlay -= Play;
    }
    void Pause() {
        
        TweenController.TweenPause(energyTween);
        radioWave.Pause();
        isPause = true;
    }
    void Play() {
        
        TweenController.TweenPlay(energyTween);
        radioWave.Play();
        isPause = false;
    }
    void Update() {
        if(Input.GetKeyDown(KeyCode.W)) {
            GyperRayLaunch();
        }
    }
}
