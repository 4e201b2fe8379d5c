/*
 * Deactivates its own object `time` seconds after every enable, and kills the pending delay tween
 * if the object is destroyed first.
 */
using DG.Tweening;
using UnityEngine;

public class CollisionSmoke : MonoBehaviour
{
    [SerializeField]
    private float time;

    private Tween waitTween;

    private void OnEnable()
    {
        waitTween = DOVirtual.DelayedCall(time, () => {
            gameObject.SetActive(false);
        });
    }

    private void OnDestroy()
    {
        TweenController.TweenKill(waitTween);
    }
}
