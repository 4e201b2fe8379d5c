// The LevelSelectScene scene as its scene file holds it: the captain's bridge with its four
// journals, the grade icons and borders, the narrated tour (camera stops, videos, voice, skip), the
// opened adventure journal with its ten level pages (monster, best time, stars, lock, level button),
// the page sheets, the swipe hint finger, the coins that fly after a win, the fade, the banner
// panel and the buttons (back to the bridge, shop, new game).
using System.Linq;
using DG.Tweening;
using FenveFen;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using static Start.Kit;

namespace Start
{
    public static partial class Scenes
    {
        /// <summary>
        /// The journals, their grade icons and the tour's camera stops all share these x positions.
        /// </summary>
        static readonly float[] JournalX = { -6, -2, 2, 6 };

        static void LevelSelectScene()
        {
            Camera camera = Common();
            var levelSelectCamera = Add<LevelSelectCamera>(camera.gameObject, new
            {
                mainCamera = camera, sizeParam_16_9 = 1f, sizeParam_16_10 = 1f, sizeParam_4_3 = 1f, sizeParam_18_9 = 1f
            });
            Canvas canvas = Canvas("Canvas");

            // The bridge: four journals, one a grade, each showing its n/10.
            GameObject bridge = Obj("Bridge");
            // The grade is cast from the index, so Journal1 is the grade with value 0.
            Journal[] journals = Many(4, i =>
            {
                GameObject g = Obj("Journal" + (i + 1), bridge.transform, JournalX[i], 0);
                Add<BoxCollider2D>(g, new { size = new Vector2(3, 4) });
                // The tappable name is Journal1 to Journal4.
                Driver.Tappable.Add(g.name);
                GameObject book = Obj("Book", g.transform);
                GameObject count = Obj("Count", g.transform, 0, -2.5f);
                return Add<Journal>(g, new
                {
                    journalGrade = (Journal.JournalGrade)i, journal = book.transform,
                    completeLevelsStars = Add<MultipleStarsVisualizer>(count, new
                    {
                        stars = new GameObject[0], completeLevelsCountText = Add<TextMesh>(count)
                    }),
                    journalSprites = new[] { Renderer(book, "Journal" + (i + 1), 3, 4) },
                    outlineEffects = Many(2, k => Renderer(Obj("Outline" + k, book.transform), "JournalOutline", 3, 4))
                });
            });
            // Each journal is 3 wide, so the outer ones end at ±7.5 and the borders sit just past
            // them at ±8.5.
            GameObject[] borders = { Obj("BorderLeft", null, -8.5f, 0), Obj("BorderRight", null, 8.5f, 0) };
            // The icons start at y -7, below the view, and move to yPos -3.5.
            Add<GradeIcons>(Obj("GradeIcons"), new
            {
                gradeIcons = Many(4, i => Obj("GradeIcon" + (i + 1), null, JournalX[i], -7).transform),
                yPos = -3.5f, moveTime = 0.5f, moveEase = Ease.OutBack
            });
            Add<FadeCanvas>(Obj("FadeCanvas", canvas.transform), new
            {
                fadeTime = 0.3f, fadeEase = Ease.Linear, fadeImage = Image("Fade", canvas.transform)
            });
            Add<BannerPanelController>(UI("BannerPanel", canvas.transform));

            // mainButtons comes out through out. The back button is made after, so both go into
            // the journal by the later Set.
            AdventureJournal adventureJournal = AdventureJournalObject(canvas.transform, out Button[] mainButtons);
            Button back = Button("Back", canvas.transform, active: false);
            // The journal exists before the back button does, so the buttons are added after
            // creation.
            Set(adventureJournal, new { buttons = new[] { back.gameObject }, mainButtons });

            // The tour: the camera stops at each journal with its video and voice line.
            GameObject videoCanvas = UI("VideoCanvas", canvas.transform, active: false);
            GameObject video = UI("Video", videoCanvas.transform, 3, 2);
            var videoController = Add<VideoController>(video, new
            {
                changeMovieTime = 1f, image = Add<RawImage>(video),
                frameForVideo = new[] { Image("VideoFrame", video.transform) },
                leftPosition = Obj("VideoLeft", null, -3, 2).transform,
                videoPlayer = Add<VideoPlayer>(video, new { playOnAwake = false }), rendText = new RenderTexture()
            });
            Button skip = Button("Skip", canvas.transform, active: false);
            skip.transform.localScale = Vector3.one * 0.1f;
            GameObject tourFade = Obj("TourFade", null, active: false);
            // There is one clip, one camera stop and one journal per index. cameraPositions is
            // derived from JournalX, so it always has four.
            var tour = Add<JournalsKatScenes>(Obj("JournalsKatScenes"), new
            {
                journals, movies = Many(4, i => VideoClip.Create("Journal" + (i + 1), 5)), videoCanvasObj = videoCanvas,
                videoController, mainCamera = levelSelectCamera,
                cameraPositions = JournalX.Select(x => new Vector3(x, 0, 0)).ToArray(),
                fadeSprite = Renderer(tourFade, "TourFade", 20, 12), moveTime = 1f, moveEasing = Ease.InOutSine,
                cameraOrtoSize = new[] { 3f, 4f }, ortoSizeEasings = new[] { Ease.InSine, Ease.OutSine },
                selectedJournalScale = 1.3f, otherJournalScale = 0.8f, selectedJournalTime = 0.5f,
                skipButton = skip, skipButtonPositions = new[] { Obj("SkipLeft").transform, Obj("SkipRight").transform },
                audSrc = Source(Obj("TourVoice"))
            });
            skip.onClick.AddListener(tour.Skip);

            var manager = Add<CaptainBridgeManager>(Obj("CaptainBridgeManager"), new
            {
                journals, adventureJournal, tutorialKatScene = tour, journalsOnBridge = bridge, borders, toCaptainBridgeButton = back
            });
            back.onClick.AddListener(manager.CaptainBridgeSwitch);

            // The coins (and chests) that fly to the counter after a won level.
            var pools = Add<PoolManager>(Obj("PoolManager"));
            GameObject monet = Prefab("Monet"), chest = Prefab("Chest");
            Renderer(monet, "Monet");
            Renderer(chest, "Chest");
            // The ten pooled coins match monetsCount of 10.
            pools.pools.Add(new Pool("Monets", monet, 10));
            pools.pools.Add(new Pool("Chests", chest, 3));
            Add<FlyMonetsEffect>(Obj("FlyMonetsEffect"), new
            {
                movePos = UI("CoinCounter", canvas.transform, 800, 450).GetComponent<RectTransform>(),
                spawnPos = Obj("CoinsSpawn", null, 0, -1).transform, moveTime = 1f, scaleTime = 0.5f,
                easing_X = Ease.InSine, easing_Y = Ease.OutSine, monetsCount = 10, delayOnSpawns = 0.1f
            });
        }

