/*
 * Runs a scripted final-battle tutorial. An intro voice line plays first and can be skipped. The
 * player is then led through a fixed chain of shots: each time the tutorial waits for input it
 * pauses the boss, the portals and every OnStop subscriber, and OnPlay resumes them once a shot
 * begins. A single counter, fingerStateNmbr, picks both the hero allowed to shoot next and the
 * finger-hint step shown, so ShotTutorial, ShotComplete and the delayed steps must advance it in
 * lock-step. A missed bullet reported by EnergyVisualize starts a timed monster wave, and its last
 * spawn ends the tutorial and loads the final battle. Two small components at the end freeze and
 * resume fire effects and a Spine hero on the same static events.
 */
using DG.Tweening;
using FenveFen;
using FenveFen.AdsInterop;
using System;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using OBTAVEL_Tutorials;
using OBTAVEL;
using OBTAVEL.Audio;

public class FinalBattleTutorialManager : MonoBehaviour
{
    public delegate void CallBack();
    public delegate void CallBackValue(int line);

    /// <summary>
    /// Static so scene objects such as the fire effects and rescuer below can subscribe without a
    /// reference; they unsubscribe in OnDisable because these events outlive any one object.
    /// </summary>
    public static event CallBack OnStop;
    public static event CallBack OnPlay;
    public static event CallBack OnShotEnable;
    public static event CallBackValue OnEndGame;

    [SerializeField] private GameObject finger;
    [SerializeField] private Transform[] fingerStations;
    [SerializeField] private MonsterOnTutorial[] monsters;
    [SerializeField] private HeroOnTutorial[] heroes;
    [SerializeField] private float monsterMoveSpeed;
    [SerializeField] private float timeWaitEndScene;
    [SerializeField] private Camera viewGameCamera;
    [SerializeField] private Camera ui_Camera;
    [SerializeField] private float intervalNewMonsterOnWave;
    [SerializeField] private GameObject[] monstersOnWave;
    [SerializeField] private AudioSource audSrc;
    [SerializeField] private PausePanel pausePanel;

    private bool isPause;
    private bool isFingerActive;
    private bool isEndScene;
    private int nextTutorial;
    private int fingerStateNmbr;
    private List<TutorialsMethods> tutorials = new List<TutorialsMethods>();
    private int activeMonstersOnWave;
    private delegate void TutorialsMethods();
    private FingerTutorial fingerTutorial;

    /// <summary>
    /// Holds only the most recent narration delay; the chained steps in ShowEnergyAlarm and the
    /// wave spawns are not kept here and are tagged with this object as their DOTween id instead.
    /// </summary>
    private Tween delayedCallTween;
    /// <summary>
    /// Intro delay; SkipKatScene kills it so TutorialStart does not run a second time when the clip
    /// ends.
    /// </summary>
    private Tween delayTween;

    public static FinalBattleTutorialManager Instance;

    public float MonsterMoveSpeed
    {
        get { return monsterMoveSpeed; }
    }

    private void Awake()
    {
        Instance = this;
    }
    private void Start()
    {
        Portals.Instance.StartGame();
        EnergyVisualize.Instance.StartGame();
        FingerTutorialInitialize();
        startKatScene();
        // Removed again in OnDisable so the static events do not call into a destroyed manager.
        EnergyVisualize.OnMissBulet += MissBullet;
        UIManagerFinalBattle.OnPause += Pause;
        UIManagerFinalBattle.OnPlay += Play;
        FonMusik();

    }
    private void BannerSetPosition()
    {
        ManagerGoogle.Instance.RefreshSmallBanner(AdPosition.Bottom_Left, AdSize.Standard_banner_320x50);
    }
    private void FonMusik()
    {
        // Random.Range with int bounds excludes the upper one, so this picks a track numbered 1 to
        // 6.
        AudioController.PlayMusic("Fon Gameplay Musik " + UnityEngine.Random.Range(1, 7).ToString());
    }
    private void OnDisable()
    {
        EnergyVisualize.OnMissBulet -= MissBullet;
        UIManagerFinalBattle.OnPause -= Pause;
        UIManagerFinalBattle.OnPlay -= Play;
        // Resets the global time scale on leaving so the next scene does not inherit a changed
        // value.
        Time.timeScale = 1f;
        FingerManager.KillAll();
    }
    private void OnDestroy()
    {
        KillPendingSteps();
    }
    // The pending narration steps, energy alarm and wave spawns must not run into the next scene.
    private void KillPendingSteps()
    {
        TweenController.TweenKill(delayTween);
        TweenController.TweenKill(delayedCallTween);
        // Kills the delayed calls tagged with SetId(this), which no field holds.
        DOTween.Kill(this);
    }
    public void OnApplicationFocus(bool focus)
    {
    }
    private void Pause()
    {
        isPause = true;

        // The finger is hidden while paused only if a step is showing it, and Play restores it
        // under the same condition.
        if (isFingerActive == true)
        {
            fingerTutorial.Hide();
        }
    }
    private void Play()
    {
        isPause = false;
        if (isFingerActive == true)
        {
            fingerTutorial.Show();
        }
    }
    private void startKatScene()
    {
        UIManagerFinalBattle.Instance.SkipButtonActivate();
        AudioController.PlaySound("n-15");
        float sndLength = LanguageAudio.GetSoundByName("n-15").length;
        // Waits for the localized clip's length so the tutorial starts as the narration ends.
        delayTween = DOVirtual.DelayedCall(sndLength, delegate ()
        {
            TutorialStart();
        });
    }
    public void SkipKatScene()
    {
        // Stops the intro voice and cancels its delay so TutorialStart runs once, immediately.
        AudioController.ReleaseStreams();
        TweenController.TweenKill(delayTween);
        TutorialStart();
    }

