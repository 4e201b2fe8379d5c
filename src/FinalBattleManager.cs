/*
 * Runs one boss battle scene from the intro voice line to a win, a loss or a continue. Start picks
 * the world platform and plays a narrated intro; StartGame then starts timing, energy, portals and
 * monster spawning, and raises OnStartGame so heroes begin taking input. A hero death arrives
 * through FailGame, which raises OnEndGame and freezes the fight only the first time; each
 * finished death animation calls CheckShowFailMenu, and the last one pauses time and picks the
 * fail or end-game menu from the stored fail count. The win path runs GyperRayLaunchReaction, then
 * GyperRayLaunch, and finally winKatScene.
 */
using System.Collections.Generic;
using DG.Tweening;
using FenveFen;
using UnityEngine;
using UnityEngine.UI;
using OBTAVEL;
using OBTAVEL.Audio;

public class FinalBattleManager : MonoBehaviour
{
    //----------------ВЫБОР ПЛАТФОРМЫ (Играет роль только если запускать сцену без LevelManager)---------------
    [SerializeField] LevelManager.WorldType worldType;
    //-------------------------------------------------------------------------------------------------------

    //--------------------------Платформы за миром-----------------------------
    [SerializeField] GameObject[] platforms;
    [SerializeField] GameObject applicationPauser;
    //-------------------------------------------------------------------------
    [SerializeField] PausePanel pausePanel;
    [SerializeField] Lives lives;
    [SerializeField] GameObject gyperLazer;
    [SerializeField] Button rewardedVideoButton;
    /// <summary>
    /// Set in Awake so that heroes and other scene objects can call back into the manager; each new
    /// scene instance replaces the previous one.
    /// </summary>
    public static FinalBattleManager Instance;
    Tween delayTween;

    //Создадим массив для всех Delay твинов, чтобы их можно было все убить по отдельности, но с проверкой тк дополняется на лету
    List<Tween> delayTweens = new List<Tween>();
    
    #region Обработка событий

    public delegate void CallBack();
    /// <summary>
    /// Static events outlive the scene, so subscribers must remove themselves in OnDisable.
    /// </summary>
    public static event CallBack WinStation, OnStartGame, OnGyperRayLaunch;
    public delegate void CallBackValue(int value);
    /// <summary>
    /// Carries the line index of the hero that died; Hero compares it with the int value of its own
    /// PlayerType.
    /// </summary>
    public static event CallBackValue OnEndGame;

    #endregion

    void Awake()
    {
        Instance = this;
        BannerSetPosition();
    }

    MonstersManager monstersManager;
    void Start()
    {
        FonMusik();
        UIManagerFinalBattle.Instance.StartGame();
        monstersManager = MonstersManager.Instance;
        WorldInit();
        // The intro voice plays first; gameplay waits for it to end or for the skip button.
        startKatScene();
        if (LevelManager.Instance != null)
        {
            // The level number sent to analytics is the fail count plus one, so a first try
            // reports 1.
            GameAnalyticsMessageCreator.StartLevel(GameEventsManager.LevelType.Booss, LevelManager.Instance.FailQuantity + 1);
        }
        #region Подписка на события

        EnergyVisualize.OnMissBulet += MissBullet;
        UIManagerFinalBattle.OnPause += Pause;
        UIManagerFinalBattle.OnPlay += Play;
        FailMenuManager.OnContinueGame += TryAgain;
        #endregion
    }

    void CheckShowRateUsEnable()
    {
        // The rate-us offer is switched on only for levels 2 and 4 and switched off for every
        // other level.
        if (LevelManager.Instance.SelectedLevel == LevelManager.Levels.Level_2 || LevelManager.Instance.SelectedLevel == LevelManager.Levels.Level_4)
        {
            RateMePlugin.RateMeOffer.ShowRateUsEnable(true);
        }
        else
        {
            RateMePlugin.RateMeOffer.ShowRateUsEnable(false);
        }
    }
    void OnDisable()
    {
        #region Отписка от событий

        EnergyVisualize.OnMissBulet -= MissBullet;
        UIManagerFinalBattle.OnPause -= Pause;
        UIManagerFinalBattle.OnPlay -= Play;
        FailMenuManager.OnContinueGame -= TryAgain;
        #endregion

        // Restores normal time, because the fail path sets timeScale to 0 and that value would
        // carry into the next scene.
        Time.timeScale = 1;
    }

