using UnityEngine;
using DG.Tweening;

namespace OBTAVEL_Tutorials
{
    /// <summary>
    /// A finger that taps on its target: its tip on the target, it presses down (shrinks) and lifts.
    /// flip mirrors the finger, so the hand comes from the other side.
    /// </summary>
    public class Tap : TutorialPrimitiveBase
    {
        private const float PressScale = 0.8f;
        private const float PressTime = 0.4f;

        private readonly bool flip;

        public Tap(Transform target, bool flip) : base(target)
        {
            this.flip = flip;
        }

        public Tap(Vector3 target, bool flip) : base(target)
        {
            this.flip = flip;
        }

        protected override void Place(Transform finger)
        {
            finger.position = TargetPosition;
            finger.eulerAngles = Vector3.zero;
            finger.GetComponent<SpriteRenderer>().flipX = flip;
        }

        protected override Tween Animate(Transform finger)
        {
            return finger.DOScale(PressScale, PressTime).SetEase(Ease.InOutSine);
        }
    }
}
