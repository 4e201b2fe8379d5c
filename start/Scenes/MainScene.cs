// The MainScene scene (the runner level) as its scene file holds it: the course of each world
// (start platforms, platform, upper, up-platform and obstacle prefabs), the pools of coins,
// boosters, heroes and their bullets and effects, the playground, camera and parallax, and the UI
// (control buttons, hero icons, booster icons, timer, pause, fail, well-done and win menus).
using System.Linq;
using DG.Tweening;
using FenveFen;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using static Start.Kit;

namespace Start
{
    public static partial class Scenes
    {
        /// <summary>
        /// Both layers are used as bit masks further down: 1 &lt;&lt; 8 is 256 for the ground rays
        /// and 1 &lt;&lt; 9 is 512 for the bullets' targets. Ground() and ObstacleBody() put their
        /// objects on these same layers, so a change here moves the colliders and the masks
        /// together.
        /// </summary>
        const int GroundLayer = 8, ObstacleLayer = 9;
        /// <summary>
        /// Every per-world array below (start platforms, backgrounds, uppers, coin textures,
        /// parallaxes, booster sprites) is built by Select over this array, so all of them share
        /// its index order: index 0 is Jungle in each.
        /// </summary>
        static readonly string[] Worlds = { "Jungle", "Winter", "Desert", "Volcano" };
        /// <summary>
        /// Indexed by hero index in RunnerPools next to HeroTypes[i], so there must be at least as
        /// many colours as PlayerType names, or Colours[i] throws IndexOutOfRangeException. The
        /// colour picks the bullet type name and the hit-effect pool key.
        /// </summary>
        static readonly string[] Colours = { "Blue", "Orange", "Pink", "Yellow", "Green" };

