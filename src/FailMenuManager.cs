/*
 * Runs the fail menu's two ways to continue: paying 50 coins from the balance saved under
 * "HaveMoney", or watching a rewarded ad that grants 50. On enable it subscribes to the ad events,
 * loads the balance and lays out the buttons according to whether 50 is affordable. Paying
 * animates the counter down and raises OnContinueGame when the animation ends. A completed ad adds
 * coins, plays the flying-coin effect and slides the buttons into the pay layout. Buttons are made
 * non-interactable while counters, moves or ads run, and re-enabled when they finish.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FailMenuManager : MonoBehaviour
{
    public static FailMenuManager Instance;
    public delegate void CallBack();
    public static event CallBack OnContinueGame;

    [SerializeField]
    private Button continueButton;
    [SerializeField]
    private Button rewardedVideoButton;
    [SerializeField]
    private MoneyPanel moneyPanel;
    [SerializeField]
    private FlyMonetsEffectUI flyMonetsEffectUI;
    [Space(6)]
    [SerializeField]
    private Color focusButtonColor;
    [SerializeField]
    private Color unfocusButtonColor;
    [SerializeField]
    private float focusButtonTime;
    [Space(6)]
    [SerializeField]
    private RectTransform[] continueButtonPositions;
    [SerializeField]
    private RectTransform[] rewardedVideoButtonPositions;
    [SerializeField]
    private float buttonsMoveTime;
    [SerializeField]
    private Ease buttonsMoveEase;

    private int haveMoney;

    private void Awake()
    {
        Instance = this;
    }

    private void OnEnable()
    {
        // Pairs with Unsubscribe in OnDisable, so the static ad events reach this menu only while
        // it is enabled.
        Subscribe();
        Initialize();
    }

    private void OnDisable()
    {
        Unsubscribe();    
    }

    private void Initialize()
    {
        MoneyInit();
        ContinueGameCheck();
    }

    private void Subscribe()
    {
        ManagerGoogle.OnRewardedComplete += RewardedVideoComplete;
        ManagerGoogle.OnRewardedClosed += RewardedVideoClosed;
    }

    private void Unsubscribe()
    {
        ManagerGoogle.OnRewardedComplete -= RewardedVideoComplete;
        ManagerGoogle.OnRewardedClosed -= RewardedVideoClosed;
    }

    private void MoneyInit()
    {
        // haveMoney is the in-memory copy of the saved balance (default 0); TakeMoneyOut and
        // AddMoney write it back.
        haveMoney = PlayerPrefs.GetInt("HaveMoney", 0);
        moneyPanel.SetMoney(haveMoney).SetUpdate(true);
    }

    public void ContinueGameCheck()
    {
        // Index 0 of each position array is the layout when 50 is affordable, index 1 the layout
        // when it is not.
        if (CheckBuy(50))
        {
            SetButtonPosition(continueButton, continueButtonPositions[0].position);
            SetButtonPosition(rewardedVideoButton, rewardedVideoButtonPositions[0].position);
            FocusButton(continueButton);
            UnfocusButton(rewardedVideoButton);
        }
        else
        {
            SetButtonPosition(continueButton, continueButtonPositions[1].position);
            // The button is placed at the tween's target first, so the DOLocalMove below moves
            // nothing and only delays enabling the ad button by buttonsMoveTime.
            rewardedVideoButton.transform.localPosition = rewardedVideoButtonPositions[1].localPosition;
            UnfocusButton(continueButton);
            rewardedVideoButton.transform.DOLocalMove(rewardedVideoButtonPositions[1].localPosition, buttonsMoveTime)
                .SetEase(buttonsMoveEase)
                .OnComplete(()=> {
                    FocusButton(rewardedVideoButton);
                });
        }
    }

    public void ContinueGameStart()
    {
        // The price must stay equal to the 50 checked in ContinueGameCheck and CheckBuy, since
        // affordability is enforced there through the button's interactable state.
        TakeMoneyOut(50);
        UnfocusButton(continueButton);
    }

    private void ContinueGame()
    {
        UnfocusButton(rewardedVideoButton);

        // With no listener attached, paying only disables the ad button.
        if (OnContinueGame != null)
        {
            OnContinueGame();
        }
    }

    private void RewardedVideoComplete()
    {
        // The grant equals the continue price, so after one completed ad any non-negative balance
        // becomes enough to pay.
        AddMoney(50);
        flyMonetsEffectUI.StartEffect();
    }

    private void RewardedVideoClosed() 
    {
        // Only the ad button is re-enabled here, so the player can try the ad again.
        FocusButton(rewardedVideoButton);
    }

    public void TakeMoneyOut(int money)
    {
        haveMoney -= money;
        // The game resumes only after the half-second counter animation ends. The counters run on
        // unscaled time, as the final battle freezes time under its fail menu.
        moneyPanel.SetMoney(haveMoney, 0.5f).SetUpdate(true).OnComplete(() =>
        {
            ContinueGame();
        });
        // The pay button slides to its unaffordable position while the counter runs down.
        SetButtonPosition(continueButton, continueButtonPositions[1].position, buttonsMoveTime, buttonsMoveEase);

        // Saved right away, before the counter animation and OnContinueGame.
        PlayerPrefs.SetInt("HaveMoney", haveMoney);
    }

    public bool CheckBuy(int price)
    {
        // With a balance of 50, a price of 50 returns true; with 49 it returns false.
        if (price <= haveMoney)
        {
            return true;
        }

        return false;
    }

    public void Alarm(float time)
    {
        moneyPanel.AlarmPanelActive(time);
    }

    public void AddMoney(int money)
    {
        haveMoney += money;
        moneyPanel.SetMoney(haveMoney).SetUpdate(true).OnComplete(()=> {
            EndAdditiveMoney();
        });

        PlayerPrefs.SetInt("HaveMoney", haveMoney);
    }

    private void EndAdditiveMoney()
    {
        // The pay button is enabled immediately and again when its move ends; the ad button stays
        // disabled after both move to the affordable layout.
        FocusButton(continueButton);
        UnfocusButton(rewardedVideoButton);
        SetButtonPosition(continueButton, continueButtonPositions[0].position, buttonsMoveTime, buttonsMoveEase)
            .OnComplete(()=> {
                FocusButton(continueButton);
            });
        SetButtonPosition(rewardedVideoButton, rewardedVideoButtonPositions[0].position, buttonsMoveTime, buttonsMoveEase);
    }

    public void RewardedVideoShow()
    {
        // Both buttons stay disabled while the ad runs; RewardedVideoClosed or EndAdditiveMoney
        // re-enable them.
        ManagerGoogle.Instance.ShowRewardedVideoAd(false);
        UnfocusButton(continueButton);
        UnfocusButton(rewardedVideoButton);
    }

    private void FocusButton(Button button)
    {
        button.interactable = true;
    }

    private void UnfocusButton(Button button)
    {
        button.interactable = false;
    }

    /// <summary>
    /// Returns the move tween so callers can chain OnComplete; the two-argument overload below
    /// snaps the button instead.
    /// </summary>
    private Tween SetButtonPosition(Button button, Vector3 pos, float time, Ease ease)
    {
        return button.transform.DOMove(pos, time)
                .SetEase(ease);
    }

    private void SetButtonPosition(Button button, Vector3 pos)
    {
        button.transform.position = pos;
    }
}
