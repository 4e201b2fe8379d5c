/*
 * Wraps killing, pausing and resuming DOTween tweens in null and IsActive checks. Callers can pass
 * a tween that was never created or has already been killed, and nothing happens.
 */
using DG.Tweening;
using UnityEngine;

public static class TweenController
{
    public static void TweenKill(Tween tween)
    {
      if (tween != null)
      {
          if(tween.IsActive())
          {
              // Kill(false) stops the tween where it is, without jumping to its end value.
              tween.Kill(false);
          }
      }
    }

    public static void TweenPause(Tween tween)
    {
      if (tween != null)
      {
          if(tween.IsActive())
          {
              tween.Pause();
          }
      }
    }

    public static void TweenPlay(Tween tween)
    {
        if (tween != null)
        {
            // A tween that is already playing is left alone.
            if(tween.IsActive()&& tween.IsPlaying() == false)
            {
                tween.Play();
            }
        }
    }
}
