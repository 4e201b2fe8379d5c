/*
 * Plays the reward coin animation. StartEffect enlarges the target icon at movePos and takes
 * monetsCount coins from the "MonetsRewardedUI" pool. Each coin starts tiny at spawnPos, then
 * after a staggered delay flies and grows toward movePos. Each arrival deactivates the coin and
 * plays a sound. inMoveObjectsCount tracks coins not yet arrived, and when it falls back to zero
 * the icon shrinks to normal size.
 */
using DG.Tweening;
using UnityEngine;
using OBTAVEL;

public class FlyMonetsEffectUI : MonoBehaviour
{
    public static FlyMonetsEffectUI Instance;
    public delegate void CallBack(GameObject obj);

    [SerializeField]
    private RectTransform movePos;
    [SerializeField]
    private Transform spawnPos;
    [SerializeField]
    private float moveTime;
    [SerializeField]
    private float scaleTime;
    [SerializeField]
    private Ease easing_X;
    [SerializeField]
    private Ease easing_Y;
    [SerializeField]
    private int monetsCount;
    [SerializeField]
    private float delayOnSpawns;

    private Pool monets;
    private int inMoveObjectsCount;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        monets = PoolManager.GetPoolByName("MonetsRewardedUI");
    }

    public void StartEffect()
    {
        movePos.DOScale(1.5f, 0.3f);
        MonetsSpawn();
    }

    private void MonetsSpawn()
    {
        for (int i = 0; i < monetsCount; i++)
        {
            ObjectSpawn(i, monets, MonetMovingEnd);
        }  
    }

    private void ObjectSpawn(int i, Pool pool, CallBack method = null)
    {
        // Counted at spawn rather than when movement starts, so coins still waiting on their delay
        // keep the icon enlarged.
        inMoveObjectsCount++;
        GameObject obj = pool.GetPooledObject();
        obj.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        // z comes from this object, keeping coins on the effect's plane.
        obj.transform.position = new Vector3(spawnPos.position.x, spawnPos.position.y, transform.position.z);
        obj.SetActive(true);
        // Coin i leaves after delayOnSpawns * i on scaled time; with 0.1 the coins depart at 0,
        // 0.1, 0.2 and so on.
        DOVirtual.DelayedCall(delayOnSpawns * i, () => {

            Move(obj, method);
            ScaleEffect(obj);
        }, false);
    }

    private void Move(GameObject effect, CallBack method = null)
    {
        AudioController.PlaySound("FlyEffect");
        // X and Y are tweened separately with different eases, which curves the path; both last
        // moveTime, so only the Y tween's completion runs the callback.
        effect.transform.DOMoveX(movePos.position.x, moveTime).SetEase(easing_X);
        effect.transform.DOMoveY(movePos.position.y, moveTime).SetEase(easing_Y).OnComplete(()=> {
            method(effect);
        });
    }

    private void ScaleEffect(GameObject effect, CallBack method = null)
    {
        effect.transform.DOScale(1, scaleTime);
    }

    private void MonetMovingEnd(GameObject obj)
    {
        inMoveObjectsCount--;
        obj.SetActive(false);
        // Reset so the pooled coin starts small the next time it is used.
        obj.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        AudioController.PlaySound("MonetSound");
        if (inMoveObjectsCount == 0)
        {
            movePos.DOScale(1f, 0.3f);
        }
    }
}
