// The MainMenu scene as its scene file holds it: the logo and title, the Play button, the
// settings toggles, the menu chase (five heroes, monsters, their bullet and flash pools), the
// menu music and narration, and the managers kept across scenes.
using System.Linq;
using FenveFen;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using static Start.Kit;

namespace Start
{
    public static partial class Scenes
    {
        static readonly string[] HeroTypes = System.Enum.GetNames(typeof(PlayerControl.PlayerType));

        static void MainMenu()
        {
            Common();
            GameObject ads = Obj("ManagerGoogle");
            Add<NoDestroyOnLoad>(ads);
            Add<ManagerGoogle>(ads);
            Add<SceneLoader>(Obj("SceneLoader"));
            Add<MainMenuController>(Obj("MainMenuController"), new { BackMusic = new[] { "MainMenuMusic" } });
            Add<EnderScene>(Obj("EnderScene"));
            Add<ChangeMusikVolumeForLanguage>(Obj("MusicVolume"), new { maxVolume = 0.6f, minVolume = 0.3f });
            var narrator = Obj("MainMenuSound");
            Add<MainMenuSoundController>(narrator, new { audioScrs = Source(narrator), timeWaitHelpSound = 10f });

            Canvas canvas = Canvas("Canvas");
            var logo = Obj("Logo", null, 0, 2);
            SkeletonAnimation logoAnimation = Skeleton(logo, SkeletonDataAsset.Placeholder("Logo", ("ShowUo", 2f), ("Idle", 2f), ("Click", 0.5f)), "ShowUo", false);
            Add<MainMenuTitle>(Obj("Title", null, 0, 3), new { minRotation = 2f, maxRotation = 5f, timeRotation = 1.5f, ease1 = DG.Tweening.Ease.InOutSine, ease2 = DG.Tweening.Ease.InOutSine });
            var controller = Obj("MainMenuAnimationController");
            Button play = Button("Play", canvas.transform, label: "");
            Add<OBTAVEL.Localization.LanguageText>(play.transform.GetChild(0).gameObject, new { alias = OBTAVEL.Localization.LanguageText.AliasNames.play_btn });
            var menu = Add<MainMenuAnimationController>(controller, new
            {
                logoAnimation, playButton = play.gameObject, playButtonPos = Obj("PlayButtonPos", null, 0, -3).transform,
                buttonAnimationTime = 0.5f, gameScene = global::Scenes.LevelSelectScene
            });
            play.onClick.AddListener(menu.Tap);
            SettingsDialog(canvas.transform);

            // The chase: a hero runs after a monster from the left edge to the right.
            Transform from = Obj("ChaseStart", null, -14, -3).transform, to = Obj("ChaseEnd", null, 14, -3).transform;
            var pools = Add<PoolManager>(Obj("PoolManager"));
            GameObject[] dogs = HeroTypes.Select((type, i) =>
            {
                GameObject dog = Obj("MenuHero_" + type, null, active: false);
                var gun = Obj("Gun", dog.transform);
                Add<MainMenuDog>(dog, new
                {
                    playerType = (PlayerControl.PlayerType)i, dogAnimation = Skeleton(dog, HeroSkeleton(), "RunBottom"),
                    randomRotation = 3f, gun = Gun(gun), audSrc = Source(dog)
                });
                GameObject bulet = Prefab(type + "Bulet");
                Add<BuletOnMenu>(bulet, new { disablePos_X = 15f, trailRend = Add<TrailRenderer>(bulet) });
                GameObject fire = Prefab(type + "Fire");
                Add<FireOnMenu>(fire);
                pools.pools.Add(new Pool(type + "Bulet", bulet, 3));
                pools.pools.Add(new Pool(type + "Fire", fire, 2));
                return dog;
            }).ToArray();
            SkeletonAnimation[] monsters = new[] { "Slug", "Spider", "Yeti" }.Select(m =>
                Skeleton(Obj("MenuMonster_" + m, null, active: false), SkeletonDataAsset.Placeholder(m, ("Run", 1f)), "Run")).ToArray();
            Add<MainMenuKatScene>(Obj("MainMenuKatScene"), new
            {
                dogs, monstersAnimation = monsters, startPosition = from, endPosition = to, distanceOnHeroAndMonster = 3f,
                moveSpeed = 4f, cycleRestartTime = 1f, easing = DG.Tweening.Ease.Linear, minTimeOnShot = 0.5f, maxTimeOnShot = 1.5f, buletsSpeed = 20f
            });
        }

        /// <summary>The settings dialog: the sound and vibration toggles (the music one hides itself, as
        /// AudioToggle says) on a panel over a blocker; the Settings button shows both, as the scene's
        /// listeners would.</summary>
        static void SettingsDialog(Transform parent)
        {
            GameObject dialog = UI("SettingsDialog", parent);
            GameObject blocker = UI("Blocker", dialog.transform);
            blocker.AddComponent<Image>();
            Add<CanvasBlocker>(blocker);
            GameObject panel = UI("SettingsPanel", dialog.transform);
            foreach (AudioToggle.Toggles t in System.Enum.GetValues(typeof(AudioToggle.Toggles)))
            {
                GameObject g = Image(t + "Toggle", panel.transform).gameObject;
                g.AddComponent<Toggle>().isOn = false;
                Add<ButtonClickSound>(g);
                Add<AudioToggle>(g, new { ToggleType = t });
            }
            Add<DialoguePanel>(dialog, new { pannel = (RectTransform)panel.transform, blocker });
            Button("Settings", parent, () => { panel.SetActive(true); blocker.SetActive(true); });
        }

        static AudioSource Source(GameObject g)
        {
            AudioSource s = g.AddComponent<AudioSource>();
            s.playOnAwake = false;
            return s;
        }

        /// <summary>A hero's gun: the heroes' own guns and the five gun skins.</summary>
        static GunInHero Gun(GameObject g) => Add<GunInHero>(g, new
        {
            gunSprite = Renderer(g, "Gun"),
            defaultGuns = HeroTypes.Select(t => Sprite(t + "Gun")).ToArray(),
            guns = System.Enum.GetNames(typeof(SkinsManager.GunSkins)).Skip(1).Select(s => Sprite(s + "Gun")).ToArray()
        });

        /// <summary>A hero's skeleton: its skins and the animations the scripts play, with the events they listen for.</summary>
        internal static SkeletonDataAsset HeroSkeleton() => SkeletonDataAsset.Placeholder("Hero", System.Enum.GetNames(typeof(SkinsManager.BodySkins)),
            ("RunBottom", 0.6f), ("RunTop", 0.6f), ("MenuFire", 0.6f, new[] { ("Fire", 0.2f) }), ("Idle", 1f));
    }
}