        static void MainScene()
        {
            // An orthographic size of 9 is half the view's height, so the camera shows 18 world
            // units from top to bottom.
            Camera camera = Common();
            camera.orthographicSize = 9;
            Add<CameraControl>(camera.gameObject, new { topLimit = 30, UP_distanceToReaction = 4f, DOWN_distanceToReaction = 4f, UP_MoveSpeed = 2f, DOWN_MoveSpeed = 2f });
            var pools = Add<PoolManager>(Obj("PoolManager"));
            // Runs first, so that every pool of coins, boosters, effects, heroes and bullets is in
            // the PoolManager before the world and playground objects are set up.
            RunnerPools(pools);

            // The course: the platforms' parent sits so that a platform's top (its sprite height, 4) is at y 0,
            // and the generated platforms begin where the start platform, under the leader's drop point (x 0), ends.
            Transform platfParent = Obj("Platforms", Obj("Course").transform, 5, -4).transform;
            // The up-platforms get their own parent, 13 units above the origin, apart from the
            // ground course.
            Transform upParent = Obj("UpPlatforms", null, 0, 13).transform;
            var playGround = Obj("PlayGroundControl");
            var world = Obj("WorldManager");
            // The coin position arrays are read in pairs by index, so each holds three entries:
            // (-3, 1.5), (-2, 1.5) and (-1, 1.5).
            var upWorld = Add<UpWorldManager>(Obj("UpWorldManager"), new
            {
                countPool = 3, interimDistance = 4f, platfParent = upParent,
                junglePlatforms = UpPlatforms("Jungle"), winterPlatforms = UpPlatforms("Winter"),
                desertPlatforms = UpPlatforms("Desert"), volcanoPlatforms = UpPlatforms("Volcano"),
                monetPositionsX = new[] { -3f, -2f, -1f }, monetPositionsY = new[] { 1.5f, 1.5f, 1.5f }
            });
            // playGroundControl starts as null because the PlayGroundControl component is only
            // added further down. Set fills it in once control exists. linesPosition and
            // monsterPosiotionOnLines both have three entries, one per line.
            Add<WorldManager>(world, new
            {
                playGroundControl = (PlayGroundControl)null, upWorldManager = upWorld,
                countPool = 6, endLeftPos = -32f, easeValue = 0, minDifferentPlatf = 1, platfParent,
                startPlatf = Worlds.Select(w => StartPlatform(w, platfParent.parent)).ToArray(),
                backGrounds = Worlds.Select(w => Obj(w + "BackGround", null, active: false)).ToArray(),
                jungle = Platforms("Jungle"), winter = Platforms("Winter"), desert = Platforms("Desert"), volcano = Platforms("Volcano"),
                uppers = Worlds.Select(Upper).ToArray(), upperReloadTime = 20f,
                boostRandKoof = new[] { 2, 2, 2, 2 }, randKoofMonet = 3, chestPrefab = Chest(), chestSpawnChance = 0.3f,
                monetTextures = Worlds.Select(w => new Texture2D { name = w + "Monet" }).ToArray(), monetMaterial = new Material { name = "Monet" },
                linesPosition = new[] { 5f, 11f, 100f }, monsterPosiotionOnLines = new[] { 1f, 9.5f, 15f },
                jungleObstStatic = new[] { Static<Bush>("Bush", "Idle1") }, jungleObstDynamic = new[] { Flying("Bat"), Flying("Parrot") },
                jungleObstHanging = new[] { Hanging<Lians>("Lians") },
                winterObstStatic = new[] { Static<SnowMan>("Snowman", "Idle2") }, winterObstDynamic = new[] { Ball(), Flying("Owl") },
                winterObstHanging = new[] { Hanging<Icicles>("Icicles") },
                desertObstStatic = new[] { Static<Kaktus>("Kaktus", "Idle") }, desertObstDynamic = new[] { Flying("Vulture"), Flying("Wasp") },
                desertObstHanging = new[] { Hanging<Lians>("DesertLians") },
                volcanoObstStatic = new[] { Static<Minecart>("Minecart", "Idle") }, volcanoObstDynamic = new[] { Flying("FireBat"), Flying("Ember") },
                volcanoObstHanging = new[] { Hanging<Lians>("VolcanoLians") }
            });

            // The parallax of each world.
            var paralaxes = Worlds.Select(w =>
            {
                // Parented to the camera, so each world's parallax moves along with the view.
                GameObject g = Obj(w + "Paralax", camera.transform);
                // Many(2, …) makes two layers at x 0 and x 40. Each sprite is 40 wide, so the two
                // sit edge to edge.
                GameObject[] layers = Many(2, i => Obj(w + "Layer" + i, g.transform, i * 40));
                var layer = Add<ParalaxControl>(Obj(w + "ParalaxLayer", g.transform), new
                {
                    paralaxObj = layers.Select(l => l.transform).ToArray(), paralaxSprRend = layers.Select(l => Renderer(l, w + "Layer", 40, 10)).ToArray(),
                    ReloadPosX = -60f, SpeedParalax = 1f, DefaultPosX = 40f, DoubleType = true
                });
                // A world's parallax root: its one ParalaxControl, two vertical factors (0.5 and
                // 0.3), and a static background child.
                return Add<ActiveParalaxControl>(g, new { ParalaxControls = new[] { layer }, move_Y_Koof = new[] { 0.5f, 0.3f }, staticBackGround = Obj(w + "Static", g.transform).transform });
            }).ToArray();
            Add<Paralax>(Obj("Paralax"), new { paralaxes });

            // The UI.
            Canvas canvas = Canvas("Canvas");
            Transform ui = canvas.transform;
            // The same camera is passed as both the game view and the UI camera, because the scene
            // has only the one camera made by Common().
            Add<RewartEnergyEffect>(Obj("RewartEnergyEffect"), new
            {
                movePos = UI("EnergyTarget", ui, -8, 8).GetComponent<RectTransform>(), moveSpeed = 0.3f,
                easing_X = Ease.Linear, easing_Y = Ease.Linear, viewGameCamera = camera, ui_Camera = camera
            });
            // The pause button's "||" label is its only visual. Its PauseManagerMy (Pause type) is
            // attached below.
            Button pause = Button("Pause", ui, label: "||");
            Button skip = Button("Skip", ui, label: "Skip", active: false);
            Add<ControlButton>(skip.gameObject, new { btnType = ControlButton.ButtonType.Skip });
            // Each of the three buttons gets a ControlButton of its own type. The array keeps the
            // order Jump, Down, Attack and is passed to UIManager as controlButtons.
            Button[] controls = new[] { ControlButton.ButtonType.Jump, ControlButton.ButtonType.Down, ControlButton.ButtonType.Attack }
                .Select(t => { Button b = Button(t.ToString(), ui); Add<ControlButton>(b.gameObject, new { btnType = t }); return b; }).ToArray();
            Add<PauseManagerMy>(pause.gameObject, new { btnType = PauseManagerMy.ButtonType.Pause });
            // The click handler is the ButtonPress of the PauseManagerMy on the button itself, so
            // the component has to be added before this line.
            pause.onClick.AddListener(pause.GetComponent<PauseManagerMy>().ButtonPress);

            Transform info = UI("InfoPanel", ui).transform;
            var time = Add<TimeManager>(Obj("TimeManager"), new
            {
                timeStep = 0.1f, textTime = Text("Time", info), textBestTime = Text("BestTime", info),
                timeOnWinMenu = (Text)null, bestTieOnWinMenu = (Text)null
            });
            // Five slots at x = -8 + i * 1.5, which gives -8, -6.5, -5, -3.5 and -2, all at y 8.
            Transform[] iconPositions = Many(5, i => UI("IconPosition" + i, info, -8 + i * 1.5f, 8).transform);
            // Each PersonIcon sits on the same x as its IconPosition slot. It holds a hidden icon
            // image, one sprite per hero type and five splint images.
            PersonIcon[] icons = Many(5, i =>
            {
                GameObject g = UI("PersonIcon" + i, info, -8 + i * 1.5f, 8);
                return Add<PersonIcon>(g, new
                {
                    icon = Image("Icon" + i, g.transform, active: false),
                    persIcons = HeroTypes.Select(t => Sprite(t + "Icon")).ToArray(),
                    splints = Many(5, s => Image("Splint" + i + "_" + s, g.transform))
                });
            });
            // The icons are built in the order Magnet, Shield, Multiplier, and the visualizer
            // reads them by index 0, 1 and 2, so this list and those indices have to change
            // together.
            GameObject[] boosterIcons = new[] { "Magnet", "Shield", "Multiplier" }.Select(b => UI(b + "Icon", ui, active: false)).ToArray();
            var visualizer = Add<VisualizerBoosters>(UI("BoostersIcons", ui), new
            {
                playGroundControl = (PlayGroundControl)null, magnetIconObj = boosterIcons[0], shieldIconObj = boosterIcons[1], multiplierIconObj = boosterIcons[2],
                magnetIcon = Image("MagnetFill", boosterIcons[0].transform), shieldIcon = Image("ShieldFill", boosterIcons[1].transform),
                multiplierIcon = Image("MultiplierFill", boosterIcons[2].transform)
            });

            // The menus: pause, fail (continue for coins or a video), well done, win.
            GameObject pauseMenu = Menu("PauseMenu", ui);
            // Resume uses the Play type of PauseManagerMy, the counterpart of the Pause button's
            // Pause type. It is wired to ButtonPress the same way.
            Button resume = Button("Resume", pauseMenu.transform, label: "Resume");
            Add<PauseManagerMy>(resume.gameObject, new { btnType = PauseManagerMy.ButtonType.Play });
            resume.onClick.AddListener(resume.GetComponent<PauseManagerMy>().ButtonPress);
            // Restart reloads MainScene through RestartButton's RestartManager, and the Exit
            // button on the next line goes to LevelSelectScene.
            RestartButton("Restart", pauseMenu.transform, global::Scenes.MainScene);
            RestartButton("Exit", pauseMenu.transform, global::Scenes.LevelSelectScene);

            GameObject failMenu = Menu("FailMenu", ui);
            Button cont = Button("Continue", failMenu.transform, label: "Continue 50");
            Button video = Button("Video", failMenu.transform, label: "Watch video");
            RestartButton("Restart", failMenu.transform, global::Scenes.MainScene);
            // The no-money alarm starts hidden. It is handed to MoneyPanel as its alarmOutline.
            Image alarm = Image("NoMoneyAlarm", failMenu.transform, active: false);
            var moneyPanel = Add<MoneyPanel>(UI("MoneyPanel", failMenu.transform), new { moneyText = Text("Money", failMenu.transform), alarmOutline = alarm, changeMoneyValueTime = 0.5f });
            var flyMonets = Add<FlyMonetsEffectUI>(UI("FlyMonetsEffectUI", ui), new
            {
                movePos = UI("MoneyTarget", ui, 6, 6).GetComponent<RectTransform>(), spawnPos = UI("MoneySpawn", ui, 0, 0).transform,
                moveTime = 0.5f, scaleTime = 0.3f, easing_X = Ease.Linear, easing_Y = Ease.Linear, monetsCount = 5, delayOnSpawns = 0.1f
            });
            // Many(2, i) gives each fail button two positions: continue at (-2, 0) and (-2, -2),
            // video at (2, 0) and (2, 2). The focus and unfocus colours are both white.
            var failManager = Add<FailMenuManager>(failMenu, new
            {
                continueButton = cont, rewardedVideoButton = video, moneyPanel, flyMonetsEffectUI = flyMonets,
                focusButtonColor = Color.white, unfocusButtonColor = Color.white, focusButtonTime = 0.2f,
                continueButtonPositions = Many(2, i => UI("ContinuePos" + i, failMenu.transform, -2, -2 * i).GetComponent<RectTransform>()),
                rewardedVideoButtonPositions = Many(2, i => UI("VideoPos" + i, failMenu.transform, 2, 2 * i).GetComponent<RectTransform>()),
                buttonsMoveTime = 0.3f, buttonsMoveEase = Ease.OutBack
            });
            // The two fail-menu buttons call straight into FailMenuManager: continue for coins, or
            // show a rewarded video.
            cont.onClick.AddListener(failManager.ContinueGameStart);
            video.onClick.AddListener(failManager.RewardedVideoShow);

            GameObject wellDone = Menu("WellDone", ui);
            Add<WellDoneAnimationController>(wellDone, new
            {
                mainAnimation = Skeleton(Obj("WellDoneSkeleton", wellDone.transform), SkeletonDataAsset.Placeholder("WellDone", ("WellDoneShow", 1f), ("WellDoneIdle", 1f), ("GameOverShow", 1f), ("GameOverIdle", 1f)))
            });
            Button ok = Button("Ok", wellDone.transform, label: "Ok");
            GameObject winMenu = Menu("WinMenu", ui);
            // Fills the two TimeManager texts that were left null, now that the win menu exists to
            // parent them.
            Set(time, new { timeOnWinMenu = Text("WinTime", winMenu.transform), bestTieOnWinMenu = Text("WinBestTime", winMenu.transform) });
            Button next = Button("Next", winMenu.transform, label: "Next");

            // The fade object starts inactive. UIManager receives its 40 by 30 renderer as
            // fadeImage.
            var fade = Obj("MenuFade", null, 0, 0, active: false);
            var uiManager = Add<UIManager>(Obj("UIManager"), new
            {
                failMenu, winMenu, pauseMenu, infoPanels = new[] { info }, fadeImage = Renderer(fade, "Fade", 40, 30), iconsPositions = iconPositions,
                splintFadeTime = 0.2f, iconStandbyFade = 0.4f, pauseButton = pause, skipButton = skip, controlButtons = controls,
                rewardedVideoButton = video, weelDone = wellDone, menuScaleTime = 0.3f, buttonsScaleTime = 0.2f, scaleOnDisable = 0.1f,
                personIcons = icons.ToList()
            });
            // Dismissing the well-done screen goes through UIManager.ApplyWeelDone.
            ok.onClick.AddListener(uiManager.ApplyWeelDone);

            // The playground: the team, its pools, its booster values, the scenes after the level.
            var appPauser = Obj("ApplicationPauser", null, active: false);
            // The pauser object is inactive when PausingOnApplicationFocus is added. It is passed
            // to PlayGroundControl as applicationPauser.
            Add<PausingOnApplicationFocus>(appPauser);
            var pausePanel = Add<PausePanel>(Obj("PausePanel"), new { pauseButton = pause });
            var audio = Source(playGround);
            // moveSpeed 6 and incNeedSpawnScore 10 equal level 0's values in LevelParams (6 + 0 ×
            // 0.2 and 10). After a win the scene continues to FinalBattle, or to
            // FinalBattleTutorial.
            var control = Add<PlayGroundControl>(playGround, new
            {
                CheckEndGame = true, nextScene = global::Scenes.FinalBattle, nextSceneTutorial = global::Scenes.FinalBattleTutorial,
                applicationPauser = appPauser, pausePanel, winFlyingTime = 2f, audSrc = audio,
                moveSpeed = 6f, incNeedSpawnScore = 10, persParent = Obj("Persons").transform, xDistanceOnPersons = 2f, persMoveBackSpeed = 1f,
                magnetRadius = 12f, magnetPower = 10f, magnetTime = 8f, multiplierTime = 8f, shieldTime = 8f, rewartOnMonsterHit = 2
            });
            // WorldManager and the booster visualizer were created before PlayGroundControl
            // existed. This is where their null references are replaced.
            Set(world.GetComponent<WorldManager>(), new { playGroundControl = control });
            Set(visualizer, new { playGroundControl = control });
            // The win menu's Next button asks the playground to check which scene comes next.
            next.onClick.AddListener(control.NextSceneCheck);

            // Casts from four x offsets down to the ground layer (mask 256), each ray 1 unit long.
            // The heroes' own GroundChecker uses shorter 0.6 rays at -0.4 to 0.8.
            Add<CheckFirstContact>(Obj("CheckFirstContact"), new
            {
                groundLayers = (LayerMask)(1 << GroundLayer), lengthGroundRay = 1f,
                x_RayPosStart = new[] { -0.5f, 0f, 0.5f, 1f }, x_RayPosEnd = new[] { -0.5f, 0f, 0.5f, 1f }
            });
        }

