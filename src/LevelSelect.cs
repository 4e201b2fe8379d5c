/*
 * Makes a UI button choose a level: on press it disables itself, fades out over half a second,
 * deactivates, and hands its level to LevelManager.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LevelSelect : MonoBehaviour
{

    [SerializeField]
    private LevelManager.Levels level;

    private Button button;

    void Awake()
    {
        button = GetComponent<Button>();
    }

    public void SelectLevel()
    {
        // Disabled first so the button cannot be pressed again during the fade.
        button.interactable = false;
        button.image.DOFade(0, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
        {
            button.gameObject.SetActive(false);
        });
        // Runs right away, without waiting for the fade to finish.
        LevelManager.Instance.SetLevel(level);
    }

    private void HideButton() {
        button.gameObject.SetActive(false);
    }
}
