// The FinalBattle scene as its scene file holds it: four shooting heroes on four lanes and the
// engineer, the monsters' portals and pools, the boss, the energy meter and the hyper ray, the
// timer and lives, and the menus (pause, fail with continue, end game, win with stars). The stage
// (heroes, monsters' side, boss, energy, UI manager) is shared with FinalBattleTutorial.
using System;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using static Start.Kit;

namespace Start
{
    public static partial class Scenes
    {
        /// <summary>
        /// Layer 8 is also GroundLayer in the runner scene. The bullets' targetLayers mask is built
        /// from this constant, so it must change with the layer.
        /// </summary>
        const int MonsterLayer = 8;
        /// <summary>
        /// One entry per lane, from the bottom lane up. The index is the lane, and the lane equals
        /// the shooting hero's player type.
        /// </summary>
        static readonly float[] LaneY = { -3f, -1f, 1f, 3f };
        /// <summary>The four shooting heroes (lane = player type) and the engineer, by the names the player taps.</summary>
        static readonly string[] BattleHeroNames = { "BlueHero", "OrangeHero", "PinkHero", "YellowHero", "GreenHero" };
        /// <summary>
        /// The names are both pool names and skeleton names. Their prefixes decide each monster's
        /// kind.
        /// </summary>
        static readonly string[] MonsterPools = { "WeakMonster", "WeakMonsterDrago", "MiddleMonster", "MiddleMonsterElectro", "StrongMonster", "StrongMonsterRoboSpider", "StrongMonsterAlien" };

        /// <summary>What the battle scenes share, for the scene scripts that reference it.</summary>
        class Stage
        {
            public Camera camera;
            public Transform ui;
            public PoolManager pools;
            public GameObject[] heroes;
            public Transform[] lanes;
            public Lives lives;
            public UIManagerFinalBattle uiManager;
            public Button pause, skip, skipTutorial, gyperRay;
            public GameObject pauseMenu, failMenu, endGameMenu, winMenu;
        }

        static void FinalBattle()
        {
            Stage s = BattleStage(tutorial: false);
            Transform ui = s.ui;

            // The monsters: one pool per kind, a prefab each.
            foreach (string name in MonsterPools)
            {
                // Only the name prefix decides the kind. Any name that starts with neither "Weak"
                // nor "Middle" becomes strong.
                Monster.TypeMonster type = name.StartsWith("Weak") ? Monster.TypeMonster.weak : name.StartsWith("Middle") ? Monster.TypeMonster.middle : Monster.TypeMonster.strong;
                GameObject m = Prefab(name);
                m.layer = MonsterLayer;
                GameObject sparks = Obj("Sparks", m.transform, active: false);
                // The health is the kind's underlying enum value plus one, so a kind with value 0
                // gets 1 point and each higher value gets one more.
                Add<Monster>(m, new
                {
                    monsterType = type, mainAnimation = Skeleton(m, MonsterSkeleton(name)), energyPowerUp = 10f, energyDiferentionalOfType = 1.5f,
                    repulsionPowerMax = 1f, repulsionPowerMin = 0.5f, repulsionTime = 0.3f, defaultHealthPoint = (int)type + 1, leftDestroyPos = -5.5f,
                    colliderComponent = Add<BoxCollider2D>(m, new { size = new Vector2(1f, 1.5f) }), sparks = Add<ParticleSystem>(sparks)
                });
                s.pools.pools.Add(new Pool(name, m, 4));
            }
            // monsterPowerRate (60 + 30 + 10) and lineSpawnChances (40 + 30 + 20 + 10) each sum to
            // 100. The four lane chances follow LaneY's order.
            Add<MonstersManager>(Obj("MonstersManager"), new
            {
                startSpawnInterval = 3f, intervalReduction = 0.02f, linePosY = LaneY, xPos = 7f, monstersOnWaveAmount = 3f,
                intervalNewMonsterOnWave = 0.7f, monsterPowerRate = new[] { 60f, 30f, 10f }, lineSpawnChances = new[] { 40f, 30f, 20f, 10f },
                startMoveSpeed = 1.5f, speedReduction = 0.005f
            });
            // Each call writes s.heroes[i], so this loop must run after BattleStage has allocated
            // the array.
            for (int i = 0; i < 4; i++)
            {
                BattleHero(s, i, tutorial: false);
            }
            Add<global::FinalBattle.HintPhraseController>(Obj("HintPhraseController"), new { needHitsCount = 5, maxHintsCount = 3 });

            // The hyper ray flies from the engineer to the boss once launched.
            GameObject lazer = Obj("GyperLazer", null, -7.5f, 3.5f, active: false);
            lazer.transform.localScale = new Vector3(0.3f, 0.3f, 1);
            Renderer(lazer, "GyperLazer");
            Add<GyperLazer>(lazer, new
            {
                time = 1f, scaleTime = 1f, additional_Y = 2f, easing_Y = Ease.OutSine, easing_X = Ease.Linear, scaleEasing = Ease.Linear,
                hitParticle = Add<ParticleSystem>(Obj("HitParticle", lazer.transform, active: false))
            });

            // The timer, the worlds behind the battle, the fail menu's continue.
            Transform info = UI("InfoPanel", ui).transform;
            Add<TimeManager>(Obj("TimeManager"), new
            {
                timeStep = 0.1f, textTime = Text("Time", info), textBestTime = Text("BestTime", info),
                timeOnWinMenu = Text("WinTime", s.winMenu.transform), bestTieOnWinMenu = Text("WinBestTime", s.winMenu.transform)
            });
            // There is one platform per world in Worlds order, all hidden at (0, -5).
            GameObject[] platforms = Worlds.Select(w => Obj(w + "Platform", null, 0, -5, active: false)).ToArray();
            // The video button comes back so FinalBattleManager can take it as rewardedVideoButton
            // too.
            Button video = FailMenu(s);
            var appPauser = Obj("ApplicationPauser", null, active: false);
            Add<PausingOnApplicationFocus>(appPauser);
            // Projection initializers name their members after the source: platforms stays
            // platforms and s.lives becomes lives.
            var manager = Add<FinalBattleManager>(Obj("FinalBattleManager"), new
            {
                worldType = LevelManager.WorldType.Jungle, platforms, applicationPauser = appPauser,
                pausePanel = Add<PausePanel>(Obj("PausePanel"), new { pauseButton = s.pause }), s.lives, gyperLazer = lazer, rewardedVideoButton = video
            });
            // The listeners are added once the manager exists.
            s.skip.onClick.AddListener(manager.SkipKatScene);
            s.gyperRay.onClick.AddListener(manager.GyperRayLaunch);
        }