        /// <summary>
        /// Every menu starts hidden and at a tenth of its size, the same 0.1 that UIManager gets as
        /// scaleOnDisable.
        /// </summary>
        static GameObject Menu(string name, Transform parent)
        {
            GameObject g = UI(name, parent, active: false);
            g.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            return g;
        }

        /// <summary>
        /// The label is the button's name. The listener is the Restart of the RestartManager just
        /// added, which carries the target scene.
        /// </summary>
        static void RestartButton(string name, Transform parent, global::Scenes target)
        {
            Button b = Button(name, parent, label: name);
            b.onClick.AddListener(Add<RestartManager>(b.gameObject, new { target }).Restart);
        }

        /// <summary>A ground collider (tagged, on the ground layer) whose top is at local y top.</summary>
        static GameObject Ground(string name, Transform parent, string tag, float left, float width, float top)
        {
            // Box height is 2 and the object sits at top - 1, so the box spans top - 2 to top. For
            // the start platform (left 0, width 35, top 4) the centre is (17.5, 3) and the box
            // covers x 0..35, y 2..4.
            GameObject g = Obj(name, parent, left + width / 2, top - 1);
            g.tag = tag;
            g.layer = GroundLayer;
            Add<BoxCollider2D>(g, new { size = new Vector2(width, 2) });
            return g;
        }

