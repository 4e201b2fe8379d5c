// The scene builders: what each scene file of the game holds, built as the engine would load it.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using static Start.Kit;

namespace Start
{
    public static partial class Scenes
    {
        public static void RegisterAll()
        {
            SceneManager.RegisterBuilder(nameof(global::Scenes.MainMenu), MainMenu);
            SceneManager.RegisterBuilder(nameof(global::Scenes.LevelSelectScene), LevelSelectScene);
            SceneManager.RegisterBuilder(nameof(global::Scenes.MainScene), MainScene);
            SceneManager.RegisterBuilder(nameof(global::Scenes.RunnerTutorial), RunnerTutorial);
            SceneManager.RegisterBuilder(nameof(global::Scenes.FinalBattle), FinalBattle);
            SceneManager.RegisterBuilder(nameof(global::Scenes.FinalBattleTutorial), FinalBattleTutorial);
            SceneManager.RegisterBuilder(nameof(global::Scenes.Shop), Shop);
        }

        /// <summary>What every scene file holds: its camera and the managers that keep themselves across
        /// scenes (a copy that finds one already kept removes itself).</summary>
        static Camera Common()
        {
            GameObject cam = Obj("Main Camera", null, 0, 0);
            cam.transform.localPosition = new Vector3(0, 0, -10);
            cam.tag = "MainCamera";
            Camera camera = cam.AddComponent<Camera>();
            Add<SkinsManager>(Obj("SkinsManager"), new
            {
                bodySkins = System.Enum.GetNames(typeof(SkinsManager.BodySkins)),
                gunSkins = System.Enum.GetNames(typeof(SkinsManager.GunSkins)),
                heroSkins = HeroTypes.Select(_ => new HeroSkin()).ToArray()
            });
            LevelManagerObject();
            return camera;
        }
    }
}
