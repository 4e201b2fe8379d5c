/*
 * Plays runner level 1 through the test player on a course with no random obstacles, coins or
 * boosters. Every pickup or obstacle a test meets is one it took from a pool and placed ahead of
 * the leader. Tests then check team size, jumps, shots, the shield, coins, chests, the clock, the
 * pause, the continue price and the Level_1 runner analytics events. Each test calls OpenLevel
 * first, which starts a fresh game, sets money and journal grade, and tunes the selected level
 * before the scene loads.
 */
using System.Linq;
using Game.Tests;
using GameAnalyticsSDK;
using UnityEngine;
using Xunit;

// The runner level (MainScene) played as the start joins it: the team runs, jumps, shoots, picks
// things up, dies, continues, pauses, and wins on to the final battle.
public class RunnerTests
{
    /// <summary>
    /// Game and Leader read live state on every use. Leader is the first active person, so it
    /// changes when the leader dies.
    /// </summary>
    static PlayGroundControl Game => PlayGroundControl.Instance;
    static Transform Leader => Game.ActivePersons[0].transform;

    /// <summary>Level 1 opened from the bridge with a course of bare platforms (a test places the obstacles,
    /// coins and boosters), bars of `score` coins; the narration runs out and the first hero lands.</summary>
    static void OpenLevel(int score = 10, int money = 250, Journal.JournalGrade journal = Journal.JournalGrade.grade_1)
    {
        Player.StartGame();
        // Money is set after StartGame, because StartGame deletes all prefs.
        PlayerPrefs.SetInt("HaveMoney", money);
        LevelManager.SetJournalGrade(journal);
        Level level = LevelManager.Instance.SelectedLevelParams;
        // All three obstacle chances are set to -1 before the scene loads, so the course starts
        // with no obstacles of its own.
        level.staticObstacleChance = level.dynamicObstacleChance = level.hangingObstacleChance = -1;
        // incNeedSpawnScore sets the coin bar size. The recruit test passes score: 1 for bars of
        // one coin each.
        level.incNeedSpawnScore = score;
        Player.Open(global::Scenes.MainScene);
        // Only the coins and boosters a test places: none left on the course, and none to come.
        Start.Kit.Set(WorldManager.Instance, new { randKoofMonet = 1000, boostRandKoof = new[] { 1000, 1000, 1000, 1000 } });
        // Anything spawned during the load is switched off rather than destroyed, so the pools can
        // hand those objects out again.
        foreach (GameObject g in Object.FindObjectsOfType<MonetControl>().Select(c => c.gameObject)
            .Concat(Object.FindObjectsOfType<Boosters>().Select(b => b.gameObject))) g.SetActive(false);
        Player.Do("wait 6");
    }

    /// <summary>A pooled object (coin, booster, obstacle) placed where the leader will meet it.</summary>
    static GameObject Place(string pool, float ahead, float up = 0)
    {
        GameObject g = PoolManager.GetPoolByName(pool).GetPooledObject();
        // Placed relative to the leader's position at that moment: ahead = 2, up = -0.8 puts an
        // obstacle 2 units in front and 0.8 below.
        g.transform.position = Leader.position + new Vector3(ahead, up, 0);
        // Activated only after it is moved, so it appears where it was placed.
        g.SetActive(true);
        return g;
    }

    static void Fail()
    {
        // With no jump, a bush 2 units ahead is met within the 3 seconds, and it kills the lone
        // hero.
        Place("StaticObstacle", 2, -0.8f);
        Player.Do("wait 3");
    }

    /// <summary>
    /// True when any recorded event has this status and belongs to Level_1's Runner stage.
    /// </summary>
    static bool Sent(GAProgressionStatus status) =>
        GameAnalytics.RecordedEvents.Any(e => e.Status == status && e.Progression01 == "Level_1" && e.Progression02 == "Runner");

