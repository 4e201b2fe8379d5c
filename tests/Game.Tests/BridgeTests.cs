using System.Linq;
using Game.Tests;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

/// <summary>The captain's bridge and its journals (LevelSelectScene), played from the start.</summary>
public class BridgeTests
{
    static GameObject Find(string name) => Start.Driver.Find(name);
    static string Text(string name) => Find(name).GetComponent<TextMesh>().text;
    static string Voice(string source) => Find(source).GetComponent<AudioSource>() is AudioSource s && s.isPlaying ? s.clip.name : "";
    static bool LevelButton(int n) => Find("Level" + n) is GameObject b && b.GetComponent<Button>().interactable;

    /// <summary>A fresh install is a fresh process: the level manager's static flags start cleared
    /// (earlier tests in this process may have set them).</summary>
    static void FreshInstall() => Player.StartGame();

    /// <summary>From the menu to the bridge, the tour skipped, a journal opened and its first page shown.</summary>
    static void OpenJournal(int journal)
    {
        Player.Do("tap Play");
        Player.Do("wait 2");
        if (Find("Skip") != null) Player.Do("tap Skip");
        Player.Do("wait 1");
        Player.Do("tap Journal" + journal);
        Player.Do("wait 4");
    }

    /// <summary>Level n started from the open journal; it is won as the level's end would tell the
    /// level manager; then the game comes back to the bridge.</summary>
    static void WinLevel(int n, float time, float wait = 6)
    {
        Player.Do("tap Level" + n);
        Player.Do("wait 3");
        LevelManager.Instance.LevelComplete();
        LevelManager.Instance.SetBestTimeOnLevel(time);
        Player.Open(global::Scenes.LevelSelectScene);
        Player.Do("wait " + wait);
    }

    [Fact]
    public void J3_FirstVisitPlaysTheNarratedTourOnce()
    {
        Engine.Reset();
        FreshInstall();
        Player.Do("tap Play");
        Player.Do("wait 1");
        Assert.Equal("LevelSelectScene", Player.Scene);
        Assert.True(Object.FindObjectOfType<VideoPlayer>().isPlaying);
        Assert.StartsWith("n-36", Voice("TourVoice"));
        Player.Do("tap Journal1");
        Assert.Null(Find("AdventureJournal"));          // journals wait for the tour

        Player.Do("wait 3");
        Assert.Equal("Journal2", Object.FindObjectOfType<VideoPlayer>().clip.name);
        Assert.StartsWith("n-37", Voice("TourVoice"));
        Player.Do("tap Skip");
        Player.Do("wait 2");
        Assert.Null(Find("VideoCanvas"));
        Assert.Null(Find("Skip"));
        Assert.Equal("", Voice("TourVoice"));
        Assert.Equal(1, PlayerPrefs.GetInt("isFirstEnable_V2"));

        Player.Open(global::Scenes.LevelSelectScene);   // the next visit: straight to the journal
        Player.Do("wait 1");
        Assert.Null(Find("Skip"));
        Assert.NotNull(Find("AdventureJournal"));
    }

    [Fact]
    public void J3_TheTourPlaysThroughToTheJournals()
    {
        Engine.Reset();
        FreshInstall();
        Player.Do("tap Play");
        Player.Do("wait 16");
        Assert.Null(Find("VideoCanvas"));
        Assert.Null(Find("Skip"));
        Assert.Equal(0f, Camera.main.transform.position.x, 3);
        Player.Do("tap Journal4");
        Player.Do("wait 1");
        Assert.NotNull(Find("AdventureJournal"));
    }

