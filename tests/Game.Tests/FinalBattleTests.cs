/*
 * Drives the final battle scene and its tutorial through the test player. A battle is opened after
 * a fresh start with a chosen level and random seed, and heroes are tapped by name. Assertions
 * then read monster positions, the energy meter, recorded analytics events and saved prefs. A
 * monster's lane is derived from its y position, so a hero tap lines up with the lane a monster
 * walks in. Every test starts with an engine reset, directly or through StartGame, so no state
 * carries between tests.
 */
using System.Linq;
using Game.Tests;
using GameAnalyticsSDK;
using Start;
using UnityEngine;
using Xunit;

// The final battle and its tutorial played as the start joins them: heroes tapped by name shoot
// down their lanes, the energy meter, the hyper ray and the boss, the win, fail and end menus.
public class FinalBattleTests
{
    /// <summary>
    /// Hero names are in lane order: index 0 is the lowest lane, so Heroes[lane] taps the hero that
    /// shoots down that lane.
    /// </summary>
    static readonly string[] Heroes = { "BlueHero", "OrangeHero", "PinkHero", "YellowHero" };

    /// <summary>The battle of a level (0-based) opened after a won runner, its intro skipped.</summary>
    static void OpenBattle(int level = 0, int seed = 1)
    {
        Player.StartGame();
        // A 0-based int is cast to the Levels enum, so level 0 is the first level and level 1 the
        // second.
        Kit.Set(LevelManager.Instance, new { selectedLevel = (LevelManager.Levels)level });
        // Seeding after StartGame, which seeds with 7 before booting, fixes which monsters spawn
        // and where.
        Random.InitState(seed);
        Player.Open(global::Scenes.FinalBattle);
        Player.Do("tap Skip");
    }

    /// <summary>
    /// Lane from y: a monster at y = 1 gives (1 + 3) / 2 = 2, the third lane. Lanes sit 2 units
    /// apart, from y = -3 for lane 0 up to y = 3 for lane 3.
    /// </summary>
    static Monster[] Monsters(int lane) => Object.FindObjectsOfType<Monster>().Where(m => Mathf.RoundToInt((m.transform.position.y + 3) / 2) == lane).ToArray();
    static bool Shown(string name) => Driver.Find(name) != null;
    /// <summary>
    /// The meter reads as a fraction: the tests expect 0 after a miss and 1 when it is full.
    /// </summary>
    static float Energy => EnergyVisualize.Instance.EnergySliderPercent;
    /// <summary>
    /// Returns the latest event with the given status whose second and third parts are "Booss" and
    /// the parameter. Last throws when none matches, so a missing event fails the test.
    /// </summary>
    static GAProgressionEvent Event(GAProgressionStatus status, string param) =>
        GameAnalytics.RecordedEvents.Last(e => e.Status == status && e.Progression02 == "Booss" && e.Progression03 == param);

    /// <summary>Taps the hero of the lane whose monster is nearest, and waits for the shot to land.</summary>
    static void ShootNearest()
    {
        // Only monsters with an enabled collider count, so ones already hit are not targeted. The
        // smallest x is the one furthest along toward the heroes.
        Monster m = Object.FindObjectsOfType<Monster>().Where(x => x.GetComponent<Collider2D>().enabled).OrderBy(x => x.transform.position.x).FirstOrDefault();
        // With no target the tap is skipped but the wait still runs, so a loop calling this keeps
        // time moving.
        if (m != null) Player.Do("tap " + Heroes[Mathf.RoundToInt((m.transform.position.y + 3) / 2)]);
        Player.Do("wait 0.8");
    }

    [Fact]
    public void Tutorial_NarrationAndHints_LeadThroughShots_SavesAndLoadsTheBattle()
    {
        Engine.Reset();
        Player.StartGame();
        Player.Open(global::Scenes.FinalBattleTutorial);
        // 4.2 seconds lets the narration reach the first hint finger.
        Player.Do("wait 4.2");
        Assert.True(Shown("Finger"));
        // Each hero is tapped once, 1.5 seconds apart, following the tutorial's shots lane by
        // lane.
        foreach (string hero in Heroes) { Player.Do("tap " + hero); Player.Do("wait 1.5"); }
        Player.Do("wait 1.2");
        Player.Do("tap OrangeHero");
        Player.Do("wait 10");
        // After ten more seconds the tutorial has handed over to the battle scene and saved its
        // completion flag as 1.
        Assert.Equal("FinalBattle", Player.Scene);
        Assert.Equal(1, PlayerPrefs.GetInt("isFinalBattleTutorialComplete"));
    }

