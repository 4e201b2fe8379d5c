/*
 * Plays a pop-out animation for a booster icon: it grows from a tenth of its size while hopping
 * sideways and arcing up then down, then re-parents itself under the given transform.
 */
using UnityEngine;
using DG.Tweening;

public class BonusBoosters : MonoBehaviour
{
    Tween moveXTween;
    Tween moveYTween;
    Tween scaleTween;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void InitialPosition(Transform endParent)
    {
        transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);


        int direction;
        Vector3 endScale;
        // A negative x scale on the grandparent mirrors this object, so the hop goes left and the
        // end scale flips x to cancel the mirroring.
        if(transform.parent.parent.localScale.x < 0)
        {
            direction = -1;
            endScale = new Vector3(-1, 1, 1);
        }
        else
        {
            direction = 1;
            endScale = new Vector3(1, 1, 1);
        }
        scaleTween = transform.DOScale(endScale, .5f);
        MoveX(direction);
        MoveY(endParent);
    }

    void MoveX(int direction)
    {
        // Two chained legs move the icon one unit with an accelerating ease, then two more units
        // decelerating, for three units over 0.5 s.
        moveXTween = transform.DOLocalMoveX(transform.localPosition.x + direction, 0.25f).SetEase(Ease.InCubic)
            .OnComplete(() => moveXTween = transform.DOLocalMoveX(transform.localPosition.x + 2 * direction, 0.25f).SetEase(Ease.OutSine));
    }

    void MoveY(Transform endParent)
    {
        moveYTween = transform.DOLocalMoveY(transform.localPosition.y + 3f, 0.25f).SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                // After rising 3 units the icon drops 1, ending 2 units up, and only then is moved
                // under endParent.
                moveYTween = transform.DOLocalMoveY(transform.localPosition.y - 1, 0.25f).SetEase(Ease.InQuad)
                    .OnComplete(() => transform.parent = endParent);
            });
    }


    private void OnDisable()
    {
        gameObject.SetActive(false);
        Destroy(gameObject.GetComponent<BonusBoosters>());
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
