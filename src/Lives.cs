/*
 * Shows the remaining lives as icons and, on a loss, flies the top icon from the UI to the lane
 * where the hero died, then hides it.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;

public class Lives : MonoBehaviour
{
    [SerializeField] GameObject[] lives;
    [SerializeField] Camera viewGameCamera;
    [SerializeField] Camera ui_Camera;
    [SerializeField] float moveTime;
    [SerializeField] Ease easing_X;
    [SerializeField] Ease easing_Y;
    [SerializeField] Transform[] positions;
    int livesCount;

    public void Visualize()
    {
        if (LevelManager.Instance == null)
        {
            return;
        }
        // Example: with 3 icons and FailQuantity 1, icons 0 and 1 show; with no LevelManager,
        // livesCount stays 0 and MoveTo does nothing.
        livesCount = lives.Length - LevelManager.Instance.FailQuantity;
        for (int i = 0; i < livesCount; i++)
        {
            lives[i].SetActive(true);
        }
    }

    public void MoveTo(int line)
    {
        if (livesCount == 0) return;
        Vector3 lanePosition = positions[line].position;
        Vector3 screenPosition = viewGameCamera.WorldToScreenPoint(lanePosition);
        // The lane point is mapped through the game camera to the screen, then into UI camera
        // world space.
        Vector3 uiPosition = ui_Camera.ScreenToWorldPoint(screenPosition);
        // SetUpdate(true) runs on unscaled time, so the icon moves while the fail menu has time
        // frozen.
        lives[livesCount - 1].transform.DOMoveX(uiPosition.x, moveTime, false).SetEase(easing_X).SetUpdate(true);
        lives[livesCount - 1].transform.DOMoveY(uiPosition.y, moveTime, false).SetEase(easing_Y).SetUpdate(true).OnComplete(() =>
        {
            lives[livesCount - 1].SetActive(false);
        });
    }
}
