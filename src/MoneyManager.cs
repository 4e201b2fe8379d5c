/*
 * Holds the player's coin balance and, after each change, writes it to PlayerPrefs under HaveMoney
 * and updates the on-screen counter. Coins come from in-app coin-pack purchases and from a
 * finished rewarded video; spending goes through CheckBuy and then TakeMoneyOut. The reward button
 * is disabled while a video is showing and re-enabled when the video completes or is closed.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyManager : MonoBehaviour
{
    public static MoneyManager Instance;

    [SerializeField]
    private MoneyPanel moneyPanel;

    [SerializeField]
    private Button rewardedVideoButton;

    private int haveMoney;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        MoneyInit();

        BillingManager.OnPurchaseSucceded += OnPurchaseSucceded;
        ManagerGoogle.OnRewardedComplete += RewardedVideoComplete;
        ManagerGoogle.OnRewardedClosed += RewardedVideoClosed;
    }

    private void OnDisable()
    {
        BillingManager.OnPurchaseSucceded -= OnPurchaseSucceded;
        ManagerGoogle.OnRewardedComplete -= RewardedVideoComplete;
        ManagerGoogle.OnRewardedClosed -= RewardedVideoClosed;
    }

    private void OnPurchaseSucceded(BillingManager.Products _product, bool consumable)
    {
        switch (_product)
        {
            case BillingManager.Products.Monets_500:
                AddMoney(500);
                break;
            case BillingManager.Products.Monets_1000:
                AddMoney(1000);
                break;
            case BillingManager.Products.Monets_2000:
                AddMoney(2000);
                break;
            case BillingManager.Products.Monets_5000:
                AddMoney(5000);
                break;
            // The all-skins product brings no coins, so it changes nothing here.
            case BillingManager.Products.All_Skins:
                break;
        }
    }

    private void RewardedVideoComplete()
    {
        rewardedVideoButton.interactable = true;

        AddMoney(50);
    }

    private void RewardedVideoClosed()
    {
        rewardedVideoButton.interactable = true;
    }

    void MoneyInit()
    {
        haveMoney = PlayerPrefs.GetInt("HaveMoney", 0);
        moneyPanel.SetMoney(haveMoney);
    }

    /// <summary>
    /// No balance check is done here: a price above the balance leaves it negative, so CheckBuy has
    /// to pass first.
    /// </summary>
    public void TakeMoneyOut(int money)
    {
        haveMoney -= money;

        moneyPanel.SetMoney(haveMoney);

        // The balance is saved on every change, so no separate save step is needed.
        PlayerPrefs.SetInt("HaveMoney", haveMoney);
    }

    public bool CheckBuy(int price)
    {
        // A price equal to the balance is allowed; for example, 300 coins buys a 300-coin item and
        // leaves 0.
        if(price <= haveMoney)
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

        moneyPanel.SetMoney(haveMoney);

        PlayerPrefs.SetInt("HaveMoney", haveMoney);
    }

    public void RewardedVideoShow()
    {
        // The button stays disabled until either reward callback fires.
        ManagerGoogle.Instance.ShowRewardedVideoAd(false);

        rewardedVideoButton.interactable = false;
    }
}
