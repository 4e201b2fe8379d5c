// The start: does the engine's part for the game. It registers a builder for each scene the
// game loads, opens the first scene, runs the frame loop and carries out typed commands.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Start
{
    public static class Program
    {
        /// <summary>Registers the scenes and opens the first one (MainMenu), as the player starts the game.</summary>
        public static void Boot()
        {
            Screen.width = 1920; Screen.height = 1080;
            Scenes.RegisterAll();
            SceneManager.LoadScene(nameof(global::Scenes.MainMenu));
            Engine.Frame();
        }

        public static int Main(string[] args)
        {
            PlayerPrefs.FilePath = args.Length > 1 && args[0] == "--prefs" ? args[1]
                : Environment.GetEnvironmentVariable("GAME_PREFS") ?? "game.prefs";
            // The phone's language: a SystemLanguage name (English unless set).
            if (Enum.TryParse(Environment.GetEnvironmentVariable("GAME_LANGUAGE"), out SystemLanguage language)) Application.systemLanguage = language;
            Boot();
            Console.WriteLine(Driver.Help);
            var lines = new BlockingCollection<string>();
            new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
            while (!Application.quitRequested)
            {
                if (lines.TryTake(out string line, 0))
                {
                    if (line.Trim() == "quit") break;
                    string shown = Driver.Run(line);
                    if (shown.Length > 0) Console.WriteLine(shown);
                }
                else if (lines.IsCompleted) break;
                else { Engine.Frame(); Thread.Sleep((int)(Engine.FrameTime * 1000)); }
            }
            Application.Quit();
            return 0;
        }
    }
}
