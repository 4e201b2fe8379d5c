// The scene builders: what each scene file of the game holds, built as the engine would load it.
using UnityEngine.SceneManagement;

namespace Start
{
    public static partial class Scenes
    {
        public static void RegisterAll()
        {
            SceneManager.RegisterBuilder(nameof(global::Scenes.MainMenu), MainMenu);
        }
    }
}