        static GameObject StartPlatform(string world, Transform parent)
        {
            // Parented to Course, not to Platforms, at (-30, -4). Its ground covers local x 0..35
            // with its top at 4, so in the course it runs from x -30 to 5 with its top at y 0. Its
            // right end, x 5, is exactly where the Platforms parent begins.
            GameObject g = Obj(world + "StartPlatform", parent, -30, -4, active: false);
            // Sprite 35 by 4, the same size as the ground box below it.
            Renderer(g, world + "Start", 35, 4);
            Ground("Ground", g.transform, "Ground", 0, 35, 4);
            return g;
        }

        /// <summary>A world's ground platforms: two plain ones and one with a small platform above.</summary>
        static GameObject[] Platforms(string world) => new[]
        {
            Platform(world + "Platform1", PlatformsControl.TypePlatform.StandartType),
            Platform(world + "Platform2", PlatformsControl.TypePlatform.NarrowType),
            Platform(world + "PlatformFly", PlatformsControl.TypePlatform.PlatformAndSmalPlatf)
        };

        static GameObject Platform(string name, PlatformsControl.TypePlatform type)
        {
            // The sprite is 12.4 wide, but the ground box is 12 wide with its top at 4.
            GameObject g = Prefab(name);
            GameObject sprite = Obj("Sprite", g.transform);
            Ground("Ground", g.transform, "Ground", 0, 12, 4);
            GameObject up = null;
            // Only the PlatformAndSmalPlatf type gets an up platform. The other two pass
            // upPlatform as null.
            if (type == PlatformsControl.TypePlatform.PlatformAndSmalPlatf)
            {
                // The small platform sits at local y 12. Its ground (left -1, width 9, top 0)
                // covers x -1..8, with its top at y 12 in the platform. Its sprite is 8 by 1.
                up = Obj("UpPlatform", g.transform, 0, 12);
                Renderer(up, "UpPlatform", 8, 1);
                Ground("UpGround", up.transform, "UpPlatform", -1, 9, 0);
            }
            Add<PlatformsControl>(g, new { typePlatf = type, platfHeightType = PlatformsControl.typeHeight.normal, SprRend = Renderer(sprite, name, 12.4f, 4), upPlatform = up });
            return g;
        }