    [Fact]
    public void J4_TappingAJournalOpensItAndKeepsItsGrade()
    {
        Engine.Reset();
        FreshInstall();
        PlayerPrefs.FilePath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "BridgeTests.prefs");
        try
        {
            PlayerPrefs.DeleteAll();
            OpenJournal(3);
            Assert.NotNull(Find("AdventureJournal"));
            Assert.Null(Find("Bridge"));
            Assert.Equal(2, PlayerPrefs.GetInt("LastSelectedGrade"));

            // A restart: the prefs file is read again, and the bridge opens the saved grade's journal.
            Engine.Reset();
            PlayerPrefs.FilePath = PlayerPrefs.FilePath;
            Start.Program.Boot();
            Player.Do("tap Play");
            Player.Do("wait 2");
            Assert.Equal(Journal.JournalGrade.grade_3, LevelManager.Instance.SelectJournalGrade);
            Assert.Equal("AdventureJournal3", Find("Cover").GetComponent<SpriteRenderer>().sprite.name);
        }
        finally { PlayerPrefs.FilePath = null; }
    }

    [Fact]
    public void J5_SwipingBrowsesThePagesWithBestTimeStarsAndTheHintFinger()
    {
        Engine.Reset();
        FreshInstall();
        // The rule: a best time is read under the key it is written under.
        LevelManager.Instance.SetBestTimeOnLevel(35f);
        OpenJournal(1);
        Player.Do("wait 3");
        Assert.Equal("35.00", Text("BestTime1"));
        Assert.Equal(3, Find("Stars1").GetComponentsInChildren<Transform>().Count(t => t.name == "Star"));
        Assert.NotNull(Find("Finger"));                // the hint after the journal's voice lines
        Assert.StartsWith("n-8", Voice("HintVoice"));

        Player.Do("swipe left");
        Assert.Null(Find("Finger"));
        Player.Do("wait 2");
        Assert.Null(Find("Page1"));
        Assert.NotNull(Find("Lock2"));
        Assert.False(LevelButton(2));
        Player.Do("swipe right");
        Player.Do("wait 2");
        Assert.NotNull(Find("Page1"));
        Assert.True(LevelButton(1));

        Player.Do("tap Back");
        Player.Do("wait 1");
        Assert.Equal("0/10", Text("Count"));
    }

    [Fact]
    public void J6_ALevelStartsTheRunnerTutorialFirstThenTheRunner()
    {
        Engine.Reset();
        FreshInstall();
        OpenJournal(2);
        Player.Do("swipe left");                        // back and forth: level 1 is the one open
        Player.Do("wait 2");
        Player.Do("swipe right");
        Player.Do("wait 2");
        Player.Do("tap Level1");
        Player.Do("wait 3");
        Assert.Equal("RunnerTutorial", Player.Scene);
        Assert.Equal(0, PlayerPrefs.GetInt("Grade_1_lastSelectedLevel", -1));
        Assert.Equal(LevelManager.Levels.Level_1, LevelManager.Instance.SelectedLevel);

        LevelManager.RunnerTutorialComplete();          // as the tutorial's end does
        Player.Open(global::Scenes.LevelSelectScene);
        Player.Do("wait 2");
        Player.Do("tap Level1");
        Player.Do("wait 3");
        Assert.Equal("MainScene", Player.Scene);
    }

    [Fact]
    public void J13_AWinOpensTheNextLevelAndTheLastWinPlaysTheEndOnce()
    {
        Engine.Reset();
        FreshInstall();
        OpenJournal(2);
        WinLevel(1, 50f);
        Assert.True(LevelButton(2));
        Assert.Null(Find("Page1"));
        Assert.Equal(1, PlayerPrefs.GetInt("Grade_1_completeLevelsCount"));
        WinLevel(1, 50f);   // a replay unlocks nothing
        Assert.Equal(1, PlayerPrefs.GetInt("Grade_1_completeLevelsCount"));

        for (int n = 2; n <= 9; n++) WinLevel(n, 50f);
        Assert.True(LevelButton(10));
        WinLevel(9, 50f);   // a replay at 9/10 finishes nothing
        Assert.Equal(0, PlayerPrefs.GetInt("isGameComplete"));
        WinLevel(10, 50f, 1.5f);
        Assert.Equal(1, PlayerPrefs.GetInt("isGameComplete"));
        Assert.StartsWith("n-34", Voice("JournalVoice"));
        Player.Do("wait 2");
        Assert.StartsWith("n-35", Voice("JournalVoice"));

        Player.Open(global::Scenes.LevelSelectScene);
        Player.Do("wait 1");
        Assert.StartsWith("n-7", Voice("JournalVoice"));
        Player.Do("tap Back");
        Player.Do("wait 1");
        Assert.Equal(new[] { "0/10", "10/10", "0/10", "0/10" },
            Enumerable.Range(1, 4).Select(i => Find("Journal" + i).GetComponentInChildren<TextMesh>().text));
    }

    [Fact]
    public void J14_NewGameWipesTheProgressAndTheBridgeShowsIt()
    {
        Engine.Reset();
        FreshInstall();
        OpenJournal(3);
        WinLevel(1, 50f, 0.5f);                        // New game before level 2's unlock has played
        LevelManager.RunnerTutorialComplete();
        SkinsManager.Instance.AddChest();               // as a chest picked up on the run
        Player.Do("tap NewGame");
        Player.Do("wait 2");
        Assert.Equal("LevelSelectScene", Player.Scene);
        Assert.NotNull(Find("Skip"));                  // the tour again
        Assert.Equal("0/10", Find("Journal3").GetComponentInChildren<TextMesh>().text);
        Assert.Equal(0, LevelManager.Instance.CompleteLevelsOnGrade(Journal.JournalGrade.grade_3));
        Assert.False(LevelManager.IsRunnerTutorialComplete);
        Assert.Equal(0, PlayerPrefs.GetInt("LastSelectedGrade"));
        Assert.Equal(0, SkinsManager.Instance.ChestOfSkins);
        Assert.Contains("money: 250", Player.Do("look"));   // the first start's coins
        Player.Do("tap Skip");
        OpenJournal(3);                                 // as on a first start: level 1 to choose, no unlock
        Assert.True(LevelButton(1));
        Assert.StartsWith("n-7", Voice("JournalVoice"));
    }

    [Fact]
    public void J21_TheBannerShowsInTheJournalAndHidesOnLeavingIt_ShopIsReachable()
    {
        Engine.Reset();
        FreshInstall();
        OpenJournal(1);
        Assert.True(AdNetwork.Banner.IsShown);
        Assert.Equal(new Vector2(330, 60), Find("BannerPanel").GetComponent<RectTransform>().sizeDelta);
        Player.Do("tap Back");
        Player.Do("wait 1");
        Assert.False(AdNetwork.Banner.IsShown);
        Player.Do("tap Shop");
        Player.Do("wait 1");
        Assert.Equal("Shop", Player.Scene);
    }

    [Fact]
    public void J24_TheScreenIsKeptAwakeOnTheBridgeOnly()
    {
        Engine.Reset();
        FreshInstall();
        Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);
        Player.Do("tap Play");
        Player.Do("wait 2");
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Player.Do("tap Shop");
        Player.Do("wait 1");
        Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);
    }
}
