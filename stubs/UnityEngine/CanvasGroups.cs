// Stand-in for the engine's Canvas and CanvasGroup, for the game's scripts to build and run without
// the engine. A CanvasGroup's interactable and blocksRaycasts apply to everything under it
// (Selectable.IsInteractable, EventSystems.PointerInput.CanReceive).
namespace UnityEngine
{
    public partial class CanvasGroup : Behaviour
    {
        private float m_Alpha = 1f;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }

        public bool interactable = true;
        public bool blocksRaycasts = true;
        /// <summary>When set, groups above this one are not consulted.</summary>
        public bool ignoreParentGroups = false;

        /// <summary>Whether the enabled groups on t and its parents let the controls there be used.</summary>
        internal static bool AllowsInteraction(Transform t)
        {
            return Walk(t, g => g.interactable);
        }

        /// <summary>Whether the enabled groups on t and its parents let a pointer hit objects there.</summary>
        internal static bool AllowsRaycasts(Transform t)
        {
            return Walk(t, g => g.blocksRaycasts);
        }

        private static bool Walk(Transform t, System.Func<CanvasGroup, bool> allows)
        {
            while (t != null)
            {
                bool stop = false;
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled)
                        continue;
                    if (!allows(g))
                        return false;
                    if (g.ignoreParentGroups)
                        stop = true;
                }
                if (stop)
                    return true;
                t = t.parent;
            }
            return true;
        }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public partial class Canvas : Behaviour
    {
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera;
        public int sortingOrder;
        public bool overrideSorting;
    }
}
