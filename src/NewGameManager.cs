/*
 * Gives a scene object a public NewGame entry point that forwards to the LevelManager singleton.
 */
using UnityEngine;

public class NewGameManager : MonoBehaviour
{
    public void NewGame()
    {
        LevelManager.Instance.NewGame();
    }
}
