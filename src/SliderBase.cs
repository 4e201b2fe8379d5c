/*
 * Passes a slider value to MonstersManager.RateChange with lineID made zero-based.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderBase : MonoBehaviour
{
    public int lineID;

    public void OnValueChanged(Slider slider)
    {
        MonstersManager.Instance.RateChange(lineID - 1, slider.value);
    }
}