        /// <summary>The upper section: a long flat platform after which the up-platforms begin.</summary>
        static GameObject Upper(string world, int i)
        {
            // A longer platform: 20 wide of ground and a 20.4 sprite, with isUpper set on its
            // PlatformsControl.
            GameObject g = Prefab(world + "Upper");
            GameObject sprite = Obj("Sprite", g.transform);
            Ground("Ground", g.transform, "Ground", 0, 20, 4);
            // The end piece sits at x 16 and has a 4-wide sprite of its own. UpperControl gets it
            // as rightObj along with a destroy position of x -40.
            GameObject right = Obj("Right", g.transform, 16, 0);
            Add<PlatformsControl>(g, new { isUpper = true, typePlatf = PlatformsControl.TypePlatform.StandartType, SprRend = Renderer(sprite, world + "Upper", 20.4f, 4) });
            Add<UpperControl>(g, new { xDestroyPos = -40f, rightObj = right.transform, rightObjSprRend = Renderer(right, world + "UpperEnd", 4, 4) });
            return g;
        }

        /// <summary>
        /// Two up-platforms per world, 6 and 10 wide. Their prefab names end in that width, for
        /// example JungleUpPlatform6. Each ground box (top 1) spans y -1..1 and is tagged
        /// UpPlatform, not Ground.
        /// </summary>
        static GameObject[] UpPlatforms(string world) => new[] { 6f, 10f }.Select(w =>
        {
            GameObject g = Pooled(world + "UpPlatform" + w);
            Ground("UpGround", g.transform, "UpPlatform", 0, w, 1);
            Add<FlyingPlatformControl>(g, new { SprRend = Renderer(g, world + "UpPlatform", w, 1) });
            return g;
        }).ToArray();

