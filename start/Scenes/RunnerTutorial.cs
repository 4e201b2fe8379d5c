// The RunnerTutorial scene as its scene file holds it: the guided run (a hero who drops in, the
// step marks along the course, a pit with its rescue ground, two obstacles, a shield booster, five
// coins), the hero who joins at the end, the game and UI cameras, and the UI (Jump and Attack
// buttons, Skip, Pause and its menu, the shield icon, the hero icons with their coin bars, the
// caption).
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using static Start.Kit;

namespace Start
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the tutorial scene in dependency order: cameras and the effect pool, then the
        /// course, the UI, the heroes and finally the tutorial manager. The manager takes
        /// references to objects from every earlier part, and each hero takes the pause panel, so
        /// moving a block after its users would leave them with nothing to reference.
        /// </summary>
        static void RunnerTutorial()
        {
            Camera camera = Common();
            // At orthographic size 6 the view is 12 units tall, so raising the camera to y 3 shows
            // y -3 to 9 and keeps the ground tops at y 0 in the lower part of the view.
            camera.orthographicSize = 6;
            camera.transform.localPosition = new Vector3(0, 3, -10);
            GameObject background = Obj("BackgroundCamera", null, 0, 3);
            Add<CameraOnTutorial>(camera.gameObject, new
            {
                backGroundCameraObj = background.transform, backGroundCamera = background.AddComponent<Camera>(), topLimit = 20,
                UP_distanceToReaction = 3f, DOWN_distanceToReaction = 4f, UP_MoveSpeed = 3f, DOWN_MoveSpeed = 3f
            });
            Camera uiCamera = Obj("UICamera", null, 0, 0).AddComponent<Camera>();
            uiCamera.orthographicSize = 5.4f;

            var pools = Add<PoolManager>(Obj("PoolManager"));
            GameObject energy = Prefab("EnergyEffect");
            Renderer(energy, "EnergyEffect", 0.5f, 0.5f);
            // Registers the energy effect, drawn 0.5 by 0.5, as a pool named EnergyEffectPool
            // holding 5 instances.
            pools.pools.Add(new Pool("EnergyEffectPool", energy, 5));

            // The course: ground tops at y 0, a pit from x 3 to 6 (its rescue ground comes up when
            // the hero nears it), the step marks, obstacles, the shield booster and five coins.
            GameObject Ground(string name, float from, float to, bool active = true)
            {
                // Centres the ground between its ends at y -1 with height 2, so its top lies at y
                // 0; for example Ground2 from 6 to 70 sits at x 38 and is 64 wide.
                GameObject g = Obj(name, null, (from + to) / 2, -1, active);
                g.tag = "Ground";
                // Both ground checkers cast only against 1 << GroundLayer, so a ground object
                // without this layer would not count as ground for them.
                g.layer = GroundLayer;
                Renderer(g, name, to - from, 2);
                // The collider uses the same width and height as the renderer, so the solid top
                // matches the drawn top.
                Add<BoxCollider2D>(g, new { size = new Vector2(to - from, 2) });
                return g;
            }
            // The gap left between x 3 (end of Ground1) and x 6 (start of Ground2) is the pit.
            Ground("Ground1", -14, 3);
            Ground("Ground2", 6, 70);
            // The trigger is 12 high and centred at y 5, so it spans y -1 to 11 and catches the
            // hero at any jump height just before the pit.
            GameObject pitHelp = Obj("PitHelp", null, 1, 5);
            Add<BoxCollider2D>(pitHelp, new { isTrigger = true, size = new Vector2(1, 12) });
            // The rescue ground covers exactly the pit, x 3 to 6, and starts inactive; only
            // PipHelp holds a reference to it.
            Add<PipHelp>(pitHelp, new { rescueColliderObj = Ground("PitRescue", 3, 6, active: false) });
            // The double-jump mark lies where the first jump comes down, so the hero waits in the air
            // for the second tap.
            Transform[] steps = new[] { ("StepJump", -2f), ("StepDoubleJump", 1.4f), ("StepAttack", 10f), ("StepBoosters", 20f), ("StepNewHero", 32f) }
                .Select(s => Obj(s.Item1, null, s.Item2, 0).transform).ToArray();

            // One hit effect, inactive, with its particles on the Flash child; both obstacles
            // receive this same FireEffects.
            GameObject hitObject = Obj("HitEffect", null, active: false);
            GameObject hitParent = Obj("Flash", hitObject.transform);
            FireEffects hitEffect = Add<FireEffects>(hitObject, new { mainEffects = new[] { Add<ParticleSystem>(hitParent) }, mainEffectParent = hitParent });
            // With the collider offset 1 up and 2 high, each obstacle spans y 0 to 2 and stands on
            // the ground top.
            ObstacleOnTutorial Obstacle(string name, float x, bool first)
            {
                GameObject g = Obj(name, null, x, 0);
                g.tag = "Obstacle";
                // The bullets' targetLayers mask holds only ObstacleLayer, so this layer is what
                // lets a shot hit the obstacle.
                g.layer = ObstacleLayer;
                Add<BoxCollider2D>(g, new { isTrigger = true, offset = new Vector2(0, 1), size = new Vector2(1, 2) });
                return Add<ObstacleOnTutorial>(g, new
                {
                    obstacleAnimation = Skeleton(g, SkeletonDataAsset.Placeholder("Kaktus", ("Idle", 1f), ("Crash", 0.6f)), "Idle"),
                    smoke = Add<ParticleSystem>(Obj("Smoke", g.transform, 0, 2)), isFirstObstacle = first, hitEffect
                });
            }
            // The first is shot at the attack step; the second is walked into.
            ObstacleOnTutorial[] obstacles = { Obstacle("Obstacle1", 15, true), Obstacle("Obstacle2", 27, false) };
            // The booster at x 23 lies between the StepBoosters mark at 20 and Obstacle2 at 27,
            // raised to y 1.
            GameObject booster = Obj("ShieldBooster", null, 23, 1);
            booster.tag = "Boosters";
            Renderer(booster, "ShieldBooster");
            Add<CircleCollider2D>(booster, new { isTrigger = true });
            GameObject[] coins = Many(5, i =>
            {
                // Coins fall at x 36, 38, 40, 42 and 44, all past the StepNewHero mark at 32.
                GameObject c = Obj("Coin" + (i + 1), null, 36 + i * 2, 1);
                c.tag = "Monet";
                Renderer(c, "Monetka", 0.6f, 0.6f);
                Add<CircleCollider2D>(c, new { isTrigger = true, radius = 0.3f });
                return c;
            });

            // The UI.
            Canvas canvas = Canvas("Canvas");
            Text caption = Text("TutorialCaption", canvas.transform);
            Add<TutorialsTextOnLanguage>(caption.gameObject, new { tutorialText = caption });
            Button Control(string name, ControlButton.ButtonType type, float x)
            {
                // Jump and Attack start inactive at y -4, Jump on the left at x -7 and Attack on
                // the right at x 7; the tutorial manager receives their objects.
                Button b = Button(name, canvas.transform, active: false);
                b.transform.localPosition = new Vector3(x, -4, 0);
                Add<ControlButton>(b.gameObject, new { btnType = type });
                return b;
            }
            Button jump = Control("Jump", ControlButton.ButtonType.Jump, -7), attack = Control("Attack", ControlButton.ButtonType.Attack, 7);
            Button pause = Button("Pause", canvas.transform);
            // Skip and the pause menu start at scale 0.1, the same value UIManager is given as
            // scaleOnDisable.
            Button skip = Button("Skip", canvas.transform, label: "Skip", active: false);
            skip.transform.localScale = Vector3.one * 0.1f;
            GameObject pauseMenu = UI("PauseMenu", canvas.transform, active: false);
            pauseMenu.transform.localScale = Vector3.one * 0.1f;
            Button resume = Button("Resume", pauseMenu.transform, label: "Resume");
            // The shield icon sits top left at (-8, 4), starts inactive, and its fill starts full
            // at 1.
            GameObject shieldIconObj = UI("ShieldIcon", canvas.transform, -8, 4, active: false);
            Image shieldIcon = Image("ShieldFill", shieldIconObj.transform);
            shieldIcon.fillAmount = 1;
            PersonIcon Icon(int i)
            {
                // The two icons sit at x -2 and 0, y 4.5; each keeps one sprite per hero type and
                // five bar images named Bar1_1 to Bar1_5 and Bar2_1 to Bar2_5.
                GameObject g = UI("HeroIcon" + (i + 1), canvas.transform, -2 + i * 2, 4.5f);
                Image icon = Image("HeroIconImage" + (i + 1), g.transform);
                icon.sprite = null;
                return Add<PersonIcon>(g, new
                {
                    icon, persIcons = HeroTypes.Select(t => Sprite(t + "Icon")).ToArray(),
                    splints = Many(5, k => Image("Bar" + (i + 1) + "_" + (k + 1), g.transform))
                });
            }
            // icons[1] is the second icon: the reward effect's destination and the last finger
            // target.
            PersonIcon[] icons = { Icon(0), Icon(1) };
            // The control buttons, info panels and icon positions arrays are empty, so here only
            // the pause, skip, menu and person icon fields refer to scene objects.
            var ui = Add<UIManager>(Obj("UIManager"), new
            {
                pauseMenu, pauseButton = pause, skipButton = skip, controlButtons = new Button[0], infoPanels = new Transform[0],
                iconsPositions = new Transform[0], personIcons = icons.ToList(),
                splintFadeTime = 0.3f, iconStandbyFade = 0.4f, menuScaleTime = 0.3f, buttonsScaleTime = 0.2f, scaleOnDisable = 0.1f
            });
            // The listeners are added after UIManager exists because they bind its methods.
            pause.onClick.AddListener(ui.PauseMenuActive);
            resume.onClick.AddListener(ui.PlayMenuActive);
            // The effect flies to the second icon's RectTransform with linear X and InQuad Y
            // easing, and it receives both the game camera and the UI camera.
            Add<RewartEnergyEffect>(Obj("RewartEnergyEffect"), new
            {
                movePos = (RectTransform)icons[1].transform,
                moveSpeed = 0.5f, easing_X = DG.Tweening.Ease.Linear, easing_Y = DG.Tweening.Ease.InQuad, isSetSpeed = false,
                viewGameCamera = camera, ui_Camera = uiCamera
            });
            // The pause panel is created before the heroes because each hero's control takes it.
            PausePanel pausePanel = Add<PausePanel>(Obj("PausePanel"), new { pauseButton = pause });

            // The hero who drops in, and the one the five coins bring in.
            PlayerControlTutorial Hero(string name, float x, float y, bool active)
            {
                GameObject g = Obj(name, null, x, y, active);
                g.tag = "Player";
                Add<BoxCollider2D>(g, new { isTrigger = true, offset = new Vector2(0, 1), size = new Vector2(1, 2) });
                // The body is kinematic, so physics forces do not move it.
                Add<Rigidbody2D>(g, new { bodyType = RigidbodyType2D.Kinematic });
                // The ground checker sits 0.5 above the hero's origin; a downward ray of length
                // 0.6 from there reaches 0.1 below the feet.
                GameObject checker = Obj("GroundChecker", g.transform, 0, 0.5f, active: false);
                GameObject shield = Obj("Shield", g.transform);
                GameObject shieldAnimation = Obj("ShieldAnimation", shield.transform, 0, 1, active: false);
                Add<PlayerShield>(shield, new { mainAnimation = Skeleton(shieldAnimation, SkeletonDataAsset.Placeholder("Shield", ("Enable", 0.5f), ("Disable", 0.5f))) });
                // The bullet is a root object rather than a child of the hero, and it is named
                // after its hero so each hero gets its own.
                GameObject bulet = Obj(name + "Bullet", null, active: false);
                Renderer(bulet, "BlueBulet", 0.4f, 0.2f);
                Add<BuletOnRunnerTutorial>(bulet, new
                {
                    speed = 20f, trail = Add<TrailRenderer>(bulet), particleTrail = Add<ParticleSystem>(bulet),
                    targetLayers = (LayerMask)(1 << ObstacleLayer), startPositions = new[] { 0f, -1.5f }, widthRay = 0.5f, heightRay = 0f
                });
                GameObject flash = Obj(name + "ShotFlash", null, active: false);
                Add<ParticleSystem>(flash);
                // The control is added first without a ground checker, because the checker needs
                // playerControl; Set then assigns groundChecker, completing the two-way link.
                var control = Add<PlayerControlTutorial>(g, new
                {
                    jumpPower = 3f, jumpTime = 0.5f, startDownPower = 8f, downCounter = 8f,
                    playerAnimation = Skeleton(g, TutorialHeroSkeleton(), "fly"), shield = shield.GetComponent<PlayerShield>(),
                    bulet, fireOnShot = flash, pausePanel
                });
                Set(control, new
                {
                    groundChecker = Add<GrounCheckerOnTutorial>(checker, new
                    {
                        playerControl = control, groundLayers = (LayerMask)(1 << GroundLayer), lengthGroundRay = 0.6f,
                        x_RayPosStart = new[] { -0.3f, -0.1f, 0.1f, 0.3f }, x_RayPosEnd = new[] { -0.3f, -0.1f, 0.1f, 0.3f }
                    })
                });
                return control;
            }
            // The first hero starts at (-8, 12), above the ground, and is active; the second
            // starts inactive at the origin and is passed to the manager as newPlayer.
            PlayerControlTutorial hero = Hero("Hero", -8, 12, true);
            PlayerControlTutorial newHero = Hero("NewHero", 0, 0, false);
            // This checker casts shorter rays, length 0.3, from the same four x offsets as the
            // heroes' checkers.
            Add<FirstContactCheckerOnTutorial>(Obj("FirstContactChecker"), new
            {
                groundLayers = (LayerMask)(1 << GroundLayer), lengthGroundRay = 0.3f,
                x_RayPosStart = new[] { -0.3f, -0.1f, 0.1f, 0.3f }, x_RayPosEnd = new[] { -0.3f, -0.1f, 0.1f, 0.3f }
            });

            // The hints: tap Jump, tap Jump again, tap Attack, point at the booster and at its icon,
            // at the coins and at the new hero's coin bars.
            GameObject manager = Obj("TutorialRunnerManager");
            // The seven finger targets are, in order: jump twice (jump and double jump), attack,
            // the booster, the shield icon, the first coin and the second hero icon.
            // tutorialPositions holds the five step marks.
            var tutorial = Add<TutorialRunnerManager>(manager, new
            {
                playerObject = hero.gameObject, newPlayer = newHero.gameObject, player = hero, moveSpeed = 5f,
                jumpButton = jump.gameObject, attackButton = attack.gameObject, tutorialPositions = steps,
                fingerTranforms = new[] { jump.transform, jump.transform, attack.transform, booster.transform, shieldIconObj.transform, coins[0].transform, icons[1].transform },
                shieldIconObj, shieldIcon, shieldTime = 3f, viewGameCamera = camera, ui_Camera = uiCamera,
                audSrc = Source(manager), obtacles = obstacles
            });
            // Skip is wired last because it binds a method of the manager created just above.
            skip.onClick.AddListener(tutorial.Skip);
        }

        /// <summary>The tutorial hero's skeleton: the animations its script plays, with the events it listens for.</summary>
        static SkeletonDataAsset TutorialHeroSkeleton() => SkeletonDataAsset.Placeholder("Hero", System.Enum.GetNames(typeof(SkinsManager.BodySkins)),
            ("fly", 1f), ("flyBottom", 1f), ("flyTop", 1f), ("LandingBottom", 0.5f, new[] { ("LandingEnd", 0.4f) }), ("LandingTop", 0.5f),
            ("RunBottom", 0.6f), ("RunTop", 0.6f), ("JumpBottom", 0.5f), ("JumpTop", 0.5f), ("JumpIdleBottom", 1f), ("JumpIdleTop", 1f),
            ("FireTop", 0.5f, new[] { ("Fire", 0.2f), ("FireEnd", 0.45f) }), ("Idle", 1f), ("Death", 1f), ("EpicDeathStart", 1f), ("EpicFailCycle", 1f));
    }
}