        /// <summary>The fail menu: continue for 50 coins or after a video (FailMenuManager), and the end-game menu's way out.</summary>
        static Button FailMenu(Stage s)
        {
            GameObject failMenu = s.failMenu;
            // "50" is only the label. The price is not set in this scene.
            Button cont = Button("Continue", failMenu.transform, label: "Continue 50");
            Button video = Button("Video", failMenu.transform, label: "Watch video");
            Image alarm = Image("NoMoneyAlarm", failMenu.transform, active: false);
            var moneyPanel = Add<MoneyPanel>(UI("MoneyPanel", failMenu.transform), new { moneyText = Text("Money", failMenu.transform), alarmOutline = alarm, changeMoneyValueTime = 0.5f });
            GameObject coin = Prefab("MonetRewardedUI");
            Renderer(coin, "Monet");
            // The five pooled coins match flyMonets' monetsCount of 5.
            s.pools.pools.Add(new Pool("MonetsRewardedUI", coin, 5));
            var flyMonets = Add<FlyMonetsEffectUI>(UI("FlyMonetsEffectUI", s.ui), new
            {
                movePos = UI("MoneyTarget", s.ui, 6, 6).GetComponent<RectTransform>(), spawnPos = UI("MoneySpawn", s.ui, 0, 0).transform,
                moveTime = 0.5f, scaleTime = 0.3f, easing_X = Ease.Linear, easing_Y = Ease.Linear, monetsCount = 5, delayOnSpawns = 0.1f
            });
            var failManager = Add<FailMenuManager>(failMenu, new
            {
                continueButton = cont, rewardedVideoButton = video, moneyPanel, flyMonetsEffectUI = flyMonets,
                focusButtonColor = Color.white, unfocusButtonColor = Color.white, focusButtonTime = 0.2f,
                continueButtonPositions = Many(2, i => UI("ContinuePos" + i, failMenu.transform, -2, -2 * i).GetComponent<RectTransform>()),
                rewardedVideoButtonPositions = Many(2, i => UI("VideoPos" + i, failMenu.transform, 2, -2 * i).GetComponent<RectTransform>()),
                buttonsMoveTime = 0.3f, buttonsMoveEase = Ease.OutSine
            });
            cont.onClick.AddListener(failManager.ContinueGameStart);
            video.onClick.AddListener(failManager.RewardedVideoShow);
            RestartButton("Exit", s.endGameMenu.transform, global::Scenes.LevelSelectScene);
            return video;
        }

