/*
 * Reloads the configured target scene in single mode through the scene loader's default transition
 * when Restart is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using FenveFen;

public class RestartManager : MonoBehaviour
{
    public Scenes target;

    void GoToScene()
    {
        SceneLoader.Instance.SwitchToScene(target, SceneLoader.TransitionMethod.Default, -1, LoadSceneMode.Single);
    }

    public void Restart()
    {
        GoToScene();
    }
}