    [Fact]
    public void Tutorial_IntroAndTutorialCanBeSkipped()
    {
        Engine.Reset();
        Player.StartGame();
        Player.Open(global::Scenes.FinalBattleTutorial);
        Player.Do("tap Skip");
        Player.Do("wait 0.5");
        // Skip ends the intro and SkipTutorial ends the tutorial. The static flag is set at once.
        Player.Do("tap SkipTutorial");
        Player.Do("wait 1");
        Assert.Equal("FinalBattle", Player.Scene);
        Assert.True(LevelManager.IsFinalBattleTutorialComplete);
        // Neither named narration line shows in the look output, either right away or a second
        // later.
        Assert.DoesNotContain("n-16", Player.Do("look"));
        Player.Do("wait 1");
        Assert.DoesNotContain("n-17", Player.Do("look"));
    }

    [Fact]
    public void Hit_PushesMonsterBackAndFillsMeter_Miss_EmptiesItAndSendsAWave()
    {
        Engine.Reset();
        // Seed 7 gives a single middle-type monster at the start.
        OpenBattle(seed: 7);
        Monster monster = Object.FindObjectsOfType<Monster>().Single();
        Assert.Equal((int)Monster.TypeMonster.middle, monster.FindType());
        int lane = Mathf.RoundToInt((monster.transform.position.y + 3) / 2);
        Player.Do("wait 1");
        float x = monster.transform.position.x;
        Player.Do("tap " + Heroes[lane]);
        Player.Do("wait 1.5");
        // A hit moves the monster to a larger x, back away from the heroes, and adds energy.
        Assert.True(monster.transform.position.x > x);
        Assert.True(Energy > 0);
        Player.Do("tap " + Heroes[lane]);
        Player.Do("wait 2");
        // The second hit finishes the monster, and it is deactivated.
        Assert.False(monster.gameObject.activeSelf);

        // (lane + 1) % 4 picks another lane, wrapping 3 back to 0. Its monsters are counted before
        // the shot that misses there.
        int empty = (lane + 1) % 4, before = Monsters(empty).Length;
        Player.Do("tap " + Heroes[empty]);
        Player.Do("wait 2.5");
        Assert.Equal(0, Energy);
        // The miss empties the meter and sends a wave of at least three more monsters down that
        // lane.
        Assert.True(Monsters(empty).Length >= before + 3);

        // A missed shot's bullet, handed out again at once, is not switched off in flight.
        int far = Enumerable.Range(0, 4).First(l => Monsters(l).Length == 0);
        Player.Do("tap " + Heroes[far]);
        Player.Do("wait 1.3");
        Player.Do("tap " + Heroes[far]);
        Player.Do("wait 0.6");
        Assert.NotEmpty(Object.FindObjectsOfType<BuletFinalBattle>());
    }

    [Fact]
    public void Pause_FreezesMonstersAndSpawning_ResumeGoesOn()
    {
        Engine.Reset();
        OpenBattle();
        Player.Do("wait 1");
        // The tap pauses the game. Position, monster count and the battle clock are then compared
        // for exact equality across eight seconds.
        Player.Do("tap Pause");
        Monster monster = Object.FindObjectsOfType<Monster>().First();
        float x = monster.transform.position.x;
        int count = Object.FindObjectsOfType<Monster>().Length;
        float clock = TimeManager.Instance.GetTime;
        Player.Do("wait 8");
        Assert.Equal(x, monster.transform.position.x);
        Assert.Equal(count, Object.FindObjectsOfType<Monster>().Length);
        Assert.Equal(clock, TimeManager.Instance.GetTime);
        Player.Do("tap Resume");
        Player.Do("wait 1.5");
        // After resuming, the monster walks on to a smaller x and the clock runs again.
        Assert.True(monster.transform.position.x < x && TimeManager.Instance.GetTime > clock);

        // A wave sent by a miss waits out the pause; neither it nor the spawning follows the
        // player out of the battle.
        int empty = Enumerable.Range(0, 4).First(l => Monsters(l).Length == 0);
        Player.Do("tap " + Heroes[empty]);
        Player.Do("wait 0.8");
        Player.Do("tap Pause");
        Player.Do("wait 3");
        // The pause, set 0.8 seconds after the miss, still holds only one monster in that lane
        // after three seconds.
        Assert.Single(Monsters(empty));
        Player.Do("tap Exit");
        Player.Do("wait 3");
        // Exiting and waiting three seconds leaves no Monster anywhere.
        Assert.Empty(Object.FindObjectsOfType<Monster>());
    }

    [Fact]
    public void Hits_FillTheMeter_ToTheHyperRay()
    {
        Engine.Reset();
        OpenBattle();
        // Up to 40 shots of 0.8 seconds each, at most 32 seconds of play, stopping as soon as the
        // ray shows.
        for (int i = 0; i < 40 && !Shown("GyperRay"); i++) ShootNearest();
        Assert.Equal(1, Energy);
        Player.Do("wait 3");
        Assert.True(Shown("GyperRay"));
    }

