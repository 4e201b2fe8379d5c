using System.Collections.Generic;
using System.Linq;
using Game.Tests;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The runner tutorial (RunnerTutorial), played from the start.</summary>
public class RunnerTutorialTests
{
    static GameObject Find(string name) => Start.Driver.Find(name);

    /// <summary>A fresh install is a fresh process: the level manager's tutorial flag starts cleared.</summary>
    static void OpenTutorial()
    {
        Player.StartGame();
        LevelManager.IsRunnerTutorialComplete = false;
        Player.Open(global::Scenes.RunnerTutorial);
    }

    /// <summary>Waits, noting each narration line and each finger hint (by where it stands) as it comes.</summary>
    static void Wait(float seconds, List<string> seen)
    {
        for (float t = 0; t < seconds; t += 0.1f)
        {
            Player.Do("wait 0.1");
            AudioSource voice = Find("TutorialRunnerManager")?.GetComponent<AudioSource>();
            GameObject finger = Find("Finger");
            string[] now = { voice != null && voice.isPlaying ? voice.clip.name : null, finger != null ? "finger " + finger.transform.position.x : null };
            for (int i = 0; i < 2; i++)
                if (now[i] != null && now[i] != shown[i]) seen.Add(now[i]);
            shown = now;
        }
    }
    static string[] shown = new string[2];

    [Fact]
    public void J7_NarrationAndHintsLeadThroughTheStepsThenFiveCoinsBringAHeroWhoLandsAndTheRunnerLevelLoads()
    {
        Engine.Reset();
        OpenTutorial();
        var seen = new List<string>();
        Wait(3, seen);
        Player.Do("tap Jump");
        Wait(1, seen);
        Player.Do("tap Jump");                           // in the air: the double jump
        Wait(3.5f, seen);
        Player.Do("tap Attack");                         // the shot breaks the first obstacle
        Wait(8, seen);                                   // the second one is walked into, the shield taken
        Assert.False(Find("Obstacle1").GetComponent<Collider2D>().enabled);
        Assert.False(Find("Obstacle2").GetComponent<Collider2D>().enabled);
        Assert.InRange(Find("ShieldFill").GetComponent<Image>().fillAmount, 0.01f, 0.9f);
        Assert.Equal(0, PlayerPrefs.GetInt("isRunnerTutorialComplete"));
        Wait(9, seen);

        // Jump and double jump (the Jump button, x -7), attack (x 7), boosters (the booster, then its
        // icon), the new hero (the coins).
        Assert.Equal(new[] { "n-9_English", "finger -7", "n-10_English", "finger -7", "n-11_English", "finger 7", "n-12_English",
            "n-13_English", "finger 23", "finger -8", "n-14_English", "finger 36" }, seen);
        Assert.Equal("MainScene", Player.Scene);         // the new hero has landed
        Assert.Equal(1, PlayerPrefs.GetInt("isRunnerTutorialComplete"));

        Player.Open(global::Scenes.LevelSelectScene);    // the next level start from the journal
        Player.Do("wait 2");
        if (Find("Skip") != null) Player.Do("tap Skip");
        Player.Do("wait 1");
        Player.Do("tap Journal1");
        Player.Do("wait 4");
        Player.Do("tap Level1");
        Player.Do("wait 3");
        Assert.Equal("MainScene", Player.Scene);
    }

    [Fact]
    public void TheRule_SkipSavesTheTutorialAsDoneAndLoadsTheRunnerLevel()
    {
        Engine.Reset();
        OpenTutorial();
        Player.Do("wait 3");
        Player.Do("tap Skip");
        Player.Do("wait 2");
        Assert.Equal("MainScene", Player.Scene);
        Assert.Equal(1, PlayerPrefs.GetInt("isRunnerTutorialComplete"));
        Assert.True(LevelManager.IsRunnerTutorialComplete);
    }
}