        /// <summary>The stage both battle scenes hold.</summary>
        static Stage BattleStage(bool tutorial)
        {
            var s = new Stage { camera = Common() };
            Canvas canvas = Canvas("Canvas");
            Transform ui = s.ui = canvas.transform;
            s.pools = Add<PoolManager>(Obj("PoolManager"));
            // The lanes sit at x -6.5, one on each LaneY, and Lives uses them as the positions its
            // icons fly to.
            s.lanes = Many(4, i => Obj("Lane" + i, null, -6.5f, LaneY[i]).transform);

            // The boss: one skeleton per boss kind (LevelManager.Monsters), with a skin per grade.
            SkeletonAnimation[] bosses = Enum.GetNames(typeof(LevelManager.Monsters)).Select(m => Skeleton(Obj(m + "Boss", null, 7.5f, 3.5f, active: false),
                SkeletonDataAsset.Placeholder(m, new[] { "default", "Grade1", "Grade2", "Grade3", "Grade4" },
                    ("Idle", 2f), ("Idle2", 2f, new[] { ("IdleEnd", 1.8f) }), ("Hit", 1f, new[] { ("Hit", 0.5f) }), ("Death", 1f)))).ToArray();
            // The idle names must match animations present in the boss skeleton.
            Add<SuperBoss>(Obj("SuperBoss"), new { superMonsters = bosses, minChangeAnimationTime = 3f, maxChangeAnimationTime = 6f, idleAnimations = new[] { "Idle", "Idle2" } });
            // Each portal sits at x 7.5 on its lane's LaneY.
            Add<Portals>(Obj("Portals"), new
            {
                portalsAnimation = Many(4, i => Skeleton(Obj("Portal" + i, null, 7.5f, LaneY[i]), SkeletonDataAsset.Placeholder("Portal", ("Show", 0.334f), ("Idle", 1f), ("Hide", 0.5f)))),
                lazer = Obj("PortalLazer", null, 7.5f, 0, active: false)
            });

            // The engineer: no gun, calls the hyper ray.
            GameObject engineer = Obj(BattleHeroNames[4], null, -8.3f, 2.5f);
            Add<BoxCollider2D>(engineer, new { size = new Vector2(1.2f, 2f) });
            var engineerAnimation = Skeleton(engineer, SkeletonDataAsset.Placeholder("Engineer", Enum.GetNames(typeof(SkinsManager.BodySkins)),
                ("Idle1", 2f, new[] { ("End", 1.9f) }), ("Idle2", 2f, new[] { ("End", 1.9f) }), ("Idle3", 2f, new[] { ("End", 1.9f) }), ("LazerCall", 1f)), "Idle1");
            if (!tutorial)
            {
                // gyperLazer is left null here; the ray object is handed to FinalBattleManager in
                // FinalBattle.
                Add<IngenerHero>(engineer, new
                {
                    heroAnimation = engineerAnimation, idleAnimations = new[] { "Idle1", "Idle2", "Idle3" }, gyperLazer = (GameObject)null,
                    shield = Shield(engineer), shadow = Shadow(engineer)
                });
            }
            else
            {
                Add<GreenRescuerOnTutorial>(engineer, new { heroAnimation = engineerAnimation });
            }
            // The engineer's name is included, so it can be tapped like the four shooting heroes.
            Driver.Tappable.UnionWith(BattleHeroNames);

            // The pools the heroes' shots use: bullets, muzzle flashes, hits, energy sparks.
            Type bulletType = typeof(Bulets).GetNestedType("BulletsType", BindingFlags.NonPublic);
            for (int i = 0; i < 4; i++)
            {
                // colour is the BulletsType name whose value is i, so the hit pools are named by
                // colour while the bullet and fire pools are named by hero type.
                string hero = HeroTypes[i], colour = Enum.GetName(bulletType, i);
                GameObject bulet = Prefab(hero + "Bulet");
                Renderer(bulet, "Bulet");
                var fields = new
                {
                    type = Enum.ToObject(bulletType, i), trail = Add<TrailRenderer>(bulet), particleTrail = Add<ParticleSystem>(Obj("Trail", bulet.transform)),
                    speed = 20f, rightDestroyPos = 8f, targetLayers = (LayerMask)(1 << MonsterLayer), heightRay = 0f, widthRay = 0.5f, startPositions = new[] { 0f, 0f }
                };
                // Both bullet types take the same field values. Only the component differs between
                // the tutorial and the battle.
                if (tutorial) Add<BuletOnTutorial>(bulet, fields); else Add<BuletFinalBattle>(bulet, fields);
                s.pools.pools.Add(new Pool(hero + "Bulet", bulet, 3));
                GameObject fire = Prefab(hero + "Fire");
                GameObject fireParent = Obj("Effect", fire.transform);
                var fireFields = new { mainEffects = new[] { Add<ParticleSystem>(fireParent) }, mainEffectParent = fireParent };
                if (tutorial) Add<FireOnFinalBattleTutorial>(fire, fireFields); else Add<FireOnFinalBattle>(fire, fireFields);
                s.pools.pools.Add(new Pool(hero + "Fire", fire, 2));
                GameObject hit = Prefab(colour + "Hit");
                GameObject hitParent = Obj("Effect", hit.transform);
                Add<HitOnFinalBattle>(hit, new { mainEffects = new[] { Add<ParticleSystem>(hitParent) }, mainEffectParent = hitParent });
                s.pools.pools.Add(new Pool(colour + "Hit", hit, 2));
            }
            GameObject energyEffect = Prefab("EnergyEffect");
            Renderer(energyEffect, "EnergyEffect", 0.3f, 0.3f);
            s.pools.pools.Add(new Pool("EnergyEffectPool", energyEffect, 5));

            // The energy meter: hits fill it, a miss empties it.
            GameObject meter = UI("EnergyMeter", ui, 0, 4.3f);
            Slider slider = Add<Slider>(meter);
            // 100 matches missBuletPowerPercent, so one miss takes a full meter's worth. This is
            // how a miss empties it.
            slider.maxValue = 100;
            Add<EnergyVisualize>(Obj("EnergyVisualize"), new
            {
                energySlider = slider, missBuletPowerPercent = 100, maxMissCount = 1, missCount = 0, speedEnergyGain = 1f,
                radioWave = Add<ParticleSystem>(Obj("RadioWave", meter.transform, active: false)), energyAlarmOutline = UI("EnergyAlarm", meter.transform, active: false),
                alarmTime = 2f, energyBlueOutline = UI("EnergyFull", meter.transform, active: false),
                energyParticle = Add<ParticleSystem>(Obj("EnergyParticle", meter.transform, active: false)), energyTime = 1f,
                energyDisablePos = UI("EnergyHidden", ui, 0, 7).transform
            });
            Add<RewartEnergyEffect>(Obj("RewartEnergyEffect"), new
            {
                movePos = meter.GetComponent<RectTransform>(), moveSpeed = 0.5f, easing_X = Ease.Linear, easing_Y = Ease.InSine,
                isSetSpeed = false, viewGameCamera = s.camera, ui_Camera = s.camera
            });

            // Lives: one icon per try; one flies to the lane of a fallen hero.
            s.lives = Add<Lives>(Obj("Lives"), new
            {
                lives = Many(3, i => Image("Life" + i, ui, active: false).gameObject), viewGameCamera = s.camera, ui_Camera = s.camera,
                moveTime = 0.5f, easing_X = Ease.Linear, easing_Y = Ease.InSine, positions = s.lanes
            });

            // The buttons and menus.
            s.pause = Button("Pause", ui, label: "||");
            Add<PauseManagerMy>(s.pause.gameObject, new { btnType = PauseManagerMy.ButtonType.Pause });
            s.pause.onClick.AddListener(s.pause.GetComponent<PauseManagerMy>().ButtonPress);
            s.skip = Button("Skip", ui, label: "Skip", active: false);
            s.skipTutorial = Button("SkipTutorial", ui, label: "Skip tutorial", active: false);
            s.gyperRay = Button("GyperRay", ui, label: "Hyper ray", active: false);
            foreach (Button b in new[] { s.skip, s.skipTutorial, s.gyperRay }) b.transform.localScale = new Vector3(0.1f, 0.1f, 1);
            s.pauseMenu = Menu("PauseMenu", ui);
            Button resume = Button("Resume", s.pauseMenu.transform, label: "Resume");
            RestartButton("Exit", s.pauseMenu.transform, global::Scenes.LevelSelectScene);
            s.failMenu = Menu("FailMenu", ui);
            s.endGameMenu = Menu("EndGameMenu", ui);
            Text("EndGameText", s.endGameMenu.transform, "Game over");
            s.winMenu = Menu("WinMenu", ui);
            Text("WinText", s.winMenu.transform, "You win!");
            GameObject[] stars = Many(3, i => Image("Star" + (i + 1), s.winMenu.transform, active: false).gameObject);
            foreach (GameObject star in stars) star.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            RestartButton("Next", s.winMenu.transform, global::Scenes.LevelSelectScene);
            GameObject fade = Obj("MenuFade", null, active: false);
            s.uiManager = Add<UIManagerFinalBattle>(Obj("UIManagerFinalBattle"), new
            {
                pauseMenu = s.pauseMenu, Buttons = new[] { s.pause }, winMenu = s.winMenu, failMenu = s.failMenu, endGameMenu = s.endGameMenu,
                fadeImage = Renderer(fade, "Fade", 20, 12), gamePanels = new[] { meter }, s.lives, skipButton = s.skip, skipTutorialButton = s.skipTutorial,
                gyperRayButton = s.gyperRay, menuScaleTime = 0.5f, buttonsScaleTime = 0.3f, scaleOnDisable = 0.1f,
                starsVisualizer = Add<StarsVisualizer>(s.winMenu, new { stars, stars_2_Time = 60f, stars_3_Time = 40f }),
                gyperRayButtonOutline = UI("GyperRayOutline", s.gyperRay.transform, active: false)
            });
            // Resume can be wired only here, after UIManagerFinalBattle is created.
            resume.onClick.AddListener(s.uiManager.Play);
            // Slot 4 is the engineer. Slots 0 to 3 stay null until BattleHero fills each hero's
            // lane index.
            s.heroes = new GameObject[5];
            s.heroes[4] = engineer;
            return s;
        }