    [Theory]
    [InlineData(1, "RateMeScene")]
    [InlineData(0, "LevelSelectScene")]
    public void HyperRay_BossFalls_WinShowsStarsSavesLevelAndBestTime_RateMeAfterLevel2Only(int level, string next)
    {
        Engine.Reset();
        OpenBattle(level);
        Player.Do("wait 5");
        Player.Do("key W");
        Player.Do("wait 3");
        Player.Do("tap GyperRay");
        Player.Do("wait 4");
        Assert.True(Shown("WinMenu") && Shown("Star1"));
        // The completion count is read under Grade_0 while the best time uses grade_1, as the
        // saved keys stand.
        Assert.Equal(1, PlayerPrefs.GetInt("Grade_0_completeLevelsCount"));
        float time = TimeManager.Instance.GetTime;
        // level + 1 turns the 0-based level into the key's number: level 1 reads
        // bestTime_Level_2_Grade_grade_1.
        Assert.Equal(time, PlayerPrefs.GetFloat("bestTime_Level_" + (level + 1) + "_Grade_grade_1"));
        // The Time event's score is the clock cut to whole seconds, so 23.7 seconds would give 23.
        Assert.Equal((int)time, Event(GAProgressionStatus.Complete, "Time").Score);
        Assert.Equal(1, Event(GAProgressionStatus.Complete, "Effort").Score);
        Player.Do("tap Next");
        Player.Do("wait 1");
        // Per the InlineData, only level 1, the second level, goes on to RateMeScene. Level 0 goes
        // straight back to the bridge.
        Assert.Equal(next, Player.Scene);
        Player.Do("tap RateMePanel");
        Player.Do("wait 1");
        // Tapping RateMePanel ends on the bridge in both cases.
        Assert.Equal("LevelSelectScene", Player.Scene);
    }

    [Fact]
    public void Loss_OpensFailMenu_ContinueRestarts_PastTheLimitTheEndMenu()
    {
        Engine.Reset();
        OpenBattle();
        // 25 seconds without a shot lets the monsters through, and the fail menu opens.
        Player.Do("wait 25");
        Assert.True(Shown("FailMenu"));
        // The menu shows 250, the money of a first start.
        Assert.Equal("250", Driver.Find("Money").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal(0, Event(GAProgressionStatus.Fail, "Effort").Score);
        Player.Do("tap Continue");
        Player.Do("wait 1");
        // After Continue, the restart and the new start both carry effort 2, while the fail before
        // them carried 0.
        Assert.Equal(2, Event(GAProgressionStatus.Restart, "Effort").Score);
        Assert.Equal(2, Event(GAProgressionStatus.Start, "Effort").Score);
        Assert.False(Shown("FailMenu"));
        // Continue costs 50 coins: 250 - 50 = 200.
        Assert.Equal(200, PlayerPrefs.GetInt("HaveMoney"));

        // With FailQuantity at 2 the next loss passes the limit. The end menu opens instead of the
        // fail menu, and the count goes back to 0.
        LevelManager.Instance.FailQuantity = 2;
        Player.Do("tap Skip");
        Player.Do("wait 25");
        Assert.True(Shown("EndGameMenu"));
        Assert.Equal(2, Event(GAProgressionStatus.Fail, "Effort").Score);
        Assert.Equal(0, LevelManager.Instance.FailQuantity);
        Player.Do("tap Exit");
        Player.Do("wait 5");
        // Leaving through the end menu's Exit leaves no Monster behind.
        Assert.Empty(Object.FindObjectsOfType<Monster>());
    }

    [Fact]
    public void Battle_ShowsTheSmallBanner()
    {
        Engine.Reset();
        OpenBattle();
        Assert.True(AdNetwork.Banner.IsShown);
        // The banner shown in battle has the 320 by 50 size set on ManagerGoogle.
        Assert.Equal(new Vector2(320, 50), ManagerGoogle.Instance.BannerSize);
    }

    // The tutorial's pending steps stay with it: skipped while a miss's wave comes, the battle is not left for another one.
    [Fact]
    public void Tutorial_SkippedDuringTheMissWave_TheBattleStays()
    {
        Engine.Reset();
        Player.StartGame();
        Player.Open(global::Scenes.FinalBattleTutorial);
        Player.Do("wait 4.2");
        // Same steps as the full tutorial up to the OrangeHero tap. The skip then lands 2.5
        // seconds later, while the miss's wave comes.
        foreach (string hero in Heroes) { Player.Do("tap " + hero); Player.Do("wait 1.5"); }
        Player.Do("wait 1.2");
        Player.Do("tap OrangeHero");
        Player.Do("wait 2.5");
        Player.Do("tap SkipTutorial");
        Player.Do("wait 8");
        // Eight seconds later the battle scene is still the active scene.
        Assert.Equal("FinalBattle", Player.Scene);
    }
}
