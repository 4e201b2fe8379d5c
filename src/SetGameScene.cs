/*
 * Button target that stores the scene chosen in the inspector as LevelManager's GameScene; it does
 * not load the scene.
 */
using UnityEngine;
using FenveFen;
using UnityEngine.SceneManagement;

public class SetGameScene : MonoBehaviour
{
    [SerializeField]
    private Scenes targetScene;

    public void SetScene()
    {
        LevelManager.Instance.GameScene = targetScene;
    }
}
