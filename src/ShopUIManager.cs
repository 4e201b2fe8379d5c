using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Owns the shop's dialog panels and main buttons. While a panel is open or the main buttons are
/// off, the shop's touches (hero taps, skin swipes) are stopped through touchEnable.
/// </summary>
public class ShopUIManager : MonoBehaviour
{
    public static ShopUIManager Instance;

    public delegate void TouchCallBack(bool touch);
    /// <summary>
    /// Raised only when the state changes, so a listener is never told true twice in a row.
    /// </summary>
    public static event TouchCallBack touchEnable;

    /// <summary>
    /// Indexes the panels array, so the panels must follow this order.
    /// </summary>
    public enum Panels
    {
        ApplyBuyPanel = 0
    }

    public enum MenuShowTime
    {
        Fast,
        Normal,
        Slow
    }

    [SerializeField] GameObject[] panels;
    [SerializeField] Button[] mainButtons;
    [SerializeField] float scaleOnDisable = 0.1f;

    bool isTouchEnable;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // The doors of the shop open first; DoorsOnShop turns the buttons and touches on.
        MainButtonsInteractable(false);
    }

    float ShowTime(MenuShowTime showTime)
    {
        switch (showTime)
        {
            case MenuShowTime.Fast:
                return 0.2f;
            case MenuShowTime.Normal:
                return 0.4f;
            default:
                return 0.8f;
        }
    }

    /// <summary>
    /// The panel grows from scaleOnDisable to full size; the shop behind it stops taking input.
    /// </summary>
    public void MenuActive(Panels panel, MenuShowTime showTime)
    {
        GameObject menu = panels[(int)panel];
        MainButtonsInteractable(false);
        DOTween.Kill(menu.transform);
        menu.transform.localScale = Vector3.one * scaleOnDisable;
        menu.SetActive(true);
        menu.transform.DOScale(1f, ShowTime(showTime)).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// The panel shrinks and is turned off when the tween ends; the shop takes input again at once.
    /// </summary>
    public void MenuDisactive(Panels panel, MenuShowTime showTime)
    {
        GameObject menu = panels[(int)panel];
        DOTween.Kill(menu.transform);
        menu.transform.DOScale(scaleOnDisable, ShowTime(showTime)).SetEase(Ease.InBack).OnComplete(() =>
        {
            menu.SetActive(false);
        });
        MainButtonsInteractable(true);
    }

    public void MainButtonsInteractable(bool interactable)
    {
        for (int i = 0; i < mainButtons.Length; i++)
        {
            mainButtons[i].interactable = interactable;
        }

        if (isTouchEnable != interactable)
        {
            isTouchEnable = interactable;
            if (touchEnable != null)
            {
                touchEnable(interactable);
            }
        }
    }
}
