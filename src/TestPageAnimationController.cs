/*
 * On the next or back key, sets the Animator's Next and Back integers, then after a 0.6 second
 * delay shifts this page up or down.
 */
using UnityEngine;
using DG.Tweening;

public class TestPageAnimationController : MonoBehaviour {
    
    [SerializeField] private Animator mainAnim;
    [SerializeField] private KeyCode next;
    [SerializeField] private KeyCode back;
    [SerializeField] private int pageNmbr;
	
	void Update () {
        if(Input.GetKeyDown(next)) {
            mainAnim.SetInteger("Next", 1);
            mainAnim.SetInteger("Back", 0);
            // The shift scales with pageNmbr: page 3 moves 0.02 times 3, which is 0.06 units.
            float y = transform.localPosition.y + 0.02f * pageNmbr;
            transform.DOLocalMoveY(y, 0.6f).SetDelay(0.6f);
        }
        if(Input.GetKeyDown(back)) {
            mainAnim.SetInteger("Back", 1);
            mainAnim.SetInteger("Next", 0);
            float y = transform.localPosition.y - 0.02f * pageNmbr;
            transform.DOLocalMoveY(y, 0.6f).SetDelay(0.6f);
        }
    }
}
