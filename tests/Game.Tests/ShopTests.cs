/*
 * Every shop test starts from OpenShop, which resets, points PlayerPrefs at one shared temp file,
 * empties it, boots, sets the balance and waits for the doors. Restart boots a new world over that
 * same file to check what was saved. xUnit calls Dispose after each test. Results are read from
 * PlayerPrefs, from SkinsManager's per-hero skin records and from the text on screen.
 */
using System.IO;
using System.Linq;
using Game.Tests;
using Spine.Unity;
using Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The shop as the start joins it: the doors open, heroes and skins are browsed, skins are bought
// with coins or won from a chest, and coins come from a rewarded video or the store.
public class ShopTests : System.IDisposable
{
    /// <summary>
    /// One fixed path for all tests; this holds only because TestSetup turns off parallel test
    /// runs.
    /// </summary>
    static readonly string Prefs = Path.Combine(Path.GetTempPath(), "ShopTests.prefs");
    // The next test finds PlayerPrefs in memory again, as Engine.Reset leaves them then.
    public void Dispose() { PlayerPrefs.FilePath = null; File.Delete(Prefs); }
    /// <summary>
    /// HeroSkins is indexed by the hero enum's integer value.
    /// </summary>
    static HeroSkin Skins(PlayerControl.PlayerType hero) => SkinsManager.Instance.HeroSkins[(int)hero];

    /// <summary>A fresh install kept in a file (so it outlives a restart), with this many coins, in the shop
    /// once its doors have opened.</summary>
    static void OpenShop(int money)
    {
        Engine.Reset();
        PlayerPrefs.FilePath = Prefs;
        // Clears anything an earlier test or run left in the file.
        PlayerPrefs.DeleteAll();
        Program.Boot();
        // Written after the boot, so this balance is the one the shop reads.
        PlayerPrefs.SetInt("HaveMoney", money);
        Player.Open(global::Scenes.Shop);
        // While the doors are opening, Back is shown disabled; the wait covers the opening.
        Assert.Contains("Back (off)", Player.Do("look"));
        Player.Do("wait 3");
    }

    /// <summary>The game is quit and started again: the same saved data, a new world.</summary>
    static void Restart()
    {
        Engine.Reset();
        // FilePath is left unchanged, so the boot reads the saved file.
        Program.Boot();
    }

    [Fact]
    public void HeroPickedSkinsBrowsedByArrowsTooFewCoinsToldThenBoughtKeptAndWornElsewhere()
    {
        OpenShop(250);
        Assert.Null(GameObject.Find("LeftDoor"));
        // Two Next steps reach a skin that 250 coins can't buy; Buy then shows a notice and no
        // confirmation panel.
        Player.Do("tap Pink");
        Assert.Equal(PlayerControl.PlayerType.PinkRescuer, HeroOnShop.Instance.SelectedHero);
        Player.Do("tap BodyNext");
        Player.Do("wait 0.5");
        Player.Do("tap BodyNext");
        Player.Do("wait 0.5");
        Player.Do("tap BuyBody");
        Assert.Contains("Not enough coins", Player.Do("look"));
        Assert.Null(GameObject.Find("ApplyBuyPanel"));

        // One step back is skin 1, which costs 200: 250 leaves 50.
        Player.Do("tap BodyBack");
        Player.Do("wait 0.5");
        Player.Do("tap BuyBody");
        Player.Do("tap Confirm");
        Player.Do("wait 1");
        Assert.Equal(50, PlayerPrefs.GetInt("HaveMoney"));
        Assert.Equal("BatDogSkin", Skins(PlayerControl.PlayerType.PinkRescuer).bodySkin);
        Assert.Equal("BatDogSkin", GameObject.Find("Hero").GetComponent<SkeletonAnimation>().skeleton.Skin.Name);
        Assert.Null(GameObject.Find("BuyBody"));

        Restart();
        Assert.Equal("BatDogSkin", Skins(PlayerControl.PlayerType.PinkRescuer).bodySkin);
        // The bought index 1 is recorded as owned and survives the restart.
        Assert.Contains(1, Skins(PlayerControl.PlayerType.PinkRescuer).openBodySkins);
        Player.Open(global::Scenes.MainScene);
        GameObject pink = PoolManager.GetPoolByName("PinkRescuer").GetPooledObject();
        pink.SetActive(true);
        // One frame after activation, the pooled hero wears the saved skin.
        Engine.Frame();
        Assert.Equal("BatDogSkin", pink.GetComponentInChildren<SkeletonAnimation>().skeleton.Skin.Name);
    }