    [Fact]
    public void TeamRunsJumpsDoubleJumpsGoesDownAndShoots()
    {
        OpenLevel();
        Assert.Equal(1, Game.PersonsValue);
        float x = Leader.position.x, y = Leader.position.y;
        Player.Do("wait 1");
        // The leader covers over 5 units in one second, and the clock has started.
        Assert.True(Leader.position.x > x + 5);
        Assert.NotEqual("0.00", TimeManager.Instance.GetTime.ToString("0.00"));

        Player.Do("tap Jump");
        Player.Do("wait 0.2");
        float single = Leader.position.y;
        Player.Do("tap Jump");
        Player.Do("wait 0.4");
        // The first jump rises over 2 units in 0.2 seconds. A second tap in the air lifts it over
        // 3 more.
        Assert.True(single > y + 2 && Leader.position.y > single + 3);
        Player.Do("wait 2");

        Player.Do("tap Jump");
        Player.Do("wait 0.3");
        float high = Leader.position.y;
        Player.Do("tap Down");
        // Down lowers the leader at once, so this is checked with no wait.
        Assert.True(Leader.position.y < high);

        Player.Do("tap Attack");
        Player.Do("wait 0.2");
        Assert.Contains(Object.FindObjectsOfType<BuletOnRunner>(), b => b.gameObject.activeInHierarchy);
    }

    [Fact]
    public void ObstacleKillsAHeroButNotOnceBrokenByAttack()
    {
        OpenLevel();
        GameObject bush = Place("StaticObstacle", 9, -0.8f);
        Player.Do("tap Attack");
        Player.Do("wait 2");
        // The bush 9 ahead is shot within two seconds and its collider turns off. Running through
        // it then costs no hero.
        Assert.False(bush.GetComponent<Collider2D>().enabled);
        Assert.Equal(1, Game.PersonsValue);

        Fail();
        // A live bush ends the run: no members left, end of game, and the look output offers
        // Continue.
        Assert.Equal(0, Game.PersonsValue);
        Assert.True(Game.IsEndGame);
        Assert.Contains("Continue", Player.Do("look"));
    }

    [Fact]
    public void ShotSnowballCrashesAwayAndRollsAgainWhenReused()
    {
        OpenLevel(journal: Journal.JournalGrade.grade_2);   // the winter's rolling snowball
        GameObject ball = Place("DynamicObstacleType1", 12);
        Player.Do("tap Attack");
        Player.Do("wait 1.5");
        // The shot switches the ball off.
        Assert.False(ball.activeSelf);
        // The pool hands back the same object for the next placement.
        Assert.Same(ball, Place("DynamicObstacleType1", 30));
        Player.Do("wait 0.5");
        // Half a second after reuse it is still active, so the earlier crash does not switch it
        // off again.
        Assert.True(ball.activeSelf);
    }

    [Fact]
    public void FollowerHitWithTwoJumpsQueuedDiesAndIsHidden()
    {
        OpenLevel();
        // An AddPers booster just ahead and 1 up recruits a second member within a second.
        Place("AddPers", 0.5f, 1);
        Player.Do("wait 1");
        Transform follower = Game.ActivePersons[1].transform;
        Player.Do("tap Jump");
        Player.Do("tap Jump");
        Player.Do("wait 0.15");                         // the leader is over the bush's height
        GameObject bush = Place("StaticObstacle", 0, -0.8f);
        // The bush is moved to 1 unit in front of the follower, so only the follower meets it.
        bush.transform.position = follower.position + new Vector3(1f, -0.8f, 0);
        Player.Do("wait 3");
        Assert.Equal(1, Game.PersonsValue);
        // The dead follower is hidden, and the leader runs on alone.
        Assert.False(follower.gameObject.activeSelf);
    }

