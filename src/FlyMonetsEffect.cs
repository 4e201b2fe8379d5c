/*
 * Flies pooled coins, then pooled chests, from a spawn point to a target UI element as a reward
 * animation. StartEffect enlarges the target, launches the coins with staggered delays, and later
 * launches as many chests as were picked up on the runner. A shared counter tracks the objects
 * still in flight, and the target shrinks back once that counter reaches zero.
 */
using DG.Tweening;
using UnityEngine;
using OBTAVEL;

public class FlyMonetsEffect : MonoBehaviour
{
    public static FlyMonetsEffect Instance;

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
    private Pool chests;

    /// <summary>
    /// Raised on each spawn and lowered on each landing, so zero means nothing is flying.
    /// </summary>
    private int inMoveObjectsCount;

    public delegate void CallBack(GameObject obj);

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        monets = PoolManager.GetPoolByName("Monets");
        chests = PoolManager.GetPoolByName("Chests");
    }

    /// <summary>
    /// Запустить эффект 
    /// </summary>
    public void StartEffect()
    {
        LevelManager.isShowRewardedForLevelComplete = true;

        movePos.DOScale(1.5f, 0.3f);
        MonetsSpawn();

        // The chest wave waits one spawn interval past the last coin start and ignores time scale.
        // With 5 coins and a 0.2 s interval, coins start from 0 to 0.8 s and chests are checked at
        // 1.2 s.
        DOVirtual.DelayedCall((monetsCount + 1) * delayOnSpawns, ChestSpawnCheck, true);
    }

    /// <summary>
    /// Респавн монет
    /// </summary>
    private void MonetsSpawn()
    {
        for (int i = 0; i < monetsCount; i++)
        {
            ObjectSpawn(i, monets, MonetMovingEnd);
        }
    }

    private void ChestSpawnCheck()
    {
        int count = LevelManager.Instance.PickUpChestOnRunner;

        if (count > 0)
        {
            ChestsSpawn(count);
        }
    }

    private void ChestsSpawn(int chestCount)
    {
        for (int i = 0; i < chestCount; i++)
        {
            ObjectSpawn(i, chests, ChestMovingEnd);
        }
    }
    





    private void ObjectSpawn(int i, Pool pool, CallBack method = null)
    {
        // Counted at spawn rather than at launch, so objects still waiting for their delay keep
        // the target enlarged.
        inMoveObjectsCount++;

        GameObject monet = pool.GetPooledObject();
        monet.transform.position = spawnPos.position;
        monet.SetActive(true);

        // Object i starts moving after i intervals, so the wave leaves one by one. It is already
        // active at the spawn point while it waits.
        DOVirtual.DelayedCall(delayOnSpawns * i, () =>
        {
            Move(monet, method);
            ScaleEffect(monet);
        }, false);
    }

    #region ANIMATION PART
    /// <summary>
    /// Метод двигающий монету
    /// </summary>
    /// <param name="effect">Объект, который будет двигаться</param>
    /// <param name="method">Метод, который будет вызван после движения монеты</param>
    private void Move(GameObject effect, CallBack method = null)
    {
        AudioController.PlaySound("FlyEffect");

        // X and Y run as separate tweens with their own easings, which bends the flight path. Only
        // the Y tween reports completion, which works because both use moveTime.
        effect.transform.DOMoveX(movePos.position.x, moveTime).SetEase(easing_X);
        effect.transform.DOMoveY(movePos.position.y, moveTime).SetEase(easing_Y)
            .OnComplete(() =>
            {
                method(effect);
            });
    }

    /// <summary>
    /// Метом вызывающий эффект изменения Scale
    /// </summary>
    /// <param name="effect">Объект эффекта</param>
    private void ScaleEffect(GameObject effect, CallBack method = null)
    {
        effect.transform.DOScale(1, scaleTime);
    }

    private void MonetMovingEnd(GameObject obj)
    {
        inMoveObjectsCount--;

        obj.SetActive(false);
        // Reset to a small scale before going back to the pool, so the next flight's ScaleEffect
        // grows it from 0.1 to 1.
        obj.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);

        AudioController.PlaySound("MonetSound");

        if (inMoveObjectsCount == 0)
        {
            movePos.DOScale(1f, 0.3f);
        }
    }

    private void ChestMovingEnd(GameObject obj)
    {
        inMoveObjectsCount--;

        obj.SetActive(false);
        obj.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);

        AudioController.PlaySound("Xlop");

        if (inMoveObjectsCount == 0)
        {
            movePos.DOScale(1f, 0.3f);
        }

    }
    #endregion
    // keyboard
    void Update()
    {
        if (Application.isEditor && Input.GetKeyDown(KeyCode.S))
        {
            StartEffect();
        }
    }
}
