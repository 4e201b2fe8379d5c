using System.Linq;
using FenveFen;
using GameAnalyticsSDK;
using Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Rewarded videos and coin packs reach the shop's MoneyManager through ManagerGoogle and
// BillingManager; the level start reaches analytics through GameAnalyticsMessageCreator.
public class AdsStoreAnalyticsTests
{
    // The money part of the shop, as its scene holds it: the panel, MoneyManager, the rewarded
    // video button wired to it, and ManagerGoogle kept from the first scene.
    static Button BuildShopMoney()
    {
        Engine.BeginBuild();
        Kit.Add<ManagerGoogle>(Kit.Obj("ManagerGoogle"));
        Canvas canvas = Kit.Canvas("Canvas");
        MoneyPanel panel = Kit.Add<MoneyPanel>(Kit.UI("MoneyPanel", canvas.transform), new
        {
            moneyText = Kit.Text("MoneyText", canvas.transform),
            alarmOutline = Kit.Image("AlarmOutline", canvas.transform, false),
            changeMoneyValueTime = 0.5f,
        });
        MoneyManager money = Kit.Add<MoneyManager>(Kit.Obj("MoneyManager"), new { moneyPanel = panel });
        Button video = Kit.Button("RewardedVideoButton", canvas.transform, money.RewardedVideoShow);
        Kit.Set(money, new { rewardedVideoButton = video });
        Engine.EndBuild();
        Engine.Frame();
        return video;
    }

    [Fact]
    public void WatchedVideoPaysFiftyAndReenablesTheButton()
    {
        Engine.Reset();
        Button video = BuildShopMoney();

        Driver.Tap("RewardedVideoButton");
        Assert.False(video.interactable);
        Driver.Wait(AdNetwork.RewardedVideo.Length + 1);

        Assert.True(video.interactable);
        Assert.Equal(50, PlayerPrefs.GetInt("HaveMoney"));
        Assert.Equal("50", Driver.Find("MoneyText").GetComponent<Text>().text);
    }

    [Fact]
    public void VideoClosedEarlyPaysNothingAndReenablesTheButton()
    {
        Engine.Reset();
        Button video = BuildShopMoney();

        Driver.Tap("RewardedVideoButton");
        Driver.Wait(3);
        AdNetwork.RewardedVideo.CloseEarly();
        Driver.Wait(AdNetwork.RewardedVideo.Length);

        Assert.True(video.interactable);
        Assert.Equal(0, PlayerPrefs.GetInt("HaveMoney"));
    }

    [Fact]
    public void CoinPackCreditedOnlyWhenTheStorePays()
    {
        Engine.Reset();
        BuildShopMoney();

        BillingManager.BuyProduct(BillingManager.Products.Monets_5000);
        Assert.Equal(0, PlayerPrefs.GetInt("HaveMoney"));

        AppStore.Store.PayNextPurchase = true;
        BillingManager.BuyProduct(BillingManager.Products.Monets_1000);
        Driver.Wait(1);
        Assert.Equal(1000, PlayerPrefs.GetInt("HaveMoney"));
        Assert.Equal("1000", Driver.Find("MoneyText").GetComponent<Text>().text);
    }

    [Fact]
    public void LevelStartEventCarriesLevelAndEffort()
    {
        Engine.Reset();
        PlayerPrefs.SetInt("LastSelectedGrade", 1);
        Engine.BeginBuild();
        Kit.Add<LevelManager>(Kit.Obj("LevelManager"), new { selectedLevel = LevelManager.Levels.Level_7 });
        Engine.EndBuild();

        GameAnalyticsMessageCreator.StartLevel(GameEventsManager.LevelType.Runner, 2);

        GAProgressionEvent start = GameAnalytics.RecordedEvents.Single();
        Assert.Equal(GAProgressionStatus.Start, start.Status);
        Assert.Equal("Level_7:Runner:Effort", start.Progression);
        Assert.Equal(2, start.Score);
        Assert.Equal("ProgressReport:E_02.L_07_R_start", GameAnalytics.RecordedDesignEvents.Single());
    }
}