        /// <summary>A prefab kept inactive, as the pools hand out their copies.</summary>
        static GameObject Pooled(string name)
        {
            // Deactivated at creation, so the only active copies are the ones a pool hands out.
            GameObject g = Prefab(name);
            g.SetActive(false);
            return g;
        }

        static GameObject Chest()
        {
            GameObject g = Prefab("Chest");
            // Tagged Chest, with a 1.5 by 1.5 trigger box. It is handed to WorldManager with a 0.3
            // spawn chance.
            g.tag = "Chest";
            Add<BoxCollider2D>(g, new { isTrigger = true, size = new Vector2(1.5f, 1.5f) });
            Add<Chest>(g, new { particle = Add<ParticleSystem>(Obj("Particle", g.transform)) });
            return g;
        }

        static GameObject ObstacleBody(GameObject g, Vector2 size, Vector2 offset)
        {
            // Shared by every static, hanging and flying obstacle and the snowball. Each gets the
            // Obstacle tag, layer 9 (the bullets' target mask 512) and a trigger box.
            g.tag = "Obstacle";
            g.layer = ObstacleLayer;
            Add<BoxCollider2D>(g, new { isTrigger = true, size, offset });
            return g;
        }

        static GameObject Static<T>(string name, string idle) where T : StaticObstacle
        {
            // The offset (0, 1.5) lifts the 1.5 by 3 box so that it spans y 0..3, standing on the
            // obstacle's origin.
            GameObject g = ObstacleBody(Pooled(name), new Vector2(1.5f, 3f), new Vector2(0, 1.5f));
            var anim = Skeleton(Obj(name + "Skeleton", g.transform), SkeletonDataAsset.Placeholder(name,
                (idle, 1f), ("Crash", 0.5f), ("AttackPower", 0.5f), ("Destroy", 0.5f)), idle);
            // The skeleton is assigned to a field whose name depends on T. SnowMan uses
            // snowmanAnimation, Bush uses bushAnimation and Kaktus uses kaktusAnimation. Any other
            // type, here Minecart, uses mainAnimation. This object is applied by Set after Add<T>
            // has created the component.
            object animationField = typeof(T) == typeof(SnowMan) ? (object)new { snowmanAnimation = anim } : typeof(T) == typeof(Bush) ? new { bushAnimation = anim }
                : typeof(T) == typeof(Kaktus) ? new { kaktusAnimation = anim } : new { mainAnimation = anim };
            Set(Add<T>(g, new { obstacleDefinition = Obstacle.Definition.Static, rend = Renderer(g, name, 1.5f, 3), smoke = Obj("Smoke", g.transform) }), animationField);
            return g;
        }

        static GameObject Hanging<T>(string name) where T : StaticObstacle
        {
            GameObject g = Pooled(name);
            GameObject[] variants = Many(2, i =>
            {
                // The offset (0, -1.5) hangs the box below the origin, so it spans y -3..0. Each
                // of the two variants starts inactive.
                GameObject v = ObstacleBody(Obj(name + i, g.transform, active: false), new Vector2(1.5f, 3f), new Vector2(0, -1.5f));
                var anims = new[] { Skeleton(Obj("Skeleton", v.transform), SkeletonDataAsset.Placeholder(name, ("Idle", 1f), ("Idle2", 1f), ("Crash", 0.5f), ("Down", 0.5f)), "Idle") };
                // Icicles get an Icicles component with effects. Any other T gets a Lians
                // component with smoke, so T only chooses between these two.
                if (typeof(T) == typeof(Icicles)) Add<Icicles>(v, new { obstacleDefinition = Obstacle.Definition.Hanging, iciclesAnimation = anims, effects = new[] { Obj("Effect", v.transform) } });
                else Add<Lians>(v, new { obstacleDefinition = Obstacle.Definition.Hanging, liansAnimation = anims, smoke = Obj("Smoke", v.transform) });
                return v;
            });
            // HangingTypeChecker holds both variants, and the parent is the object that goes into
            // the world's hanging-obstacle array.
            Add<HangingTypeChecker>(g, new { HangingObstacle = variants });
            return g;
        }

        static GameObject Flying(string name)
        {
            // A centred 1.5 by 1.5 box with speed 3. The Boom child starts hidden.
            GameObject g = ObstacleBody(Pooled(name), new Vector2(1.5f, 1.5f), Vector2.zero);
            Add<FlyMonster>(g, new
            {
                obstacleDefinition = Obstacle.Definition.Dymamic, speed = 3f, _yFactorOnLocation = 0f, boom = Obj("Boom", g.transform, active: false),
                obstacleAnimation = Skeleton(Obj("Skeleton", g.transform), SkeletonDataAsset.Placeholder(name, ("Fly", 1f), ("Death", 0.35f)), "Fly")
            });
            return g;
        }

