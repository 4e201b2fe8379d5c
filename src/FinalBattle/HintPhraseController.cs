/*
 * Counts portal hits raised through EventsManager and plays a voice clip after every needHitsCount
 * hits. After maxHintsCount hints it detaches itself. Subscribing and detaching follow the enable
 * and disable cycle from BaseSubscriber.
 */
using OBTAVEL;
using UnityEngine;

namespace FinalBattle
{
    public class HintPhraseController : BaseSubscriber
    {
        private int hintsCount;
        private int hitThePortalCount;
        [SerializeField]
        private int needHitsCount = 5;
        [SerializeField]
        private int maxHintsCount = 3;

        protected override void Subscribe()
        {
            EventsManager.OnHitThePortal += HitThePortal;
        }

        protected override void Unsubscribe()
        {
            EventsManager.OnHitThePortal -= HitThePortal;
        }

        private void HitThePortal()
        {
            hitThePortalCount++;
            // Equality works because Hint resets the counter; with needHitsCount 5 a hint plays on
            // hits 5, 10 and 15.
            if (hitThePortalCount == needHitsCount)
            {
                Hint();
            }
        }

        private void Hint()
        {
            hitThePortalCount = 0;
            hintsCount++;
            AudioController.PlaySound("n-18", StreamGroup.VOICE, 1f, false);
            if (hintsCount == maxHintsCount)
            {
                Disable();
            }
        }

        private void Disable()
        {
            // Clearing the flag first keeps the later OnDisable from calling Unsubscribe a second
            // time.
            isNeedToUnsubscribe = false;
            Unsubscribe();
        }
    }
}
