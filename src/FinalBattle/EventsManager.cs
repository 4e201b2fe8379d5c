/*
 * Static relay: any caller raises OnHitThePortal through HitThePortal, and with no subscribers the
 * call does nothing.
 */
namespace FinalBattle
{
    public static class EventsManager
    {
        public delegate void CallBack();

        public static event CallBack OnHitThePortal;

        public static void HitThePortal()
        {
            if (OnHitThePortal != null)
            {
                OnHitThePortal();
            }
        }
    }
}