        /// <summary>The opened journal (inactive until a grade is chosen): ten level pages, the sheets
        /// that turn, the arrows, the swipe hint, its voices and its buttons.</summary>
        static AdventureJournal AdventureJournalObject(Transform screen, out Button[] mainButtons)
        {
            GameObject journal = Obj("AdventureJournal", null, active: false);
            Add<BoxCollider2D>(journal, new { size = new Vector2(16, 9) });
            GameObject sheets = Obj("Sheets", journal.transform);
            // There are ten sheets, one per level page, and one texture per grade.
            var pageController = Add<PageController>(sheets, new
            {
                pages = Many(10, i => Add<Animator>(Obj("Sheet" + (i + 1), sheets.transform))),
                rightPadeMaterial = new Material(), journalGradeTexture = Many(4, i => new Texture { name = "Grade" + (i + 1) })
            });
            GameObject arrows = Obj("Arrows", journal.transform);
            GameObject hint = Obj("SwipeHint", journal.transform);
            GameObject finger = Obj("Finger", hint.transform, active: false);
            Renderer(finger, "Finger");

            Canvas buttons = Canvas("JournalButtons", journal.transform);
            // Shop sits on the screen canvas and not the journal canvas, so it stays up while the
            // journal is inactive.
            Button shop = Button("Shop", screen);
            Add<ButtonClickSound>(shop.gameObject);
            shop.onClick.AddListener(Add<RestartManager>(shop.gameObject, new { target = global::Scenes.Shop }).Restart);
            Add<ShopButtonEffectsController>(shop.gameObject, new { outline = Image("ShopOutline", shop.transform, active: false).gameObject });
            Button newGame = Button("NewGame", buttons.transform);
            Add<ButtonClickSound>(newGame.gameObject);
            newGame.onClick.AddListener(Add<NewGameManager>(newGame.gameObject).NewGame);
            mainButtons = new[] { shop, newGame };

            return Add<AdventureJournal>(journal, new
            {
                swipeLenght = 2f, pageController, pages = Many(10, i => Page(i, journal.transform)),
                levelArrows = new[] { Obj("ArrowLeft", arrows.transform, -7, 0, false), Obj("ArrowRight", arrows.transform, 7, 0, false) },
                journalSprites = Many(4, i => Sprite("AdventureJournal" + (i + 1), 16, 9)),
                journalSprite = Renderer(Obj("Cover", journal.transform), "AdventureJournal1", 16, 9),
                arrowsObj = arrows, pageShowTime = 0.5f, pageFlipTime = 0.5f,
                fingerOnJournal = Add<FingerOnJournal>(hint, new { finger }),
                audioScrs = Source(Obj("HintVoice", journal.transform)), sayngSrc = Source(Obj("JournalVoice", journal.transform))
            });
        }

