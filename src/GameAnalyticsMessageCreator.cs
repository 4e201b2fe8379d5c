/*
 * Turns gameplay outcomes into analytics calls. Each public method builds a dictionary of integer
 * parameters and sends a level or shop event through GameEventsManager. Level events also log a
 * progress-report string built by CreateMessage. The level number and journal grade come from the
 * LevelManager singleton and are shifted up by one, and elapsed time comes from TimeManager, so
 * both singletons must exist before any level method runs. Runner and boss results share one shape
 * (start, finish, fail, restart), with counters and percentages truncated to integers.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GameAnalyticsSDK;
using FenveFen;
using UnityEngine;

public static class GameAnalyticsMessageCreator 
{
    /// <summary>
    /// Reports a start typed as a runner level, carrying only the journal time cast to int, so 12.9
    /// is sent as 12. Unlike StartLevel, it logs no progress-report string.
    /// </summary>
    public static void SelectLevel(float timeOnJournal)
    {
        Dictionary<GameEventsManager.AnalyticsParams, int> keys = new Dictionary<GameEventsManager.AnalyticsParams, int>()
                                     {
                                        {GameEventsManager.AnalyticsParams.Time, (int)timeOnJournal} };

        // Computes the same number as LevelNmbr, but inline.
        GameEventsManager.LevelEvent((int)LevelManager.Instance.SelectedLevel + 1, GameAnalyticsSDK.GAProgressionStatus.Start,
                        GameEventsManager.LevelType.Runner, keys);
    }

    /// <summary>
    /// Here the caller supplies effort. The finish and fail methods read it from LevelManager's
    /// fail counters instead.
    /// </summary>
    public static void StartLevel(GameEventsManager.LevelType levelType, int effort)
    {
        Dictionary<GameEventsManager.AnalyticsParams, int> keys = new Dictionary<GameEventsManager.AnalyticsParams, int>()
                                     {
                                        {GameEventsManager.AnalyticsParams.Effort, effort} };

        GameEventsManager.LevelEvent(LevelNmbr(), GAProgressionStatus.Start, levelType, keys);
        // The journal grade enum is cast and shifted up by one, so a grade value of 0 prints as
        // E_01.
        AnalyticsManager.LogEvent(AnalyticsEvents.ProgressReport, 
            CreateMessage(LevelNmbr(), (int)LevelManager.Instance.SelectJournalGrade+1, levelType, "start"));

        
    }

    public static void RunnerComplete(int monetsCount, int boostersCount, int obstacleCount, 
                                int collectedMonetsCount,  int collectedBoostersCount, int destroyObstacleCount,
                                int deathPersonCount)
    {
        // Each percentage stays 0 when its total is 0, so a level with no coins, boosters or
        // obstacles reports 0 instead of dividing by zero. Otherwise 7 of 20 coins gives 35, and 2
        // of 3 gives 66.67, which the int cast below cuts to 66.
        float monetsPercent = 0;
        float boostersPercent = 0;
        float obstaclesPercent = 0;
        if(monetsCount > 0) monetsPercent = ((float)collectedMonetsCount / (float)monetsCount) * 100;
        if(boostersCount > 0) boostersPercent = ((float)collectedBoostersCount / (float)boostersCount) * 100;
        if(obstacleCount > 0) obstaclesPercent = ((float)destroyObstacleCount / (float)obstacleCount) * 100;

        // On completion, effort is the runner fail count plus one: a first-try win reports 1, and
        // a win after two fails reports 3.
        Dictionary<GameEventsManager.AnalyticsParams, int> keys = new Dictionary<GameEventsManager.AnalyticsParams, int>()
                                     {{GameEventsManager.AnalyticsParams.Effort, LevelManager.Instance.RunnerFailQuantity + 1},
                                      {GameEventsManager.AnalyticsParams.Time, (int)TimeManager.Instance.GetTime},
                                      {GameEventsManager.AnalyticsParams.CoinsCollected, (int)monetsPercent},
                                      {GameEventsManager.AnalyticsParams.BoostersCollected, (int)boostersPercent},
                                      {GameEventsManager.AnalyticsParams.EnemiesDestroyed, (int)obstaclesPercent},
                                      {GameEventsManager.AnalyticsParams.DeathCount, deathPersonCount}  };

        GameEventsManager.LevelEvent(LevelNmbr(), GAProgressionStatus.Complete, GameEventsManager.LevelType.Runner, keys);
        AnalyticsManager.LogEvent(AnalyticsEvents.ProgressReport, 
            CreateMessage(LevelNmbr(), (int)LevelManager.Instance.SelectJournalGrade+1, GameEventsManager.LevelType.Runner, "finish"));

    }

    /// <summary>
    /// Mirrors RunnerComplete, but sends the Fail status and the fail action string, using the same
    /// zero-guarded percentages.
    /// </summary>
    public static void RunnerFailed(int monetsCount, int boostersCount, int obstacleCount, 
                                int collectedMonetsCount,  int collectedBoostersCount, int destroyObstacleCount,
                                int deathPersonCount)
    {
        float monetsPercent = 0;
        float boostersPercent = 0;
        float obstaclesPercent = 0;
        if(monetsCount > 0) monetsPercent = ((float)collectedMonetsCount / (float)monetsCount) * 100;
        if(boostersCount > 0) boostersPercent = ((float)collectedBoostersCount / (float)boostersCount) * 100;
        if(obstacleCount > 0) obstaclesPercent = ((float)destroyObstacleCount / (float)obstacleCount) * 100;

        // Effort here is RunnerFailQuantity as read at call time, without the plus one that
        // completion adds.
        Dictionary<GameEventsManager.AnalyticsParams, int> keys = new Dictionary<GameEventsManager.AnalyticsParams, int>()
                                     {{GameEventsManager.AnalyticsParams.Effort, LevelManager.Instance.RunnerFailQuantity},
                                     {GameEventsManager.AnalyticsParams.Time, (int)TimeManager.Instance.GetTime},
                                     {GameEventsManager.AnalyticsParams.CoinsCollected, (int)monetsPercent},
                                     {GameEventsManager.AnalyticsParams.BoostersCollected, (int)boostersPercent},
                                     {GameEventsManager.AnalyticsParams.EnemiesDestroyed, (int)obstaclesPercent},
                                     {GameEventsManager.AnalyticsParams.DeathCount, deathPersonCount} };

        GameEventsManager.LevelEvent(LevelNmbr(), GAProgressionStatus.Fail, GameEventsManager.LevelType.Runner, keys);
        AnalyticsManager.LogEvent(AnalyticsEvents.ProgressReport, 
            CreateMessage(LevelNmbr(), (int)LevelManager.Instance.SelectJournalGrade+1, GameEventsManager.LevelType.Runner, "fail"));
    }

    /// <summary>
    /// Sent with the Restart status and the restart action. The caller supplies effort.
    /// </summary>
    public static void RunnerContinue(int effort)
    {
        Dictionary<GameEventsManager.AnalyticsParams, int> keys = new Dictionary<GameEventsManager.AnalyticsParams, int>()
                                     {
                                        {GameEventsManager.AnalyticsParams.Effort, effort} };

        GameEventsManager.LevelEvent(LevelNmbr(), GAProgressionStatus.Restart, GameEventsManager.LevelType.Runner, keys);
        AnalyticsManager.LogEvent(AnalyticsEvents.ProgressReport, 
            CreateMessage(LevelNmbr(), (int)LevelManager.Instance.SelectJournalGrade+1, GameEventsManager.LevelType.Runner, "restart"));
    }

    /// <summary>
    /// Boss results read FailQuantity rather than RunnerFailQuantity, again adding one on
    /// completion. They report portal hits instead of collection percentages.
    /// </summary>
    public static void BossComplete(int portalHits)
    {
        Dictionary<GameEventsManager.AnalyticsParams, int> keys = new Dictionary<GameEventsManager.AnalyticsParams, int>()
                                     {{GameEventsManager.AnalyticsParams.Effort, LevelManager.Instance.FailQuantity + 1},
                                     {GameEventsManager.AnalyticsParams.Time, (int)TimeManager.Instance.GetTime},
                                     {GameEventsManager.AnalyticsParams.PortalHits, portalHits} };
        

        GameEventsManager.LevelEvent(LevelNmbr(), GAProgressionStatus.Complete, GameEventsManager.LevelType.Booss, keys);
        AnalyticsManager.LogEvent(AnalyticsEvents.ProgressReport, 
            CreateMessage(LevelNmbr(), (int)LevelManager.Instance.SelectJournalGrade+1, GameEventsManager.LevelType.Booss, "finish"));
    }

    public static void BossFailed(float energyPercent, int[] monstersTypes, int portalHits)
    {
        // Scales a fraction to a percentage before truncation, so 0.455 becomes 45.5 and is sent
        // as 45.
        energyPercent *= 100;
        Dictionary<GameEventsManager.AnalyticsParams, int> keys = new Dictionary<GameEventsManager.AnalyticsParams, int>()
                                    {{GameEventsManager.AnalyticsParams.Effort, LevelManager.Instance.FailQuantity},
                                     {GameEventsManager.AnalyticsParams.Time, (int)TimeManager.Instance.GetTime},
                                     {GameEventsManager.AnalyticsParams.PortalHits, portalHits},
                                     {GameEventsManager.AnalyticsParams.Energy, (int)energyPercent} };

        GameEventsManager.LevelEvent(LevelNmbr(), GAProgressionStatus.Fail, GameEventsManager.LevelType.Booss, keys);
        AnalyticsManager.LogEvent(AnalyticsEvents.ProgressReport, 
            CreateMessage(LevelNmbr(), (int)LevelManager.Instance.SelectJournalGrade+1, GameEventsManager.LevelType.Booss, "fail"));
    }

    public static void BossContinue(int effort)
    {
        Dictionary<GameEventsManager.AnalyticsParams, int> keys = new Dictionary<GameEventsManager.AnalyticsParams, int>()
                                     {
                                        {GameEventsManager.AnalyticsParams.Effort, effort} };

        GameEventsManager.LevelEvent(LevelNmbr(), GAProgressionStatus.Restart, GameEventsManager.LevelType.Booss, keys);
        AnalyticsManager.LogEvent(AnalyticsEvents.ProgressReport, 
            CreateMessage(LevelNmbr(), (int)LevelManager.Instance.SelectJournalGrade+1, GameEventsManager.LevelType.Booss, "restart"));
    }

    /// <summary>
    /// Adds one to the selected level enum value, so a value of 0 is reported as level 1.
    /// </summary>
    static int LevelNmbr()
    {

        return (int)(LevelManager.Instance.SelectedLevel) + 1;
    }

    /// <summary>
    /// Shop events carry no level number and log no progress-report string.
    /// </summary>
    public static void OpenShop()
    {
        GameEventsManager.OpenShop(GAProgressionStatus.Start);
    }

    public static void BuyItem(int ItemType, int ItemSkinType)
    {
        Dictionary<GameEventsManager.AnalyticsParams, int> keys = new Dictionary<GameEventsManager.AnalyticsParams, int>()
                                     {
                                        {GameEventsManager.AnalyticsParams.ItemType, ItemType},
                                        {GameEventsManager.AnalyticsParams.ItemSkinType, ItemSkinType}  };

        GameEventsManager.ShopEvent(GAProgressionStatus.Buy, keys);
    }

    public static void OpenChest()
    {
        GameEventsManager.ShopEvent(GAProgressionStatus.Use, "Chest");
    }

    /// <summary>
    /// Builds the progress-report string. A level below 10 gets a leading zero, Runner becomes R
    /// and Booss becomes B, and the grade follows a fixed E_0. For example, level 3, grade 2,
    /// runner, start gives E_02.L_03_R_start, while level 12 gives L_12. Any other level type
    /// leaves the letter empty, as in L_03__start.
    /// </summary>
    static string CreateMessage(int level, int journalGrade, GameEventsManager.LevelType levelType, string action)
    {
        string levelName;
        if(level < 10) levelName = "0" + level.ToString();
        else levelName = level.ToString();

        string levelTypeLetter = string.Empty;
        switch(levelType)
        {
            case (GameEventsManager.LevelType.Runner):
                levelTypeLetter = "R";
                break;
            case (GameEventsManager.LevelType.Booss):
                levelTypeLetter = "B";
                break;
        }

        return "E_0" + journalGrade.ToString() + ".L_" + levelName + "_" + levelTypeLetter + "_" + action;
    }

    static string[] gradeMessage = new string[4] {"E_01", "E_02", "E_03", "E_04"};
}
