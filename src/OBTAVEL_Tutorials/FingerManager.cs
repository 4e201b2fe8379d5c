using System.Collections.Generic;

namespace OBTAVEL_Tutorials
{
    /// <summary>
    /// Knows every hint that has made a finger, so a scene can remove them all when it ends.
    /// </summary>
    public static class FingerManager
    {
        private static readonly List<TutorialPrimitiveBase> fingers = new List<TutorialPrimitiveBase>();

        internal static void Add(TutorialPrimitiveBase finger)
        {
            if (!fingers.Contains(finger))
            {
                fingers.Add(finger);
            }
        }

        /// <summary>
        /// Stops and destroys every finger; a hint shown again later makes a new one.
        /// </summary>
        public static void KillAll()
        {
            for (int i = 0; i < fingers.Count; i++)
            {
                fingers[i].Kill();
            }
            fingers.Clear();
        }
    }
}