    [Fact]
    public void AnExactBalanceBuysAnOwnedSkinIsNotSoldAgainButEquipped()
    {
        OpenShop(100);
        Player.Do("swipe right GunSkins");
        Player.Do("wait 0.5");
        Player.Do("tap BuyGun");
        // A balance of exactly 100 buys the red gun skin and leaves 0.
        Player.Do("tap Confirm");
        Assert.Equal(0, PlayerPrefs.GetInt("HaveMoney"));
        Assert.Equal("RedSkin", Skins(PlayerControl.PlayerType.BlueRescuer).gunSkin);

        Player.Do("wait 0.5");
        Player.Do("swipe left GunSkins");
        Player.Do("wait 0.5");
        // The default skin is owned, so Equip is offered and sets gunSkin back.
        Player.Do("tap EquipGun");
        Assert.Equal("DefaultSkin", Skins(PlayerControl.PlayerType.BlueRescuer).gunSkin);
        Player.Do("swipe right GunSkins");
        Player.Do("wait 0.5");
        // The bought skin has no Buy button any more, so the tap reports that nothing by that name
        // exists.
        Assert.StartsWith("nothing called", Player.Do("tap BuyGun"));
        Player.Do("tap EquipGun");
        Assert.Equal("RedSkin", Skins(PlayerControl.PlayerType.BlueRescuer).gunSkin);
        Assert.Equal(0, PlayerPrefs.GetInt("HaveMoney"));
    }

    [Fact]
    public void ChestWonInARunnerOpensInTheShopAndItsSkinIsKeptUnderTheKeyItIsReadUnder()
    {
        OpenShop(0);
        // Adds one chest; opening it brings ChestOfSkins back to 0.
        SkinsManager.Instance.AddChest();
        Player.Do("tap Chest");
        Player.Do("wait 6");
        // Every open skin of every hero becomes a "body" or "gun" entry with hero index and skin,
        // so exactly one entry means one skin was won.
        var won = SkinsManager.Instance.HeroSkins.SelectMany((h, i) =>
            h.openBodySkins.Select(s => "body " + i + " " + s).Concat(h.openGunSkins.Select(s => "gun " + i + " " + s))).Distinct().ToList();
        Assert.Single(won);
        Assert.Equal(0, SkinsManager.Instance.ChestOfSkins);
        Assert.Equal("Idle2", GameObject.Find("Chest").GetComponent<SkeletonAnimation>().state.GetCurrent(0).Animation.Name);

        Restart();
        // Same list in the same order after a restart, without Distinct, so the won skin was saved
        // once and read back.
        Assert.Equal(won, SkinsManager.Instance.HeroSkins.SelectMany((h, i) =>
            h.openBodySkins.Select(s => "body " + i + " " + s).Concat(h.openGunSkins.Select(s => "gun " + i + " " + s))).ToList());
    }

    static string MoneyShown => GameObject.Find("Money").GetComponent<Text>().text;

    [Fact]
    public void RewardedVideoWatchedInTheShopPaysFifty()
    {
        OpenShop(250);
        Player.Do("tap Video");
        // The button stays disabled while the video plays.
        Assert.False(GameObject.Find("Video").GetComponent<Button>().interactable);
        // One second past the video's length; the reward of 50 takes 250 to 300.
        Player.Do("wait " + (AdNetwork.RewardedVideo.Length + 1));
        Assert.Equal(300, PlayerPrefs.GetInt("HaveMoney"));
        Assert.Equal("300", MoneyShown);
        Assert.True(GameObject.Find("Video").GetComponent<Button>().interactable);
    }

    [Fact]
    public void RewardedVideoClosedEarlyPaysNothingAndReenablesTheButton()
    {
        OpenShop(250);
        Player.Do("tap Video");
        Player.Do("wait 3");
        AdNetwork.RewardedVideo.CloseEarly();
        // Waiting out the full length shows that no late reward arrives after an early close.
        Player.Do("wait " + AdNetwork.RewardedVideo.Length);
        Assert.True(GameObject.Find("Video").GetComponent<Button>().interactable);
        Assert.Equal(250, PlayerPrefs.GetInt("HaveMoney"));
    }

    [Fact]
    public void CoinPackCreditsItsCoinsOnlyWhenTheStoreReportsItPaid()
    {
        OpenShop(250);
        Player.Do("tap Coins500");
        // The first tap is not paid by the store, so nothing is credited.
        Assert.Equal(250, PlayerPrefs.GetInt("HaveMoney"));
        AppStore.Store.PayNextPurchase = true;
        Player.Do("tap Coins500");
        Player.Do("wait 1");
        // The paid pack adds 500: 250 becomes 750.
        Assert.Equal(750, PlayerPrefs.GetInt("HaveMoney"));
        Assert.Equal("750", MoneyShown);
    }
}
