/*
 * Rocks the title back and forth forever. Start picks a random first direction, and each finished
 * rotation calls ChangeAnimation, which swaps the current and waiting callbacks and their eases
 * and then starts the other direction. Every swing turns the title to a fresh random angle between
 * minRotation and maxRotation, negated for the left swing.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Скрипт анимации тайтла на главном экране
/// </summary>
public class MainMenuTitle : MonoBehaviour
{

    [SerializeField] float minRotation, maxRotation;
    [SerializeField] float timeRotation;
    [SerializeField] Ease ease1, ease2;

    CallBack plaingAnimation;
    CallBack waitAnimation;

    Ease easing, nextEasing;

    void Start()
    {
        // The integer range gives 0 or 1, so each direction has an even chance to go first, always
        // starting with ease1 for left and ease2 for right.
        if (UnityEngine.Random.Range(0, 2) == 1)
        {
            plaingAnimation = Rotation_Left;
            waitAnimation = Rotation_Right;
            easing = ease1;
            nextEasing = ease2;
        }
        else
        {
            plaingAnimation = Rotation_Right;
            waitAnimation = Rotation_Left;
            easing = ease2;
            nextEasing = ease1;
        }

        plaingAnimation();
    }

    void Rotation_Left()
    {
        float angle = Random.Range(minRotation, maxRotation);
        // Left swings use negative z angles; for example, a range of 5 to 15 gives -5 to -15
        // degrees.
        angle *= -1;

        Vector3 rotation = new Vector3(0, 0, angle);
        transform.DORotate(rotation, timeRotation).SetEase(easing).OnComplete(ChangeAnimation);
    }

    void Rotation_Right()
    {
        float angle = Random.Range(minRotation, maxRotation);

        Vector3 rotation = new Vector3(0, 0, angle);
        transform.DORotate(rotation, timeRotation).SetEase(easing).OnComplete(ChangeAnimation);
    }

    //может сломать скрипт если вызвать слишком быстро
    public void ChangeAnimation()
    {
        // Swaps the two callbacks so the direction just finished becomes the waiting one; the
        // eases are swapped in the same way.
        CallBack finishedAnimation = plaingAnimation;
        plaingAnimation = waitAnimation;
        waitAnimation = finishedAnimation;

        Ease finishedEasing = easing;
        easing = nextEasing;
        nextEasing = finishedEasing;
        plaingAnimation();
    }

    delegate void CallBack();
}
