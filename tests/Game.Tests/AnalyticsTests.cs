/*
 * Checks that starting a runner level with effort 2 records exactly one progression start event
 * and one design event. The world holds only a level manager set to level 7 and a saved grade of
 * 1.
 */
using System.Linq;
using GameAnalyticsSDK;
using Start;
using UnityEngine;
using Xunit;

// The level start reaches analytics through GameAnalyticsMessageCreator.
public class AnalyticsTests
{
    [Fact]
    public void LevelStartEventCarriesLevelAndEffort()
    {
        Engine.Reset();
        PlayerPrefs.SetInt("LastSelectedGrade", 1);
        Engine.BeginBuild();
        // The level is taken from the manager's selectedLevel field, so Level_7 shows up in both
        // recorded strings, as L_07 in the design event.
        Kit.Add<LevelManager>(Kit.Obj("LevelManager"), new { selectedLevel = LevelManager.Levels.Level_7 });
        Engine.EndBuild();

        GameAnalyticsMessageCreator.StartLevel(GameEventsManager.LevelType.Runner, 2);

        GAProgressionEvent start = GameAnalytics.RecordedEvents.Single();
        Assert.Equal(GAProgressionStatus.Start, start.Status);
        Assert.Equal("Level_7:Runner:Effort", start.Progression);
        Assert.Equal(2, start.Score);
        Assert.Equal("ProgressReport:E_02.L_07_R_start", GameAnalytics.RecordedDesignEvents.Single());
    }
}
