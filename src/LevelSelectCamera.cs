/*
 * Singleton for the level-select camera. Awake picks a size factor from the screen aspect, and
 * every zoom target is multiplied by it. Move tweens are kept in a list until they complete, so
 * DefaultState can kill any still running before snapping the camera back to the origin at base
 * size 5.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class LevelSelectCamera : MonoBehaviour {
    public static LevelSelectCamera Instance;

    [SerializeField] private Camera mainCamera;
    private Tween scaleTween;
    [SerializeField] private float sizeParam_16_9;
    [SerializeField] private float sizeParam_16_10;
    [SerializeField] private float sizeParam_4_3;
    [SerializeField] private float sizeParam_18_9;
    private float sizeParametr;
    private List<Tween> moveTweens = new List<Tween>();
    void Awake() {
        Instance = this;
        CheckSizeParam();
    }
    void CheckSizeParam() {
        // Any aspect without its own case falls back to the 16:10 factor.
        switch(ScreenAspectChecker.GetScreenAspect()) {
            case ScreenAspectChecker.screenAspect.Aspect_4_3:
                sizeParametr = sizeParam_4_3;
                break;
            case ScreenAspectChecker.screenAspect.Aspect_16_9:
                sizeParametr = sizeParam_16_9;
                break;
            case ScreenAspectChecker.screenAspect.Aspect_16_10:
                sizeParametr = sizeParam_16_10;
                break;
            case ScreenAspectChecker.screenAspect.Aspect_18_9:
                sizeParametr = sizeParam_18_9;
                break;
            default:
                sizeParametr = sizeParam_16_10;
                break;
        }
    }
    /// <summary>
    /// Uses the assigned camera, or a Camera on this GameObject when none is set.
    /// </summary>
    private Camera TargetCamera => mainCamera != null ? mainCamera : GetComponent<Camera>();
    public Tween ScaleCamera(float value, float time) {
        // The requested size is scaled by the aspect factor: 1.8 with a factor of 1.2 gives a size
        // of 2.16.
        scaleTween = TargetCamera.DOOrthoSize(value*sizeParametr, time);
        return scaleTween;
    }
    public Tween MoveCameraOnX(float value, float time) {
        Tween moveTween = transform.DOMoveX(value, time);
        moveTweens.Add(moveTween);
        // A finished move drops out of the list, so DefaultState only has to kill the others.
        moveTween.OnComplete(() =>{
            moveTweens.Remove(moveTween);
        });
        return moveTween;
    }
    public Tween MoveCameraOnY(float value, float time) {
        Tween moveTween = transform.DOMoveY(value, time);
        moveTweens.Add(moveTween);
        moveTween.OnComplete(() =>{
            moveTweens.Remove(moveTween);
        });
        return moveTween;
    }
    public Tween MoveCamera(Vector3 pos, float time, Ease easing = Ease.Linear) {
        Tween moveTween = transform.DOMove(pos, time).SetEase(easing);
        moveTweens.Add(moveTween);
        moveTween.OnComplete(() =>{
            moveTweens.Remove(moveTween);
        });
        return moveTween;
    }
    public void SetState(Vector3 pos, float ortoSize) {
        // Keeps the current z, so the camera stays at its depth.
        transform.position = new Vector3(pos.x, pos.y, transform.position.z);
        TargetCamera.orthographicSize = ortoSize;
    }
    public void DefaultState() {
        foreach(Tween moveTween in moveTweens) {
            TweenController.TweenKill(moveTween);
        }
        // Killing by the camera target stops the zoom tweens, which are not tracked in moveTweens.
        DOTween.Kill(TargetCamera);
        SetState(new Vector3(0,0,0), 5f*sizeParametr);
    }
}
