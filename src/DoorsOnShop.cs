/*
 * Opening sequence of the shop scene: the UI camera zooms to an orthographic size of 5 while,
 * after waitDoorsMoving seconds, both doors slide to their opening positions and are hidden. The
 * main shop buttons become interactable once the first door finishes.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class DoorsOnShop : MonoBehaviour
{
    public static DoorsOnShop Instance;

    [SerializeField]
    private float openingTime;

    [SerializeField]
    private float cameraMoveTime, waitDoorsMoving;

    [SerializeField]
    private GameObject[] doors;
    [SerializeField]
    private Camera UI_Camera;

    [SerializeField]
    private Vector3[] openingPos;

    [SerializeField]
    private Ease easing, cameraMoveEasing, cameraSizeEasing;

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // The zoom and the door delay run side by side; cameraMoveTime and waitDoorsMoving are
        // independent.
        UI_Camera.DOOrthoSize(5f, cameraMoveTime).SetEase(cameraSizeEasing);

        DOVirtual.DelayedCall(waitDoorsMoving, () =>
            {
                // DOTween's OnComplete replaces the callback set inside Opening, so door 0 is
                // deactivated again here together with the button unlock; door 1 keeps Opening's
                // own callback and nothing waits for it.
                Opening(doors[0], openingPos[0]).OnComplete(() =>
                    {
                        doors[0].gameObject.SetActive(false);
                        ShopUIManager.Instance.MainButtonsInteractable(true);
                    });

                Opening(doors[1], openingPos[1]);
            }, false);
    }

    private Tween Opening(GameObject door, Vector3 pos)
    {
        return door.transform.DOMove(pos, openingTime).SetEase(easing).OnComplete(() =>
        {
            door.gameObject.SetActive(false);
        });
    }
}