        static GameObject Ball()
        {
            // The snowball has a larger 2 by 2 box and moves faster, at speed 4.
            GameObject g = ObstacleBody(Pooled("SnowBall"), new Vector2(2f, 2f), Vector2.zero);
            Add<SnowBall>(g, new
            {
                obstacleDefinition = Obstacle.Definition.Dymamic, speed = 4f, _yFactorOnLocation = 0f,
                obstacleAnimation = Skeleton(Obj("Skeleton", g.transform), SkeletonDataAsset.Placeholder("SnowBall", ("Move", 1f), ("Crash", 0.5f)), "Move")
            });
            return g;
        }

        /// <summary>The pools the runner's scripts ask for by name.</summary>
        static void RunnerPools(PoolManager pools)
        {
            // Coins get their own Monet tag and a 0.5-radius trigger circle. At 30 copies, theirs
            // is the largest pool.
            GameObject monet = Pooled("Monetka");
            monet.tag = "Monet";
            Add<CircleCollider2D>(monet, new { isTrigger = true, radius = 0.5f });
            Add<MonetControl>(monet, new { timeMoveToInitPos = 0.3f });
            Renderer(monet, "Monet");
            pools.pools.Add(new Pool("Monetka", monet, 30));
            // Each booster's pool key is its name. It gets one sprite per world, in Worlds order
            // (for example JungleMagnet), and a 0.7-radius trigger.
            foreach (var (name, type) in new[] { ("Multiplier", Boosters.BoosterType.Multiplier), ("AddPers", Boosters.BoosterType.AddPers), ("Magnet", Boosters.BoosterType.Magnet), ("Shield", Boosters.BoosterType.Shield) })
            {
                GameObject b = Pooled(name);
                b.tag = "Boosters";
                Add<CircleCollider2D>(b, new { isTrigger = true, radius = 0.7f });
                Add<Boosters>(b, new { boosterType = type, boosterSprites = Worlds.Select(w => Sprite(w + name)).ToArray(), boosterSpriteRend = Renderer(b, name) });
                pools.pools.Add(new Pool(name, b, 3));
            }
            GameObject energy = Pooled("EnergyEffect");
            // The pool key EnergyEffectPool differs from the prefab name EnergyEffect. Scripts ask
            // for the key. The same applies to MonetsRewardedUI below.
            pools.pools.Add(new Pool("EnergyEffectPool", energy, 5));
            GameObject smoke = Pooled("Smoke");
            Add<CollisionSmoke>(smoke, new { time = 0.5f });
            pools.pools.Add(new Pool("Smoke", smoke, 2));
            GameObject uiMonet = Pooled("MonetRewardedUI");
            pools.pools.Add(new Pool("MonetsRewardedUI", uiMonet, 5));
            // Four pools per hero index i: the hero itself (1 copy), its bullets (3), its fire
            // effect (2) and its hit effect (2, keyed by Colours[i]).
            for (int i = 0; i < HeroTypes.Length; i++)
            {
                pools.pools.Add(new Pool(HeroTypes[i], RunnerHero(i), 1));
                GameObject bulet = Pooled(HeroTypes[i] + "Bulet");
                Add<BuletOnRunner>(bulet, new
                {
                    type = System.Enum.Parse(typeof(BuletOnRunner).BaseType.GetNestedType("BulletsType", System.Reflection.BindingFlags.NonPublic), Colours[i]),
                    trail = Add<TrailRenderer>(bulet), particleTrail = Add<ParticleSystem>(Obj("Trail", bulet.transform)), speed = 30f, rightDestroyPos = 25f,
                    targetLayers = (LayerMask)(1 << ObstacleLayer), heightRay = -1.5f, widthRay = 1f, startPositions = new[] { 0f, -1.8f }
                });
                // The bullets' raycasts use the obstacle mask (512) and start from two heights, 0
                // and -1.8.
                pools.pools.Add(new Pool(HeroTypes[i] + "Bulet", bulet, 3));
                GameObject fire = Pooled(HeroTypes[i] + "Fire");
                Add<FireOnRunner>(fire, new { mainEffects = new[] { Add<ParticleSystem>(fire) }, mainEffectParent = fire });
                pools.pools.Add(new Pool(HeroTypes[i] + "Fire", fire, 2));
                GameObject hit = Pooled(Colours[i] + "Hit");
                Add<Hit>(hit, new { mainEffect = Add<ParticleSystem>(hit), sparks = Add<ParticleSystem>(Obj("Sparks", hit.transform)), mainEffectParent = hit });
                pools.pools.Add(new Pool(Colours[i] + "Hit", hit, 2));
            }
        }

