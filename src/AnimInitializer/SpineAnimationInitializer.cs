/*
 * Marks every SkeletonAnimation assigned in the inspector as a buffer skeleton by calling
 * IsBufferSkeleton(true) on each one. This happens in Awake, so it is already done when any Start
 * method runs.
 */
using Spine.Unity;
using UnityEngine;

namespace AnimInitializer
{
    public class SpineAnimationInitializer : MonoBehaviour
    {
        [SerializeField]
        private SkeletonAnimation[] skeletonAnimations;
        private int counter;

        private void Awake()
        {
            SetBufferState();
        }

        private void SetBufferState()
        {
            for (int i = 0; i < skeletonAnimations.Length; i++)
            {
                skeletonAnimations[i].IsBufferSkeleton(true);
            }
        }

        private void DisableAll()
        {
            for (int i = 0; i < skeletonAnimations.Length; i++)
            {
                skeletonAnimations[i].gameObject.SetActive(false);
            }
        }
    }
}