    void WorldInit()
    {
        if (LevelManager.Instance != null)
        {
            // Level params give the default world, but a selected journal grade from 1 to 4
            // overrides it; any other grade keeps the level's world.
            worldType = LevelManager.Instance.SelectedLevelParams.worldType;

            switch (LevelManager.Instance.SelectJournalGrade)
            {
                case Journal.JournalGrade.grade_1:
                    worldType = LevelManager.WorldType.Jungle; break;
                case Journal.JournalGrade.grade_2:
                    worldType = LevelManager.WorldType.Winter; break;
                case Journal.JournalGrade.grade_3:
                    worldType = LevelManager.WorldType.Desert; break;
                case Journal.JournalGrade.grade_4:
                    worldType = LevelManager.WorldType.Volcano; break;
            }
        }
        // The world enum value indexes platforms, so the array order must match the enum; with no
        // LevelManager the value set in the Inspector is used.
        platforms[(int)worldType].SetActive(true);

    }
    

    

    public void RewardedVideoShow()
    {
        ManagerGoogle.Instance.ShowRewardedVideoAd(false);
        // Disabled right after the request so the reward can't be asked for a second time.
        rewardedVideoButton.interactable = false;
    }

    void TryAgain()
    {
        GameAnalyticsMessageCreator.BossContinue(LevelManager.Instance.FailQuantity + 1);
        // Continuing reloads the whole battle scene; FailQuantity was already raised in
        // CheckRestartFinalBattle, so analytics receives the next attempt number.
        SceneLoader.Instance.SwitchToScene(Scenes.FinalBattle);
    }

    void BannerSetPosition()
    {
        ManagerGoogle.Instance.RefreshSmallBanner(FenveFen.AdsInterop.AdPosition.Bottom_Left, FenveFen.AdsInterop.AdSize.Standard_banner_320x50);
    }

    void FonMusik()
    {
        // Random.Range with ints excludes the upper bound, so one of tracks 1 to 6 plays.
        AudioController.PlayMusic("Fon Gameplay Musik " + Random.Range(1, 7));
    }

    float delay;
    void startKatScene()
    {
        UIManagerFinalBattle.Instance.SkipButtonActivate();
        AudioController.PlaySound("n-15");
        // The wait equals the length of the localized clip, so gameplay starts just as the voice
        // ends.
        delay = LanguageAudio.GetSoundByName("n-15", true).length;
        delayTween = DOVirtual.DelayedCall(this.delay, () =>
        {
            StartGame();});
    }

    public void SkipKatScene()
    {
        // Stops the intro voice; killing the delayed call keeps StartGame from running a second
        // time when the clip would have ended.
        AudioController.ReleaseStreams();
        TweenController.TweenKill(delayTween);
        StartGame();
    }

    void StartGame()
    {
        delayTweens.Clear();
        TimeManager.Instance.StartTiming();
        UIManagerFinalBattle.Instance.SkipButtonDeactivate();
        EnergyVisualize.Instance.StartGame();
        Portals.Instance.StartGame();
        monstersManager.StartSpawningMonsters();
        if (OnStartGame != null)
        {
            // Heroes subscribe to touch and end-game events only on this event, so they can't
            // shoot during the intro.
            OnStartGame();
        }
    }