        /// <summary>A shooting hero on lane i (its player type), with its gun, shield, shadow and last light.</summary>
        static GameObject BattleHero(Stage s, int i, bool tutorial)
        {
            // The hero stands 1.65 below its lane line, and its collider is raised by 1. Lane 0
            // puts the hero at y -4.65 and the collider centre at -3.65.
            GameObject hero = Obj(BattleHeroNames[i], null, -7f, LaneY[i] - 1.65f);
            Add<BoxCollider2D>(hero, new { size = new Vector2(1.2f, 2f), offset = new Vector2(0, 1f) });
            SkeletonAnimation animation = Skeleton(hero, BattleHeroSkeleton(), "Idle");
            GunInHero gun = Gun(Obj("Gun", hero.transform, 1f, 1.6f));
            // The lane index is cast to the player type, so BattleHeroNames, LaneY and PlayerType
            // must keep the same order.
            Add<HeroSkinChanger>(hero, new { heroType = (PlayerControl.PlayerType)i, heroAnimation = animation, gunAnimation = gun });
            SkeletonAnimation lastLight = Skeleton(Obj("LastLight", hero.transform, active: false), SkeletonDataAsset.Placeholder("LastLight", ("Show", 0.5f), ("Hide", 0.5f)), "Show", false);
            if (tutorial)
            {
                Add<HeroOnTutorial>(hero, new { playerType = (PlayerControl.PlayerType)i, heroAnimation = animation, lastLight, rechargeTime = 0.3f });
            }
            else
            {
                Add<Hero>(hero, new
                {
                    playerType = (PlayerControl.PlayerType)i, heroAnimation = animation, rechargeTime = 0.3f, gun, shield = Shield(hero), lastLight,
                    happyAnimations = new[] { "Happy1", "Happy2" }, shadow = Shadow(hero)
                });
            }
            s.heroes[i] = hero;
            return hero;
        }

