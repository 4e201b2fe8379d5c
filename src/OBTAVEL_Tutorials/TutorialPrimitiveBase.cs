using UnityEngine;
using DG.Tweening;

namespace OBTAVEL_Tutorials
{
    /// <summary>
    /// One finger hint: a "Finger" object with a SpriteRenderer, made when first shown, placed at
    /// its target (a Transform, read on each Show, or a fixed position) and moved by a tween that
    /// runs the number of times SetLoops gives (-1 for ever). The finger art points up.
    /// </summary>
    public abstract class TutorialPrimitiveBase
    {
        private const int SortingOrder = 100;

        private readonly Transform target;
        private readonly Vector3 targetPosition;
        private int loops = 1;

        private GameObject finger;
        private Tween fingerTween;

        protected TutorialPrimitiveBase(Transform target)
        {
            this.target = target;
        }

        protected TutorialPrimitiveBase(Vector3 targetPosition)
        {
            this.targetPosition = targetPosition;
        }

        protected Vector3 TargetPosition
        {
            get { return target != null ? target.position : targetPosition; }
        }

        public TutorialPrimitiveBase SetLoops(int loops)
        {
            this.loops = loops;
            return this;
        }

        public void Show()
        {
            if (ReferenceEquals(finger, null))
            {
                finger = new GameObject("Finger", typeof(SpriteRenderer));
                SpriteRenderer fingerRenderer = finger.GetComponent<SpriteRenderer>();
                fingerRenderer.sprite = Resources.Load<Sprite>("Tutorials/Finger");
                fingerRenderer.sortingOrder = SortingOrder;
                FingerManager.Add(this);
            }
            else if (finger == null)
            {
                // Destroyed with its scene: the hint has ended (KillAll lets it be made anew).
                return;
            }
            TweenController.TweenKill(fingerTween);
            finger.SetActive(true);
            finger.transform.localScale = Vector3.one;
            Place(finger.transform);
            // One loop goes there and back, so the yoyo tween runs twice as many halves.
            fingerTween = Animate(finger.transform).SetLoops(loops < 0 ? -1 : loops * 2, LoopType.Yoyo);
        }

        public void Hide()
        {
            TweenController.TweenKill(fingerTween);
            if (finger != null)
            {
                finger.SetActive(false);
            }
        }

        internal void Kill()
        {
            TweenController.TweenKill(fingerTween);
            if (finger != null)
            {
                Object.Destroy(finger);
            }
            finger = null;
        }

        /// <summary>
        /// Puts the finger at its start: position and rotation.
        /// </summary>
        protected abstract void Place(Transform finger);

        /// <summary>
        /// The first half of one loop; the yoyo brings it back.
        /// </summary>
        protected abstract Tween Animate(Transform finger);
    }
}