        /// <summary>
        /// The clips and their timed events that the runner's hero scripts play. The events are
        /// LandingEnd at 0.45 of landing, and Fire and FireEnd inside FireTop.
        /// </summary>
        static SkeletonDataAsset RunnerHeroSkeleton() => SkeletonDataAsset.Placeholder("Hero", System.Enum.GetNames(typeof(SkinsManager.BodySkins)),
            ("fly", 0.6f), ("flyBottom", 0.6f), ("flyTop", 0.6f), ("RunBottom", 0.6f), ("RunTop", 0.6f),
            ("JumpBottom", 0.3f), ("JumpTop", 0.3f), ("JumpIdleBottom", 0.6f), ("JumpIdleTop", 0.6f),
            ("LandingBottom", 0.5f), ("LandingTop", 0.5f, new[] { ("LandingEnd", 0.45f) }),
            ("FireTop", 0.4f, new[] { ("Fire", 0.1f), ("FireEnd", 0.35f) }),
            ("Death", 0.8f), ("EpicDeathStart", 0.5f), ("EpicDeath", 1f), ("Idle", 1f));

        /// <summary>A hero of the team: its body trigger, shield, ground rays, light, gun and skeleton.</summary>
        static GameObject RunnerHero(int i)
        {
            GameObject g = Pooled(HeroTypes[i]);
            // A kinematic Rigidbody2D lets the trigger colliders report contacts without physics
            // forces moving the hero.
            Add<Rigidbody2D>(g, new { bodyType = RigidbodyType2D.Kinematic });
            // The 2.4-tall body box is offset by 1.2, so it spans y 0..2.4 up from the hero's
            // feet.
            var body = Add<BoxCollider2D>(g, new { isTrigger = true, size = new Vector2(1.2f, 2.4f), offset = new Vector2(0, 1.2f) });
            var shieldCollider = Add<CircleCollider2D>(g, new { isTrigger = true, radius = 2f, offset = new Vector2(0, 1.2f) });
            // The 2-radius shield circle shares the body's 1.2 offset and starts disabled, so it
            // only counts once something enables it.
            shieldCollider.enabled = false;
            SkeletonAnimation anim = Skeleton(Obj("Skeleton", g.transform, 0, -0.39f), RunnerHeroSkeleton(), "fly");
            // The ground checker sits 0.3 above the feet and starts inactive.
            GameObject checker = Obj("GroundChecker", g.transform, 0, 0.3f, active: false);
            GameObject shield = Obj("Shield", g.transform);
            GameObject light = Obj("LastLight", g.transform);
            // The gun sits at (0.5, 1.2) on the hero and carries every default and skin gun sprite
            // from Gun().
            GunInHero gun = Gun(Obj("Gun", g.transform, 0.5f, 1.2f));
            var control = Add<PlayerControl>(g, new
            {
                playerType = (PlayerControl.PlayerType)i, jumpPower = 5f, jumpTime = 0.4f, maxDownCounter = 40f, downerSpeed = 0.5f,
                startDownPower = 10f, epicFailPos_Y = 5f, epicFailMoveOn_Y_Time = 1f, startDownSpeedAdditional = 1f,
                playerAnimation = anim, triggerColider = body, shieldCollider, gun,
                catchOnPitObj = Obj("CatchOnPit", g.transform, active: false),
                shield = Add<PlayerShield>(shield, new { mainAnimation = Skeleton(Obj("ShieldSkeleton", shield.transform, active: false), SkeletonDataAsset.Placeholder("Shield", ("Enable", 0.3f), ("Disable", 0.3f))) }),
                lastLight = Add<LastLight>(light, new { mainAnimation = Skeleton(Obj("LightSkeleton", light.transform, active: false), SkeletonDataAsset.Placeholder("LastLight", ("Show", 0.3f), ("Idle", 1f), ("Hide", 0.3f))) }),
                heroCollisionController = Add<HeroCollisionController>(g)
            });
            // GroundChecker needs a reference to the PlayerControl, and PlayerControl needs the
            // checker. So the checker is created after PlayerControl and handed to it by Set.
            Set(control, new { groundChecker = Add<GroundChecker>(checker, new
            {
                playerControl = control, groundLayers = (LayerMask)(1 << GroundLayer), lengthGroundRay = 0.6f,
                x_RayPosStart = new[] { -0.4f, 0f, 0.4f, 0.8f }, x_RayPosEnd = new[] { -0.4f, 0f, 0.4f, 0.8f }
            }) });
            // The skin changer gets the same skeleton and gun as PlayerControl, so skin changes
            // apply to the objects the hero animates.
            Add<HeroSkinChanger>(g, new { heroType = (PlayerControl.PlayerType)i, heroAnimation = anim, gunAnimation = gun });
            return g;
        }
    }
}
