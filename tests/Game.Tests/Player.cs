using Start;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.Tests
{
    /// <summary>Plays the game as the start runs it: a fresh world, the first scene, typed commands.</summary>
    static class Player
    {
        /// <summary>A fresh install (PlayerPrefs empty, in memory) started from the main menu.</summary>
        public static void StartGame()
        {
            Engine.Reset();
            Random.InitState(7);
            PlayerPrefs.FilePath = null;
            PlayerPrefs.DeleteAll();
            // A fresh install is a fresh process: the game's static flags start cleared.
            LevelManager.isGameComplete = LevelManager.isShowRewardedForLevelComplete = false;
            LevelManager.IsRunnerTutorialComplete = LevelManager.IsFinalBattleTutorialComplete = false;
            RateMePlugin.RateMeOffer.ShowRateUsEnable(true);
            Program.Boot();
        }

        /// <summary>Opens a scene as the game would load it after the main menu (the kept managers stay).</summary>
        public static void Open(global::Scenes scene)
        {
            SceneManager.LoadScene(scene.ToString());
            Engine.Frame();
        }

        public static string Do(string command) => Driver.Run(command);
        public static string Scene => SceneManager.GetActiveScene().name;
    }
}
