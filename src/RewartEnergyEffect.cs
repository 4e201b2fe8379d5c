/*
 * Flies reward effects from a world position to a UI point: the game camera maps a position to
 * screen space, the UI camera maps it back into its own world space, and separate x and y tweens
 * with their own eases move the effect, hiding it on arrival.
 */
using UnityEngine;
using DG.Tweening;

public class RewartEnergyEffect : MonoBehaviour
{
    public static RewartEnergyEffect Instance;

    [SerializeField] RectTransform movePos;
    /// <summary>
    /// Used as the duration in seconds, or as units per second when isSetSpeed is on.
    /// </summary>
    [SerializeField] float moveSpeed;


    [SerializeField] Ease easing_X;
    [SerializeField] Ease easing_Y;
    [SerializeField] bool isSetSpeed;

    [SerializeField] Camera viewGameCamera;
    [SerializeField] Camera ui_Camera;

    public delegate void CallBack();

    private void Awake()
    {
        Instance = this;
    }

    public void Move(GameObject effect, CallBack method)
    {
        Vector3 Screenpos = viewGameCamera.WorldToScreenPoint(effect.transform.position);
       
        effect.transform.position = ui_Camera.ScreenToWorldPoint(Screenpos);

        
        effect.transform.DOMoveX(movePos.position.x, moveSpeed).SetSpeedBased(isSetSpeed).SetEase(easing_X);
        // Only the y tween carries the callback; with speed-based tweens the two axes can finish
        // at different times, so x may still be moving when it fires.
        effect.transform.DOMoveY(movePos.position.y, moveSpeed).SetSpeedBased(isSetSpeed).SetEase(easing_Y).OnComplete(() =>{method();effect.SetActive(false);});
    }

    public void Move(GameObject effect,Vector3 pos, CallBack method)
    {
        Vector3 Screenpos = viewGameCamera.WorldToScreenPoint(effect.transform.position);
        
        effect.transform.position = ui_Camera.ScreenToWorldPoint(Screenpos);

        
        effect.transform.DOMoveX(pos.x, moveSpeed).SetSpeedBased(isSetSpeed).SetEase(easing_X);
        effect.transform.DOMoveY(pos.y, moveSpeed).SetSpeedBased(isSetSpeed).SetEase(easing_Y).OnComplete(() => { method(); effect.SetActive(false); });
    }

    /// <summary>
    /// Unlike the other overloads, this converts the target pos rather than the effect, so the
    /// effect is not moved before it tweens toward the UI point under pos.
    /// </summary>
    public void Move(GameObject effect, Vector3 pos)
    {
        Vector3 Screenpos = viewGameCamera.WorldToScreenPoint(pos);
        Vector3 uiTargetPos = ui_Camera.ScreenToWorldPoint(Screenpos);


        effect.transform.DOMoveX(uiTargetPos.x, moveSpeed).SetSpeedBased(isSetSpeed).SetEase(easing_X);
        effect.transform.DOMoveY(uiTargetPos.y, moveSpeed).SetSpeedBased(isSetSpeed).SetEase(easing_Y).OnComplete(() => {effect.SetActive(false); });
    }
}