    private void FingerTutorialInitialize()
    {
        // Nine hint steps in the order the tutorial reaches them: Play shows step 0 and each later
        // NextStep call moves one on, eight calls in all.
        fingerTutorial =  new FingerTutorial(
            new TutorialPrimitiveBase[] {
                new Tap(DiferentialPosition(fingerStations[0].position), true).SetLoops(-1),
                new Tap(DiferentialPosition(fingerStations[1].position), true).SetLoops(-1),
                new Tap(DiferentialPosition(fingerStations[2].position), true).SetLoops(-1),
                new Tap(DiferentialPosition(fingerStations[3].position), true).SetLoops(-1),
                new Point(DiferentialPosition(fingerStations[4].position), Directions.Up).SetLoops(-1),
                new Point(fingerStations[5], Directions.Left).SetLoops(-1),
                new Tap(DiferentialPosition(fingerStations[6].position), true).SetLoops(-1),
                new Point(fingerStations[7], Directions.Up).SetLoops(-1),
                new Point(fingerStations[8], Directions.Left).SetLoops(-1)
        }
        );
    }
    private Vector3 DiferentialPosition(Vector3 pos)
    {
        // Projects a point seen by the game camera to screen space and back into the UI camera's
        // world, so the overlay finger lands over the target; a station drawn at screen pixel
        // (200, 300) returns as the UI-world point under that same pixel.
        var posCamera = viewGameCamera.WorldToScreenPoint(pos);
        return ui_Camera.ScreenToWorldPoint(posCamera);
    }
    private void NextFingerState()
    {
        // Copies the current station's pose onto the finger object, then advances the shared
        // counter.
        finger.transform.position = fingerStations[fingerStateNmbr].position;
        finger.transform.rotation = fingerStations[fingerStateNmbr].rotation;
        finger.transform.localScale = fingerStations[fingerStateNmbr].localScale;
        finger.SetActive(true);
        fingerStateNmbr++;
    }

    private void TutorialStart()
    {
        UIManagerFinalBattle.Instance.SkipButtonDeactivate();
        UIManagerFinalBattle.Instance.SkipTutorialActivate();
        AudioController.PlaySound("n-16");
        float sndLength = LanguageAudio.GetSoundByName("n-16").length;
        delayedCallTween = DOVirtual.DelayedCall(sndLength, delegate ()
        {
            ShotTutorial();
        });
    }
    