    public void StopMonsters()
    {
        monstersManager.DestroyMonsters();
        Portals.Instance.EndGame();
        if (WinStation != null)
        {
            WinStation();
        }
    }
    public void GyperRayLaunchReaction()
    {
        if (OnGyperRayLaunch != null)
        {
            // Raised first so heroes set their end flag and raise shields before the monsters are
            // stopped.
            OnGyperRayLaunch();
        }

        monstersManager.StopMonsters();
        monstersManager.SpawnEnd();
        TimeManager.Instance.CompleteGame(false);
        AudioController.PlaySound("n-19");
        // The laser button appears only after the n-19 line finishes.
        DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("n-19", true).length, () =>
        {
            GyperRayButtonActive();
        });
    }

    void GyperRayButtonActive()
    {
        UIManagerFinalBattle.Instance.GyperRayButtonActive();
    }

    public void GyperRayLaunch()
    {
        // Enabling the laser object starts its flight toward the boss from its own Start.
        gyperLazer.SetActive(true);
        AudioController.PlaySound("Perelet");
        UIManagerFinalBattle.Instance.GyperRayButtonDisactive();
    }

    public void winKatScene()
    {
        CheckShowRateUsEnable();
        isEndScene = true;
        RandomWinSound();
        UIManagerFinalBattle.Instance.ShowWinMenu();

        pausePanel.IgnoreApplicationPause(true);
        LevelManager.Instance.LevelComplete();

        // The number of missed shots goes to analytics with the win.
        GameAnalyticsMessageCreator.BossComplete(missBuletCount);
    }

    void RandomWinSound()
    {
        // Plays one of clips n-20 to n-24; the upper bound of 25 is excluded.
        AudioController.PlaySound("n-" + Random.Range(20, 25));
    }

    /// <summary>
    /// Number of heroes whose death animation is still playing: raised in FailGame and lowered when
    /// a Hero's last light fades.
    /// </summary>
    int deathPersonsValue;

    /// <summary>
    /// Count of shots that missed; each miss also sends a monster wave down that line.
    /// </summary>
    int missBuletCount;

    bool isEndScene, isPause;

    void Pause()
    {
        isPause = true;
        TimeManager.Instance.Pause();
    }

    void Play()
    {
        isPause = false;
        TimeManager.Instance.Play();
    }

    bool isFail;
    public void FailGame(int line)
    {

        // Counted before the once-only check, so a second hero dying after the first must also
        // finish its animation before the fail menu shows.
        deathPersonsValue++;
        //Отправляем всю информацию о смерти героя в классы
        if (OnEndGame != null)
        {
            // Every hero hears this; only the one on the given line plays its death.
            OnEndGame(line);
        }
        //Если проигрыш не был, то останавливаем монстров и выключаем таймер. Делаем это один раз
        if (isFail)
        {
            return;
        }
        isFail = true;

        // A life icon flies to the lane of the first hero to die.
        lives.MoveTo(line);
        RateMePlugin.RateMeOffer.ShowRateUsEnable(false);
        EnergyVisualize.Instance.Fail();
        monstersManager.StopMonsters();
        TimeManager.Instance.EndGame();
    }



    bool isMissBullet;

    void MissBullet(int line)
    {
        if (isMissBullet)
        {
            return;
        }
        missBuletCount++;
        //погнали волну монстров на линию
        monstersManager.WaveMonsters(line);
    }

    public void CheckShowFailMenu()
    {
        // Example: two heroes die and the counter reaches 2; the first finished animation drops it
        // to 1 and nothing shows, the second drops it to 0 and the menu opens.
        deathPersonsValue--;
        if (deathPersonsValue == 0)
        {
            CheckRestartFinalBattle();
        }
    }

    /// <summary>
    /// Останавливаем время и показываем меню проигрыша или меню конца игры.
    /// </summary>
    void CheckRestartFinalBattle()
    {
        // Freezes gameplay; the life icons tween with unscaled time, so they still move.
        Time.timeScale = 0;
        pausePanel.IgnoreApplicationPause(true);
        applicationPauser.SetActive(true);
        isEndScene = true;
        // With no LevelManager there is no fail count, so the plain fail menu shows and analytics
        // are skipped.
        if (LevelManager.Instance == null)
        {
            UIManagerFinalBattle.Instance.ShowFailMenu();
            return;
        }

        GameAnalyticsMessageCreator.BossFailed(EnergyVisualize.Instance.EnergySliderPercent, MonstersManager.activeMonstersTypes, missBuletCount);
        // Example with MaxFailQuantity 3: counts 0 and 1 become 1 and 2 and show the retry menu;
        // at 2 the count resets to 0 and the end-game menu shows, so the third loss ends the run.
        if (LevelManager.Instance.FailQuantity < LevelManager.Instance.MaxFailQuantity - 1)
        {
            LevelManager.Instance.FailQuantity++;
            UIManagerFinalBattle.Instance.ShowFailMenu();
        }
        else
        {
            LevelManager.Instance.FailQuantity = 0;
            UIManagerFinalBattle.Instance.ShowEndGameMenu();
            FailSound();
        }
    }

    void FailSound()
    {
        // The next voice waits for n-25 to finish, then one of n-26 to n-30 follows.
        float time = LanguageAudio.GetSoundByName("n-25", true).length; 
        AudioController.PlaySound("n-25"); 
        DOVirtual.DelayedCall(time, () =>
        {
            AudioController.PlaySound("n-" + Random.Range(26, 31));
                    
        });
    }
}