        static SkeletonAnimation Shield(GameObject hero) =>
            Skeleton(Obj("Shield", hero.transform, active: false), SkeletonDataAsset.Placeholder("Shield", ("Show", 0.5f), ("Disable", 0.5f)), "Show", false);

        static SkeletonAnimation Shadow(GameObject hero) =>
            Skeleton(Obj("Shadow", hero.transform), SkeletonDataAsset.Placeholder("Shadow", ("Idle", 1f), ("Hide", 0.4f), ("Bouncy", 0.5f)), "Idle");

        /// <summary>A battle hero's skeleton: its skins, and the shot (Fire, FireEnd), death and joy animations.</summary>
        static SkeletonDataAsset BattleHeroSkeleton() => SkeletonDataAsset.Placeholder("BattleHero", Enum.GetNames(typeof(SkinsManager.BodySkins)),
            ("Idle", 1f), ("IdleFire", 0.4f, new[] { ("Fire", 0.1f), ("FireEnd", 0.35f) }), ("Death", 1f), ("Happy1", 1f), ("Happy2", 1f));

        static SkeletonDataAsset MonsterSkeleton(string name) => SkeletonDataAsset.Placeholder(name,
            ("Move", 1f), ("Move2", 1f), ("Move3", 1f), ("Idle", 1f), ("Idle2", 1f), ("Idle3", 1f), ("PushBack", 0.3f), ("Death", 0.5f));
    }
}
