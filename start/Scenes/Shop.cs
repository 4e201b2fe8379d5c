// The Shop scene as its scene file holds it: the doors that open on entry, the hero on the stage
// and the five hero icons, the body and gun skin carousels (swipe zones, arrows, buy and equip
// buttons), the confirm panel, the money panel with its alarm, the rewarded video and coin pack
// buttons, the chest button and the chest that opens over the shop, and the way back to the bridge.
using System;
using System.Linq;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using static Start.Kit;

namespace Start
{
    public static partial class Scenes
    {
        static readonly string[] BodySkinNames = Enum.GetNames(typeof(SkinsManager.BodySkins));
        static readonly string[] GunSkinNames = Enum.GetNames(typeof(SkinsManager.GunSkins));
        static readonly int[] BodySkinPrices = { 0, 200, 300, 400, 500, 600 };
        static readonly int[] GunSkinPrices = { 0, 100, 150, 200, 250, 300 };
        static readonly string[] HeroAnimationsOnShop = { "Idle", "Jump", "Fire" };

        static void Shop()
        {
            Common();
            Canvas canvas = Canvas("Canvas");
            Transform ui = canvas.transform;

            var smog = Obj("ShopSmog");
            var shop = Add<ShopManager>(Obj("ShopManager"), new
            {
                alarmTime = 2f, skinMoveTime = 0.3f, skinMoveEasing = Ease.OutQuad,
                buttonsInSkinMoveTime = 0.2f, buttonsInSkinMoveEasing = Ease.Linear, smogAudSrs = Source(smog)
            });

            // Money: the balance, the alarm of too few coins, the rewarded video and the coin packs.
            Image alarm = Image("NotEnoughCoins", ui, active: false);
            Text("NotEnoughCoinsLabel", alarm.transform, "Not enough coins");
            var panel = Add<MoneyPanel>(UI("MoneyPanel", ui), new { moneyText = Text("Money", ui), alarmOutline = alarm, changeMoneyValueTime = 0.5f });
            var money = Add<MoneyManager>(Obj("MoneyManager"), new { moneyPanel = panel });
            Button video = Button("Video", ui, money.RewardedVideoShow, "+50");
            Set(money, new { rewardedVideoButton = video });
            Button[] packs = new[] { BillingManager.Products.Monets_500, BillingManager.Products.Monets_1000, BillingManager.Products.Monets_2000, BillingManager.Products.Monets_5000 }
                .Select(p => Button("Coins" + p.ToString().Split('_')[1], ui, () => BillingManager.BuyProduct(p), p.ToString().Split('_')[1])).ToArray();
            var back = Add<RestartManager>(Obj("BackToBridge"), new { target = global::Scenes.LevelSelectScene });
            Button backButton = Button("Back", ui, back.Restart);

            // The confirm panel of a purchase.
            GameObject applyBuy = UI("ApplyBuyPanel", ui, active: false);
            Text("ApplyBuyQuestion", applyBuy.transform, "Buy?");
            Button confirm = Button("Confirm", applyBuy.transform, shop.Buy, "Yes");
            Button cancel = Button("Cancel", applyBuy.transform, shop.CancelBuy, "No");
            foreach (Button b in packs.Concat(new[] { backButton, video, confirm, cancel })) Add<ButtonClickSound>(b.gameObject);
            Add<ShopUIManager>(Obj("ShopUIManager"), new { panels = new[] { applyBuy }, mainButtons = packs.Append(backButton).ToArray(), scaleOnDisable = 0.1f });

            // The hero on the stage: tapped, it plays its next animation.
            GameObject hero = Obj("Hero", null, 0, -1);
            Add<BoxCollider2D>(hero, new { isTrigger = true, size = new Vector2(2, 3) });
            GameObject gun = Obj("Gun", hero.transform, 0.5f, 0.5f);
            Add<HeroOnShop>(hero, new
            {
                mainSkeletonAnimation = Skeleton(hero, ShopHeroSkeleton(HeroTypes[0]), "Idle"),
                mainSkeletons = HeroTypes.Select(ShopHeroSkeleton).ToArray(),
                gun = Gun(gun),
                gunRotationChanger = Add<GunRotationChanger>(hero, new { gun = gun.transform, rotation = new float[5], positions = Many(5, _ => new Vector3(0.5f, 0.5f, 0)) }),
                animations = HeroAnimationsOnShop
            });

            // The hero icons: each shows its hero's equipped body and gun skins.
            HeroIconInShop[] icons = HeroTypes.Select((type, i) =>
            {
                Button b = Button(type.Replace("Rescuer", ""), ui);
                GameObject outline = Image("Outline", b.transform, active: false).gameObject;
                var icon = Add<HeroIconInShop>(b.gameObject, new
                {
                    playerType = (PlayerControl.PlayerType)i, sizeOnSelectState = new Vector2(120, 120), outline,
                    bodySkinImage = Image("BodyIcon", b.transform), bodySkins = BodySkinNames.Select(s => Sprite(type + s)).ToArray(),
                    gunSkinImage = Image("GunIcon", b.transform), gunSkins = GunSkinNames.Select(s => Sprite(type + s + "Gun")).ToArray(),
                    changeSizeTime = 0.5f
                });
                b.onClick.AddListener(icon.SelectHero);
                return icon;
            }).ToArray();

            Set(shop, new
            {
                moneyManager = money, heroIcons = icons,
                bodySkinsPanel = SkinsCarousel<BodySkinsPanel, BodySkinInShop>("Body", ui, -5, BodySkinNames, BodySkinPrices),
                gunSkinsPanel = SkinsCarousel<GunSkinsPanel, GunSkinInShop>("Gun", ui, 5, GunSkinNames, GunSkinPrices)
            });

            // The chest: its button on the shop, the count, and the chest that opens over the shop
            // with the won skin (a body skin shown on its hero, or a gun skin).
            GameObject chestButton = Obj("Chest", null, 6, -3.5f);
            Add<BoxCollider2D>(chestButton, new { isTrigger = true, size = new Vector2(2, 2) });
            Add<ChestButtonOnShop>(chestButton, new { chestAnimation = Skeleton(chestButton, SkeletonDataAsset.Placeholder("ChestButton", ("Idle", 1f), ("Idle2", 1f))) });
            GameObject fade = Obj("ChestFade", active: false);
            GameObject opened = Obj("OpenedChest", null, 0, -1, active: false);
            Add<ChestOnShop>(Obj("ChestOnShop"), new
            {
                chestValueText = Text("ChestCount", ui),
                mainChest = Skeleton(opened, SkeletonDataAsset.Placeholder("Chest", ("Idle", 1f), ("ChestOpening", 1.5f, new[] { ("ShowSkin", 0.8f) }), ("ChestOpened", 1f))),
                chestShowTime = 0.5f, skinsShowTime = 0.5f,
                chestShowEase = Ease.OutBack, chestHideEase = Ease.InBack, skinsShowEase = Ease.OutBack, skinsHideEase = Ease.InBack,
                bodySkins = HeroTypes.Select(type => (SkinsInChest)SkinInChest<BodySkinInChest>("WonBody" + type, type, BodySkinNames)).ToArray(),
                gunSkins = SkinInChest<GunSkinInChest>("WonGun", "", GunSkinNames.Select(s => s + "Gun").ToArray()),
                fadeSprite = Renderer(fade, "Fade", 20, 12)
            });

            // The doors close the shop until the camera has zoomed in and they have slid apart.
            Camera uiCamera = Obj("UI Camera").AddComponent<Camera>();
            uiCamera.orthographicSize = 6;
            GameObject[] doors = { Obj("LeftDoor", null, -4.5f, 0), Obj("RightDoor", null, 4.5f, 0) };
            foreach (GameObject d in doors) Renderer(d, "Door", 9, 10);
            Add<DoorsOnShop>(Obj("DoorsOnShop"), new
            {
                openingTime = 1f, cameraMoveTime = 1f, waitDoorsMoving = 0.5f, doors, UI_Camera = uiCamera,
                openingPos = new[] { new Vector3(-14, 0, 0), new Vector3(14, 0, 0) },
                easing = Ease.InOutQuad, cameraMoveEasing = Ease.OutQuad, cameraSizeEasing = Ease.OutQuad
            });

            Driver.Tappable.UnionWith(new[] { "Hero", "Chest", "BodySkins", "GunSkins" });
        }

