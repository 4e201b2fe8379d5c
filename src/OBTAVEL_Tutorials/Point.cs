/*
 * A finger hint that stands half a unit back from its target along the chosen direction, turned to
 * face it, and tweens onto the target. The base Show calls Place and then Animate, and loops the
 * tween as a yoyo, so the finger slides back each time.
 */
using UnityEngine;
using DG.Tweening;

namespace OBTAVEL_Tutorials
{
    /// <summary>
    /// A finger that points in a direction: it stands back from its target, turned that way, and
    /// moves toward the target and back.
    /// </summary>
    public class Point : TutorialPrimitiveBase
    {
        private const float Distance = 0.5f;
        private const float MoveTime = 0.5f;

        private readonly Directions direction;

        public Point(Transform target, Directions direction) : base(target)
        {
            this.direction = direction;
        }

        public Point(Vector3 target, Directions direction) : base(target)
        {
            this.direction = direction;
        }

        private Vector3 DirectionVector
        {
            get
            {
                switch (direction)
                {
                    case Directions.Down:
                        return Vector3.down;
                    case Directions.Left:
                        return Vector3.left;
                    case Directions.Right:
                        return Vector3.right;
                    default:
                        return Vector3.up;
                }
            }
        }

        private float Angle
        {
            get
            {
                switch (direction)
                {
                    case Directions.Down:
                        return 180f;
                    case Directions.Left:
                        return 90f;
                    case Directions.Right:
                        return -90f;
                    default:
                        return 0f;
                }
            }
        }

        protected override void Place(Transform finger)
        {
            // For Left, the target minus (-1,0,0)*0.5 puts the finger 0.5 to the target's right,
            // so it moves left onto it.
            finger.position = TargetPosition - DirectionVector * Distance;
            // The finger art points up, so Left turns it 90 degrees counter-clockwise about z and
            // Right turns it -90.
            finger.eulerAngles = new Vector3(0f, 0f, Angle);
        }

        protected override Tween Animate(Transform finger)
        {
            // The end point is read once, at Show time, so the tween does not follow a target that
            // moves while it runs.
            return finger.DOMove(TargetPosition, MoveTime).SetEase(Ease.InOutSine);
        }
    }
}