        /// <summary>One level's page: its monster, its lock, and the info card with the best time,
        /// the stars and the level button.</summary>
        static PageLevel Page(int i, Transform journal)
        {
            // Names are 1-based (Page1 to Page10), while the level is cast from the 0-based i.
            string n = (i + 1).ToString();
            // All ten pages share local (3, 0) and start hidden.
            GameObject page = Obj("Page" + n, journal, 3, 0, active: false);
            GameObject monster = Obj("Monster" + n, page.transform, 0, 1);
            monster.transform.localScale = Vector3.one * 0.1f;
            SkeletonAnimation monsterAnimation = Skeleton(monster,
                SkeletonDataAsset.Placeholder("PageMonster", new[] { "Grade1", "Grade2", "Grade3", "Grade4" }, ("Idle", 1f)));
            GameObject info = UI("Info" + n, page.transform, 0, -2);
            info.AddComponent<Canvas>();
            info.transform.localScale = Vector3.one * 0.1f;
            GameObject time = Obj("BestTime" + n, info.transform, 0, 1);
            Add<TextMesh>(time, new { text = "- - -" });
            // The level button starts hidden behind the lock.
            Button levelButton = Button("Level" + n, info.transform, active: false);
            // The page's level and the button's level come from the same i.
            levelButton.onClick.AddListener(Add<LevelSelect>(levelButton.gameObject, new { level = (LevelManager.Levels)i }).SelectLevel);
            GameObject lockObj = Obj("Lock" + n, info.transform);
            GameObject stars = Obj("Stars" + n, info.transform, 0, 0.5f);
            return Add<PageLevel>(page, new
            {
                level = (LevelManager.Levels)i, bestTimeText = time.GetComponent<TextMesh>(), levelButton,
                lockAnimation = Skeleton(lockObj, SkeletonDataAsset.Placeholder("Lock", ("Idle", 1f), ("Unlock", 1.5f)), "Idle"),
                closeLevelButton = lockObj, levelButtonImage = levelButton.image, monster, monsterAnimation, infoOnPageCanvas = info,
                starsVisualizer = Add<StarsVisualizer>(stars, new
                {
                    stars = Many(3, k =>
                    {
                        // k - 1 spreads the three stars at x -1, 0 and 1.
                        GameObject star = Obj("Star", stars.transform, k - 1, 0, false);
                        star.transform.localScale = Vector3.one * 0.1f;
                        return star;
                    }),
                    stars_2_Time = 60f, stars_3_Time = 40f
                })
            });
        }
    }
}
