// Stand-in for the rate-me plugin's scene (RateMeScene), which is not part of the project: the
// game's rate-me offer sends the player there after the final battle. It is registered with the
// scene manager under "RateMeScene" and shows a plain panel; a tap on the panel closes it and
// raises Closed, on which the game's scene loader hands on to the scene that was asked for.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace RateMePlugin
{
    public static class RateMeScene
    {
        public const string SceneName = "RateMeScene";

        /// <summary>Raised when the player has closed the rate-me panel.</summary>
        public static event Action Closed;

#pragma warning disable CA2255 // runs once when the stand-ins load, to register the plugin's scene
        [System.Runtime.CompilerServices.ModuleInitializer]
#pragma warning restore CA2255
        internal static void Register()
        {
            SceneManager.RegisterBuilder(SceneName, Build);
            Engine.Resetting += () => Closed = null;
        }

        static void Build()
        {
            GameObject canvas = new GameObject("RateMeCanvas", typeof(Canvas));
            GameObject panel = new GameObject("RateMePanel", typeof(Image), typeof(Button));
            panel.transform.SetParent(canvas.transform, false);
            GameObject label = new GameObject("RateMeText", typeof(Text));
            label.transform.SetParent(panel.transform, false);
            label.GetComponent<Text>().text = "Enjoying the game? Rate us! (tap to close)";
            panel.GetComponent<Button>().onClick.AddListener(() => { if (Closed != null) Closed(); });
        }
    }
}
