// The device's part: typed input as the phone would deliver it (taps, swipes, keys), the
// passing of game time, and a look at the screen. No game logic: what a tap does is the game's.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Start
{
    public static class Driver
    {
        public const string Help =
            "commands: tap <object name> | swipe left|right [object name] | key <KeyCode> | wait <seconds> | look | quit";

        /// <summary>Carries out one typed command; returns what the player sees of it.</summary>
        public static string Run(string line)
        {
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            string arg = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0].ToLowerInvariant())
            {
                case "tap": return Tap(arg);
                case "swipe": return Swipe(arg);
                case "key":
                    if (!Enum.TryParse(arg, true, out KeyCode key)) return "no such key: " + arg;
                    Input.Press(key);
                    Engine.Frame();
                    return "";
                case "wait":
                    if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) return "wait <seconds>";
                    Wait(seconds);
                    return "";
                case "look": return Look();
                default: return Help;
            }
        }

        /// <summary>Game time passes: frames run until that many seconds of game time went by
        /// (while the game is paused, the same span of real time).</summary>
        public static void Wait(float seconds)
        {
            float end = Time.time + seconds, realEnd = Time.unscaledTime + seconds;
            while (Time.time < end - 1e-4f && !(Time.timeScale == 0 && Time.unscaledTime >= realEnd - 1e-4f)) Engine.Frame();
        }

        /// <summary>The active object of that name (the first found), or null.</summary>
        public static GameObject Find(string name) =>
            Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);

        public static string Tap(string name)
        {
            GameObject g = Find(name);
            if (g == null) return "nothing called " + name + " is on screen";
            Vector2 at = ScreenPoint(g);
            var data = new PointerEventData { position = at, pointerPress = g, clickCount = 1 };
            if (PointerInput.CanReceive(g))
            {
                foreach (IPointerDownHandler h in g.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
                foreach (IPointerClickHandler h in g.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
            }
            // EasyTouch sees every finger; it picks objects that have a collider.
            EasyTouch.RaiseTouch(at, g.GetComponent<Collider2D>() != null ? g : null);
            Engine.Frame();
            return "";
        }

        /// <summary>A swipe across the screen centre, or begun on the named object.</summary>
        public static string Swipe(string arg)
        {
            string[] words = arg.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string direction = words.Length > 0 ? words[0] : "";
            float dx = direction == "left" ? -1 : direction == "right" ? 1 : 0;
            if (dx == 0) return "swipe left|right [object name]";
            GameObject on = words.Length > 1 ? Find(words[1].Trim()) : null;
            if (words.Length > 1 && on == null) return "nothing called " + words[1].Trim() + " is on screen";
            var mid = new Vector2(Screen.width / 2f, Screen.height / 2f);
            Vector2 from = on != null ? ScreenPoint(on) : mid - new Vector2(dx * Screen.width / 4f, 0);
            // EasyTouch picks the object with a collider under the finger where it touched down.
            Vector2 worldPoint = Camera.main != null ? (Vector2)Camera.main.ScreenToWorldPoint(from) : Vector2.zero;
            GameObject picked = Camera.main != null ? Physics2D.Linecast(worldPoint, worldPoint).collider?.gameObject : null;
            EasyTouch.RaiseSwipe(from, from + new Vector2(dx * Screen.width / 2f, 0), picked);
            Engine.Frame();
            return "";
        }

        static Vector2 ScreenPoint(GameObject g)
        {
            Camera cam = Camera.main;
            if (g.transform is RectTransform || cam == null) return new Vector2(Screen.width / 2f, Screen.height / 2f);
            Vector3 p = cam.WorldToScreenPoint(g.transform.position);
            return new Vector2(p.x, p.y);
        }

        /// <summary>The active scene, the visible texts and buttons, and the money.</summary>
        public static string Look()
        {
            var sb = new StringBuilder();
            sb.AppendLine("scene: " + SceneManager.GetActiveScene().name);
            var texts = Object.FindObjectsOfType<Text>().Where(t => t.enabled && !string.IsNullOrEmpty(t.text)).Select(t => t.text)
                .Concat(Object.FindObjectsOfType<TextMesh>().Where(t => !string.IsNullOrEmpty(t.text)).Select(t => t.text)).ToList();
            if (texts.Count > 0) sb.AppendLine("texts: " + string.Join(" | ", texts));
            List<string> buttons = Object.FindObjectsOfType<Selectable>().Where(b => b.enabled)
                .Select(b => b.name + (b.interactable ? "" : " (off)") + (b is Toggle t ? (t.isOn ? " [on]" : " [off]") : "")).ToList();
            if (buttons.Count > 0) sb.AppendLine("buttons: " + string.Join(", ", buttons));
            List<string> touchable = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && c.GetComponents<MonoBehaviour>().Length > 0 && Tappable.Contains(c.name))
                .Select(c => c.name).Distinct().ToList();
            if (touchable.Count > 0) sb.AppendLine("touchable: " + string.Join(", ", touchable));
            List<string> sounds = Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying && a.clip != null)
                .Select(a => a.clip.name + (a.mute ? " (muted)" : "")).ToList();
            if (sounds.Count > 0) sb.AppendLine("playing: " + string.Join(", ", sounds));
            List<string> moving = Object.FindObjectsOfType<Spine.Unity.SkeletonAnimation>().Where(a => a.isActiveAndEnabled && a.state != null)
                .Select(a => a.name + ":" + string.Join("+", Enumerable.Range(0, 4).Select(i => a.state.GetCurrent(i)?.Animation.Name).Where(n => n != null)))
                .Where(n => !n.EndsWith(":")).ToList();
            if (moving.Count > 0) sb.AppendLine("animating: " + string.Join(", ", moving));
            if (Screen.sleepTimeout == SleepTimeout.NeverSleep) sb.AppendLine("screen: never sleeps");
            sb.Append("money: " + PlayerPrefs.GetInt("HaveMoney"));
            return sb.ToString();
        }

        /// <summary>Scene objects that the game lets the player touch (the scene builders add them).</summary>
        public static readonly HashSet<string> Tappable = new HashSet<string>();
    }
}