    [Fact]
    public void LastOfTheTeamWaitingOnACopiedJumpLeadsTheNextRecruit()
    {
        OpenLevel();
        Place("AddPers", 0.5f, 1);
        Player.Do("wait 1");
        Transform second = Game.ActivePersons[1].transform;
        Player.Do("tap Jump");
        Place("AddPers", 0.5f, 1);                      // the third joins while the second's jump is due
        Player.Do("wait 0.02");
        Place("DynamicObstacleType1", 1, 1.5f);         // the leader and the second fall before the third jumps
        // A bush in front of the second member.
        Place("StaticObstacle", 0, -0.8f).transform.position = second.position + new Vector3(1f, -0.8f, 0);
        Player.Do("wait 2");
        // Only the third member is left.
        Assert.Equal(1, Game.PersonsValue);
        Place("AddPers", 0.5f, 1);
        Player.Do("wait 1");
        float x = Leader.position.x;
        Player.Do("wait 1");
        Assert.Equal(2, Game.ActivePersons.Count);
        // After one more recruit joins, the team of two gains over 3 units in a second, so the
        // remaining member leads and does not stall.
        Assert.True(Leader.position.x > x + 3);
    }

    [Fact]
    public void MemberRecruitedOnTheFifthBarNotBefore()
    {
        // With one-coin bars, four coins fill four bars and no one joins. The fifth coin recruits
        // a member.
        OpenLevel(score: 1);
        for (int i = 0; i < 4; i++) Place("Monetka", 0.5f, 1);
        Player.Do("wait 1");
        Assert.Equal(1, Game.PersonsValue);
        Place("Monetka", 0.5f, 1);
        Player.Do("wait 1");
        Assert.Equal(2, Game.PersonsValue);
    }

    [Fact]
    public void BoostersAndChestAreCollected()
    {
        OpenLevel();
        int chests = PlayerPrefs.GetInt("chestOfSkins");
        Start.Kit.Set(WorldManager.Instance, new { chestSpawnChance = 1f });
        // With a spawn chance of 1, up to 3000 frames are stepped until a chest exists. The next
        // line fails if none came.
        for (int i = 0; i < 3000 && Object.FindObjectOfType<Chest>() == null; i++) Engine.Frame();
        Object.FindObjectOfType<Chest>().transform.position = Leader.position + new Vector3(1, 1, 0);
        // All four boosters are placed at the same spot, so one pass collects them all.
        foreach (string b in new[] { "Multiplier", "Magnet", "Shield", "AddPers" }) Place(b, 0.5f, 1);
        Place("Monetka", 6, 1);
        Player.Do("wait 1.5");
        Assert.Equal(2, Game.PersonsValue);
        Assert.True(Game.IsShieldActive);
        // The chest adds one to the saved chest count and one to the chests picked up on this run.
        Assert.Equal(chests + 1, PlayerPrefs.GetInt("chestOfSkins"));
        Assert.Equal(1, LevelManager.Instance.PickUpChestOnRunner);
        Assert.Contains("moneta", Player.Do("look"));
    }

    [Fact]
    public void FiveMembersWinAndGoOnToTheFinalBattleTutorial()
    {
        OpenLevel();
        // Four recruits, one per second, make five members, which wins the level.
        for (int i = 0; i < 4; i++) { Place("AddPers", 0.5f, 1); Player.Do("wait 1"); }
        Assert.Equal(5, Game.PersonsValue);
        Player.Do("wait 2");
        Assert.True(Sent(GAProgressionStatus.Complete));
        Player.Do("tap Ok");
        Player.Do("wait 1");
        // The level's passage time equals the stopped clock, and the win screen shows it to two
        // decimals.
        Assert.Equal(TimeManager.Instance.GetTime, LevelManager.Instance.PassageTime);
        Assert.Contains(TimeManager.Instance.GetTime.ToString("0.00"), Player.Do("look"));
        Player.Do("tap Next");
        Player.Do("wait 2");
        // Next leads to the final battle's tutorial.
        Assert.Equal("FinalBattleTutorial", Player.Scene);
    }