        /// <summary>A hero's skeleton on the shop stage: its body skins and the animations a tap cycles through.</summary>
        static SkeletonDataAsset ShopHeroSkeleton(string heroType) => SkeletonDataAsset.Placeholder(heroType, BodySkinNames,
            HeroAnimationsOnShop.Select(a => (PlaceholderAnimation)(a, 1f)).ToArray());

        /// <summary>A carousel of skins: its swipe zone (a world object under the panel), the arrows, and one
        /// entry per skin with its picture per hero, its buy button showing the price and its equip button.</summary>
        static TPanel SkinsCarousel<TPanel, TEntry>(string kind, Transform ui, float x, string[] skins, int[] prices)
            where TPanel : SkinsPanel where TEntry : SkinInShop
        {
            GameObject zone = Obj(kind + "Skins", null, x, 0);
            Add<BoxCollider2D>(zone, new { isTrigger = true, size = new Vector2(4, 4) });
            var swipe = Add<ShopSwipeControl>(zone, new { needSwipeLegth = 1f });
            GameObject root = UI(kind + "SkinsPanel", ui, x * 100, 0);
            Button next = Button(kind + "Next", root.transform, label: ">");
            Button backArrow = Button(kind + "Back", root.transform, label: "<");
            // The body panel takes a left swipe for the next skin, the gun panel a right one.
            bool body = typeof(TPanel) == typeof(BodySkinsPanel);
            Add<ShopArrowsControl>(next.gameObject, new { type = body ? ShopTouchControl.SwipeType.left : ShopTouchControl.SwipeType.right });
            Add<ShopArrowsControl>(backArrow.gameObject, new { type = body ? ShopTouchControl.SwipeType.right : ShopTouchControl.SwipeType.left });
            TEntry[] entries = skins.Select((skin, s) =>
            {
                GameObject g = UI(kind + "_" + skin, root.transform);
                Button buy = Button("Buy" + kind, g.transform);
                Text price = Text("Price", buy.transform);
                Button equip = Button("Equip" + kind, g.transform, label: "Equip");
                TEntry entry = Add<TEntry>(g, new
                {
                    skin = Enum.Parse(body ? typeof(SkinsManager.BodySkins) : typeof(SkinsManager.GunSkins), skin),
                    price = prices[s], skinImage = Image("Picture", g.transform),
                    skinsSprite = HeroTypes.Select(t => Sprite(t + skin + kind)).ToArray(),
                    priceText = price, buyButton = buy.gameObject, changeButton = equip.gameObject,
                    buttonsControl = Add<ShopButtonsControl>(g, new
                    {
                        imageOnPanel = new[] { buy.GetComponent<Image>(), equip.GetComponent<Image>() },
                        textOnPanel = new[] { price, equip.GetComponentInChildren<Text>() }
                    }),
                    moveDistance = 400f
                });
                buy.onClick.AddListener(entry.BuySkin);
                equip.onClick.AddListener(entry.ChangeSkin);
                return entry;
            }).ToArray();
            TPanel panel = Add<TPanel>(root, new { skins = entries.Cast<SkinInShop>().ToArray(), arrows = new[] { next, backArrow }, swipeChecker = swipe });
            next.onClick.AddListener(panel.NextSkin);
            backArrow.onClick.AddListener(panel.BackSkin);
            return panel;
        }

        /// <summary>A won skin shown over the opened chest: the pictures of the skins after DefaultSkin.</summary>
        static T SkinInChest<T>(string name, string heroType, string[] skins) where T : SkinsInChest
        {
            GameObject g = Obj(name, null, 0, 1, active: false);
            return Add<T>(g, new { skinRenderer = Renderer(g, name), skins = skins.Skip(1).Select(s => Sprite(heroType + s)).ToArray(), showScale = 1f });
        }
    }
}
