using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// When the application is sent to the background, opens the pause menu as a tap on the pause
/// button would, unless told to ignore it (while an end menu is up the game stays as it is).
/// </summary>
public class PausePanel : MonoBehaviour
{
    [SerializeField] private Button pauseButton;

    private bool ignoreApplicationPause;

    public void IgnoreApplicationPause(bool ignore)
    {
        ignoreApplicationPause = ignore;
    }

    void OnApplicationPause(bool pause)
    {
        if (pause && !ignoreApplicationPause && pauseButton.IsActive() && pauseButton.IsInteractable())
        {
            pauseButton.onClick.Invoke();
        }
    }
}
