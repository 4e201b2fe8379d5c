// Stand-in for the engine's UnityEngine.EventSystems (pointer handler interfaces and event data),
// for the game's scripts to build and run without the engine. The engine's raycasting input module
// is replaced by PointerInput, which the start's input (or a test) calls to deliver a tap to a
// named object.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class BaseEventData
    {
        /// <summary>Set by a handler to tell the sender the event was dealt with.</summary>
        public bool used { get; private set; }

        public void Use()
        {
            used = true;
        }

        public void Reset()
        {
            used = false;
        }
    }

    public class PointerEventData : BaseEventData
    {
        /// <summary>Screen position of the pointer.</summary>
        public Vector2 position;

        /// <summary>The object the pointer went down on (the one that received the press, or the
        /// click handler above it).</summary>
        public GameObject pointerPress;

        /// <summary>The object under the pointer that was hit first.</summary>
        public GameObject pointerEnter;

        public int clickCount;
    }

    /// <summary>
    /// Stand-in driver (no engine counterpart): delivers pointer events as the engine's input module
    /// would once its raycast hit <c>target</c>. Handlers are looked for on the target first, then on
    /// its parents; the first object holding one receives the event on each of its handling
    /// components that is active and enabled.
    /// </summary>
    public static class PointerInput
    {
        /// <summary>
        /// Whether a pointer can hit <c>target</c>: it is active in the hierarchy, no enclosing
        /// CanvasGroup has blocksRaycasts off, and if it carries UI Graphics at least one of them is
        /// enabled with raycastTarget on. (Objects with no Graphic, e.g. world objects, are hit.)
        /// </summary>
        public static bool CanReceive(GameObject target)
        {
            if (target == null || !target.activeInHierarchy)
                return false;
            if (!UnityEngine.CanvasGroup.AllowsRaycasts(target.transform))
                return false;
            UI.Graphic[] graphics = target.GetComponents<UI.Graphic>();
            if (graphics.Length == 0)
                return true;
            foreach (UI.Graphic g in graphics)
                if (g.enabled && g.raycastTarget)
                    return true;
            return false;
        }

        /// <summary>Presses and releases on target: OnPointerDown, then OnPointerClick.
        /// Returns false when the target can't be hit or nothing handled either event.</summary>
        public static bool Tap(GameObject target)
        {
            return Tap(target, Vector2.zero);
        }

        public static bool Tap(GameObject target, Vector2 screenPosition)
        {
            if (!CanReceive(target))
                return false;
            PointerEventData data = new PointerEventData { position = screenPosition, pointerEnter = target };
            GameObject down = Execute<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            GameObject clickHandler = FindHandler<IPointerClickHandler>(target);
            data.pointerPress = down ?? clickHandler;
            // As in the engine, the click goes to the pressed object only if it is also the click
            // handler found from the release point (the same target here).
            GameObject clicked = null;
            if (clickHandler != null && data.pointerPress == clickHandler)
            {
                data.clickCount = 1;
                clicked = Execute<IPointerClickHandler>(clickHandler, h => h.OnPointerClick(data));
            }
            return down != null || clicked != null;
        }

        /// <summary>Only the press (OnPointerDown). Returns whether a handler received it.</summary>
        public static bool Down(GameObject target)
        {
            if (!CanReceive(target))
                return false;
            PointerEventData data = new PointerEventData { pointerEnter = target };
            GameObject down = Execute<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            return down != null;
        }

        /// <summary>Only the click (OnPointerClick). Returns whether a handler received it.</summary>
        public static bool Click(GameObject target)
        {
            if (!CanReceive(target))
                return false;
            PointerEventData data = new PointerEventData { pointerEnter = target, clickCount = 1 };
            return Execute<IPointerClickHandler>(target, h => h.OnPointerClick(data)) != null;
        }

        /// <summary>The target or nearest parent with an active, enabled handler of type T.</summary>
        public static GameObject FindHandler<T>(GameObject target) where T : class, IEventSystemHandler
        {
            Transform t = target != null ? target.transform : null;
            while (t != null)
            {
                if (Handlers<T>(t.gameObject).Count > 0)
                    return t.gameObject;
                t = t.parent;
            }
            return null;
        }

        private static GameObject Execute<T>(GameObject target, System.Action<T> call) where T : class, IEventSystemHandler
        {
            GameObject handlerObject = FindHandler<T>(target);
            if (handlerObject == null)
                return null;
            foreach (T handler in Handlers<T>(handlerObject))
                call(handler);
            return handlerObject;
        }

        private static List<T> Handlers<T>(GameObject go) where T : class, IEventSystemHandler
        {
            List<T> result = new List<T>();
            if (go == null || !go.activeInHierarchy)
                return result;
            foreach (Component c in go.GetComponents<Component>())
            {
                T handler = c as T;
                if (handler == null)
                    continue;
                Behaviour b = c as Behaviour;
                if (b != null && !b.isActiveAndEnabled)
                    continue;
                result.Add(handler);
            }
            return result;
        }
    }
}