    private void ShotTutorial()
    {
        AudioController.PlaySound("n-17");
        // The counter is 0 here, so hero 0 shoots first; after the increment it names the next
        // hero.
        MonsterActivate();
        heroes[fingerStateNmbr].ShootEnable();
        isFingerActive = true;
        fingerTutorial.Play();
        fingerStateNmbr++;
        // Freezes the battle until ShotStart is called when the player fires.
        PauseOnWaitAction();
    }
    private void PauseOnWaitAction()
    {
        if (OnStop != null)
        {
            OnStop();
        }
        SuperBoss.Instance.PauseOnRuntime();
        Portals.Instance.Pause();
    }
    private void PlayTutorial()
    {
        if (OnPlay != null)
        {

            OnPlay();
        }
        SuperBoss.Instance.PlayOnRuntime();
        Portals.Instance.Play();
    }
    public void ShotStart()
    {
        // Releases the pause set while waiting for this shot.
        PlayTutorial();

        isFingerActive = false;
        fingerTutorial.Hide();
    }
    public void ShotComplete()
    {
        // Trace: the counter arrives as 1, 2 and 3 in the default branch, enabling heroes 1 to 3
        // and hint steps 1 to 3; at 4 the hit-reaction sequence raises it to 7; at 7 the miss-shot
        // sequence finishes the shot chain.
        switch (fingerStateNmbr)
        {
            default:
                heroes[fingerStateNmbr].ShootEnable();
                PauseOnWaitAction();
                isFingerActive = true;
                fingerTutorial.NextStep();
                fingerStateNmbr++;


                break;
            case 4:
                PauseOnWaitAction();
                HitReactionTutorial();
                break;
            case 7:
                MissShotTutorialContinue();
                break;
        }

    }
    private void MonsterActivate()
    {
        for (int i = 0; i < monsters.Length; i++)
        {
            monsters[i].gameObject.SetActive(true);
        }
    }
    private void HitReactionTutorial()
    {
        // Shows hint step 4 while paused, then one second later resumes, shows step 5 and goes
        // straight to the next step; the counter goes from 4 to 6 here and to 7 in
        // MissShotTutorialStart.
        isFingerActive = true;
        fingerTutorial.NextStep();
        fingerStateNmbr++;
        PauseOnWaitAction();
        delayedCallTween = DOVirtual.DelayedCall(1f, delegate ()
        {
            PlayTutorial();
            fingerTutorial.NextStep();
            fingerStateNmbr++;
            MissShotTutorialStart();
        });
    }
    private void MissShotTutorialStart()
    {
        PauseOnWaitAction();
        isFingerActive = true;
        fingerTutorial.NextStep();
        fingerStateNmbr++;
        // Hero 1 is enabled again for the next shot, whose ShotComplete arrives with the counter
        // at 7.
        heroes[1].ShootEnable();
    }
    private void MissShotTutorialContinue()
    {
        // After 1.8 s plays the n-18 narration, shows hint step 7 and pauses; ShowEnergyAlarm
        // receives the clip length so step 8 appears when the narration ends.
        delayedCallTween = DOVirtual.DelayedCall(1.8f, delegate ()
        {
            AudioController.PlaySound("n-18");
            float sndLength = LanguageAudio.GetSoundByName("n-18").length;

            isFingerActive = true;
            fingerTutorial.NextStep();
            fingerStateNmbr++;
            PauseOnWaitAction();
            ShowEnergyAlarm(sndLength);
        });
    }
    private void ShowEnergyAlarm(float delay)
    {
        // Both delays carry this object as id so KillPendingSteps can cancel them; one second
        // after the final step 8 the finger is hidden and the battle resumes for good.
        DOVirtual.DelayedCall(delay, delegate ()
        {
            print("CheckMissTutorial");

            fingerTutorial.NextStep();
            fingerStateNmbr++;
            DOVirtual.DelayedCall(1f, delegate ()
            {
                isFingerActive = false;
                fingerTutorial.Hide();
                PlayTutorial();
            }).SetId(this);
        }).SetId(this);
    }
    public void FingerHide()
    {
        isFingerActive = false;
        fingerTutorial.Hide();
    }
    public void EndTutorial()
    {
        isEndScene = true;
        LevelManager.FinalBattleTutorialComplete();
        // Freezes the battle while the scene switch happens.
        PauseOnWaitAction();
        SceneLoader.Instance.SwitchToScene(Scenes.FinalBattle);
    }
    private void MissBullet(int line)
    {
        // Adapter matching the event's int signature; the line argument is ignored.
        MissBullet();
    }
    private void MissBullet()
    {
        WaveMonsters();
    }
    private void WaveMonsters()
    {
        for (int i = 0; i < monstersOnWave.Length; i++)
        {
            // Schedules one spawn per wave entry at 0, interval, 2 × interval and so on; four
            // entries with an interval of 0.5 spawn at 0, 0.5, 1 and 1.5 s.
            DOVirtual.DelayedCall(i * intervalNewMonsterOnWave, Spawn).SetId(this);
        }
    }
    private void Spawn()
    {
        // Each call takes the next unspawned monster; a second miss while a wave is running queues
        // more calls than there are entries, and those past the last one do nothing.
        if (activeMonstersOnWave == monstersOnWave.Length)
            return;
        monstersOnWave[activeMonstersOnWave].SetActive(true);
        activeMonstersOnWave++;

        // The last entry's spawn ends the tutorial.
        if (activeMonstersOnWave == monstersOnWave.Length)
        {
            EndTutorial();
        }

    }
        public void Skip()
    {
        // Same exit as EndTutorial, but it first silences narration and cancels every pending step
        // so none fires during the load.
        AudioController.ReleaseStreams();
        KillPendingSteps();
        LevelManager.FinalBattleTutorialComplete();
        SceneLoader.Instance.SwitchToScene(Scenes.FinalBattle);
    }
}
public class FireOnFinalBattleTutorial : FireEffects
{

    protected override void OnEnable()
    {
        base.OnEnable();

        // Drives the base effect's Pause and Play from the tutorial's static events only while
        // enabled, so no stale handlers remain after disable.
        FinalBattleTutorialManager.OnStop += Pause;
        FinalBattleTutorialManager.OnPlay += Play;
    }
    protected override void OnDisable()
    {
        base.OnDisable();

        FinalBattleTutorialManager.OnStop -= Pause;
        FinalBattleTutorialManager.OnPlay -= Play;
    }
}
public class GreenRescuerOnTutorial : MonoBehaviour
{

    [SerializeField] private SkeletonAnimation heroAnimation;

    private void OnEnable()
    {
        FinalBattleTutorialManager.OnStop += Pause;
        FinalBattleTutorialManager.OnPlay += Play;
    }
    private void OnDisable()
    {
        FinalBattleTutorialManager.OnStop -= Pause;
        FinalBattleTutorialManager.OnPlay -= Play;
    }
    private void Pause()
    {
        // TimeScale 0 freezes the Spine animation in place; Play sets it back to 1 for normal
        // speed.
        heroAnimation.state.TimeScale = 0;
    }
    private void Play()
    {
        heroAnimation.state.TimeScale = 1;
    }

}
