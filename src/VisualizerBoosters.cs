/*
 * Shows countdown icons for three timed boosters (magnet, shield, multiplier) by draining each
 * Image's fillAmount from 1 toward 0. Activating a booster shows its icon, refills it and starts a
 * self-rescheduling Invoke loop that ticks every fixedDeltaTime while that booster's flag stays
 * true. Ticks skip draining while paused or after a fail, states driven by PlayGroundControl's
 * static events. Only the bool overloads clear a flag, which ends that loop at its next tick;
 * draining to zero does not.
 */
using UnityEngine;
using UnityEngine.UI;

public class VisualizerBoosters : MonoBehaviour
{
    public static VisualizerBoosters Instance;

    [Header("========== SCRIPTS ==========")]
    [SerializeField] private PlayGroundControl playGroundControl;
    
    [Header("========== BOSTERS ICONS ==========")]
    [SerializeField] private GameObject magnetIconObj;
    [SerializeField] private GameObject shieldIconObj;
    [SerializeField] private GameObject multiplierIconObj;
    [SerializeField] private Image magnetIcon;
    [SerializeField] private Image shieldIcon;
    [SerializeField] private Image multiplierIcon;

    private bool _isMagnetActive;
    public bool isMagnetActive { get { return _isMagnetActive; } set { _isMagnetActive = value; } }
    private bool _isShieldActive;
    public bool isShieldActive { get { return _isShieldActive; } set { _isShieldActive = value; } }
    private bool _isMultiplierActive;
    public bool isMultiplierActive { get { return _isMultiplierActive; } set { _isMultiplierActive = value; } }

    /// <summary>
    /// Booster durations in seconds, copied once in Start, so later changes on playGroundControl
    /// don't alter the drain rate.
    /// </summary>
    float magnetTime, shieldTime, multiplierTime;
    bool isPause;
    bool isFail;

    private delegate void CallBack();

    /// <summary>
    /// Fraction removed per tick: with fixedDeltaTime 0.02 and a time of 10, each tick takes 0.002,
    /// so a full icon empties after 500 unpaused ticks, about 10 seconds. A time of zero gives an
    /// infinite step.
    /// </summary>
    float IncFillAmount(float time)
    {
        return Time.fixedDeltaTime / time;
    }

    void FillAmountReduce(Image icon, float boosterTime)
    {
        icon.fillAmount -= IncFillAmount(boosterTime);
    }

    void FillAmountRestart(Image icon)
    {
        icon.fillAmount = 1;
    }

    void IconClose(Image icon)
    {
        icon.fillAmount = 0;
        icon.gameObject.SetActive(false);
    }

    private void Awake()
    {        
        Instance = this;
    }

    void Start()
    {
        magnetTime = playGroundControl.MagnetTime;
        shieldTime = playGroundControl.ShieldTime;
        multiplierTime = playGroundControl.MultiplierTime;
        // These events are static, so the matching removals in OnDisable stop them calling this
        // component once it is disabled.
        PlayGroundControl.OnPause += Pause;
        PlayGroundControl.OnPlay += Play;
        PlayGroundControl.EndGame += Fail;
    }

    void OnDisable()
    {
        PlayGroundControl.OnPause -= Pause;
        PlayGroundControl.OnPlay -= Play;
        PlayGroundControl.EndGame -= Fail;
    }

    void Pause()
    {
        isPause = true;
    }

    void Play()
    {
        isPause = false;
    }

    /// <summary>
    /// Zeroes and hides each active icon's Image, but leaves the flags true, so the loops keep
    /// rescheduling without draining until ContinueGame.
    /// </summary>
    void Fail()
    {
        isFail = true;
        if(isShieldActive)
        {
            IconClose(shieldIcon);
        }
        if (isMagnetActive)
        {
            IconClose(magnetIcon);
        }
        if (isMultiplierActive)
        {
            IconClose(multiplierIcon);
        }
    }

    /// <summary>
    /// Clears only the fail state; icons hidden by Fail are not shown again here.
    /// </summary>
    public void ContinueGame()
    {
        isFail = false;
    }

    /// <summary>
    /// The fill is reset before the first tick so the countdown always starts from full.
    /// </summary>
    private void BoosterActive(GameObject boosterObj, Image boosterImage, CallBack visualizationBoosterIcon)
    {
        boosterObj.SetActive(true);
        FillAmountRestart(boosterImage);
        visualizationBoosterIcon();
    }

    public void MagnetActive()
    {
        _isMagnetActive = true;
        BoosterActive(magnetIconObj, magnetIcon, VisualizationMagnetIcon);
    }

    public void ShieldActive()
    {
        _isShieldActive = true;
        BoosterActive(shieldIconObj, shieldIcon, VisualizationShieldIcon);
    }

    public void MultiplierActive()
    {
        _isMultiplierActive = true;
        BoosterActive(multiplierIconObj, multiplierIcon, VisualizationMultiplierIcon);
    }

    void VisualizationMagnetIcon()
    {
        if (_isMagnetActive)
        {            
            if (!isPause && !isFail)
            {
                FillAmountReduce(magnetIcon, magnetTime);
            }
            // The name-based Invoke reschedules this method; the chain ends only when the flag is
            // false at a tick.
            Invoke("VisualizationMagnetIcon", Time.fixedDeltaTime);
        }
    }

    void VisualizationShieldIcon()
    {
        if (_isShieldActive)
        {
            if (!isPause && !isFail)
            {
                FillAmountReduce(shieldIcon, shieldTime);
            }
            Invoke("VisualizationShieldIcon", Time.fixedDeltaTime);
        }
    }

    void VisualizationMultiplierIcon()
    {
        if (_isMultiplierActive)
        {
            if (!isPause && !isFail)
            {
                FillAmountReduce(multiplierIcon, multiplierTime);
            }
            Invoke("VisualizationMultiplierIcon", Time.fixedDeltaTime);
        }
    }

    /// <summary>
    /// Passing false hides the icon and stops the loop at its next tick without resetting the fill;
    /// true shows it but starts no loop.
    /// </summary>
    public void MagnetActive(bool active)
    {        
        _isMagnetActive = active;        
        magnetIconObj.SetActive(active);
    }

    public void ShieldActive(bool active)
    {
        _isShieldActive = active;
        shieldIconObj.SetActive(active);
    }

    public void MultiplierActive(bool active)
    {
        _isMultiplierActive = active;
        multiplierIconObj.SetActive(active);
    }

    /// <summary>
    /// Only refills the icon; it neither shows it nor starts a countdown loop.
    /// </summary>
    public void MagnetRestart()
    {
        FillAmountRestart(magnetIcon);
    }

    public void ShieldRestart()
    {
        FillAmountRestart(shieldIcon);
    }

    public void MultiplierRestart()
    {
        FillAmountRestart(multiplierIcon);
    }
}
