/*
 * On-screen coin counter that animates from the last shown value to a new one, plus a timed alarm
 * outline. Its haveMoney is the value on display, updated on each tween step, so a new SetMoney
 * starts from wherever the previous animation had reached.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MoneyPanel : MonoBehaviour
{
    public static MoneyPanel Instance;

    [SerializeField]
    private Text moneyText;

    [SerializeField]
    private Image alarmOutline;

    [SerializeField]
    private float changeMoneyValueTime;

    private Tween waitTween;

    private int haveMoney;
    private bool isAlarm;

    void Awake()
    {
        Instance = this;
    }

    public Tween SetMoney(int money)
    {
        return DOVirtual.Float(haveMoney, money, changeMoneyValueTime, ChangeMoneyValue);
    }

    public Tween SetMoney(int money, float timeFactor)
    {
        // timeFactor scales the animation length; for example, 0.5 plays it in half the time.
        return DOVirtual.Float(haveMoney, money, changeMoneyValueTime *timeFactor, ChangeMoneyValue);
    }

    public void AlarmPanelActive(float time)
    {
        if (isAlarm)
        {
            // A call during an alarm restarts the running delay instead of adding a timer; the new
            // time argument is not used in that case.
            waitTween.Restart();
        }
        else
        {
            isAlarm = true;
            alarmOutline.gameObject.SetActive(true);

            waitTween = DOVirtual.DelayedCall(time, () => 
            {
                alarmOutline.gameObject.SetActive(false);
                isAlarm = false;

            });
        }
    }

    void ChangeMoneyValue(float money)
    {
        // Drops the fraction so the counter shows whole coins; for example, 123.8 shows as 123.
        money = (int)money;

        moneyText.text = money.ToString();
        haveMoney = (int)money;
    }
}
