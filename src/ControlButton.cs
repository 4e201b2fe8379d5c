/*
 * Turns a pointer press on the attached Button into the static OnButtonPress event, tagged with
 * the ButtonType chosen in the inspector, so listeners can handle every control button through one
 * event.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ControlButton : MonoBehaviour, IPointerDownHandler
{
    public enum ButtonType { Attack, Jump, Down, Skip }
    public static event CallBack OnButtonPress;

    [SerializeField]
    private ButtonType btnType;

    private Button button;
    
    public delegate void CallBack(ButtonType type);

    public void OnPointerDown(PointerEventData eventData)
    {
        // Fires on pointer-down rather than on click; the interactable check keeps disabled
        // buttons from raising the event.
        if (button.interactable && OnButtonPress != null)
        {
            OnButtonPress(btnType);
        }
    }

    private void Awake()
    {
    }

    private void Start()
    {
        button = GetComponent<Button>();
    }

    private void Update()
    {
       
    }
}