    [Fact]
    public void ContinueForFiftyCoins()
    {
        OpenLevel();
        Fail();
        Assert.True(Sent(GAProgressionStatus.Fail));
        Player.Do("tap Continue");
        Player.Do("wait 3");
        // Continue costs 50 coins: 250 - 50 = 200.
        Assert.Equal(200, PlayerPrefs.GetInt("HaveMoney"));
        Assert.Equal(1, Game.PersonsValue);
        Assert.True(Sent(GAProgressionStatus.Restart));
        float x = Leader.position.x;
        Player.Do("wait 1");
        // The run goes on: the leader gains over 3 units in a second.
        Assert.True(Leader.position.x > x + 3);
    }

    [Fact]
    public void ContinueRefusedWithoutFiftyCoinsUntilAVideoIsWatched()
    {
        // 20 coins is below the 50 that a continue costs.
        OpenLevel(money: 20);
        Fail();
        Player.Do("tap Continue");
        Player.Do("wait 1");
        Assert.Equal(0, Game.PersonsValue);
        // The refused continue leaves the team at zero and shows the button switched off.
        Assert.Contains("Continue (off)", Player.Do("look"));

        Player.Do("tap Video");
        Engine.Step(14.5f);
        Assert.Equal(20, PlayerPrefs.GetInt("HaveMoney"));
        Engine.Step(2f);
        // The video's 50-coin reward lands between 14.5 and 16.5 seconds of steps: 20 stays at 20,
        // then becomes 70.
        Assert.Equal(70, PlayerPrefs.GetInt("HaveMoney"));
        Player.Do("tap Continue");
        Player.Do("wait 3");
        Assert.Equal(1, Game.PersonsValue);
        // The continue then takes its 50: 70 - 50 = 20.
        Assert.Equal(20, PlayerPrefs.GetInt("HaveMoney"));
    }

    [Fact]
    public void PauseStopsTheRunResumeRestartsItRestartReloads()
    {
        OpenLevel();
        // A magnet is picked up so its fill bar can be watched through the pause.
        Place("Magnet", 0.5f, 1);
        Player.Do("wait 0.5");
        Player.Do("tap Pause");
        float x = Leader.position.x;
        // An obstacle placed while paused, 12 ahead and 1 up, must not move either.
        GameObject bat = Place("DynamicObstacleType1", 12, 1);
        float batX = bat.transform.position.x;
        UnityEngine.UI.Image magnet = GameObject.Find("MagnetFill").GetComponent<UnityEngine.UI.Image>();
        float fill = magnet.fillAmount;
        float clock = TimeManager.Instance.GetTime;
        Player.Do("wait 9");   // longer than the magnet lasts
        Assert.Equal(clock, TimeManager.Instance.GetTime);
        Assert.Equal(x, Leader.position.x);
        Assert.Equal(batX, bat.transform.position.x);
        Assert.Equal(fill, magnet.fillAmount);
        Assert.Contains("Resume", Player.Do("look"));

        Player.Do("tap Resume");
        Player.Do("wait 1");
        // After resuming, the leader, the obstacle, the magnet bar and the clock all move on.
        Assert.True(Leader.position.x > x + 2 && bat.transform.position.x < batX && magnet.fillAmount < fill && TimeManager.Instance.GetTime > clock);
        Assert.True(magnet.gameObject.activeInHierarchy);

        Player.Do("tap Pause");
        Player.Do("tap Restart");
        Player.Do("wait 2");
        Assert.Equal("MainScene", Player.Scene);
        // Restart reloads MainScene, and right after the reload the team count is 0.
        Assert.Equal(0, Game.PersonsValue);
    }

    [Fact]
    public void GameStaysPausedUnderTheFailMenu()
    {
        OpenLevel();
        Fail();
        float time = TimeManager.Instance.GetTime;
        // An application pause sent while the fail menu is up leaves the clock stopped. No Resume
        // button is added over the menu.
        Engine.Broadcast("OnApplicationPause", true);
        Player.Do("wait 2");
        Assert.Equal(time, TimeManager.Instance.GetTime);
        Assert.DoesNotContain("Resume", Player.Do("look"));
        // The level's Start event was sent when the run began.
        Assert.True(Sent(GAProgressionStatus.Start));
    }
}
