using UnityEngine;
using FenveFen.AdsInterop;

/// <summary>
/// The game's ads: rewarded videos and the small banner, over the ad network. One instance is kept
/// across scenes.
/// </summary>
public class ManagerGoogle : MonoBehaviour
{
    public static ManagerGoogle Instance;

    public delegate void CallBack();
    /// <summary>The video was watched to its end: the reward is earned.</summary>
    public static event CallBack OnRewardedComplete;
    /// <summary>The video was closed before its end: no reward.</summary>
    public static event CallBack OnRewardedClosed;
    /// <summary>The banner was shown, moved or hidden (BannerListener).</summary>
    public static event CallBack OnBannerChanged;

    private AdPosition bannerPosition;
    private AdSize bannerSize;
    private bool bannerPlaced;
    private bool bannerShown;

    /// <summary>The banner's size in screen units, zero while it is hidden.</summary>
    public Vector2 BannerSize { get { return bannerShown ? SizeOf(bannerSize) : Vector2.zero; } }

    /// <summary>The banner's anchor on the screen: (0,0) bottom left ... (1,1) top right.</summary>
    public Vector2 BannerAnchor { get { return AnchorOf(bannerPosition); } }

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Plays a rewarded video; OnRewardedComplete or OnRewardedClosed tells how it ended.
    /// use_home_ads would ask the game's own cross-promotion first; the network here has none.
    /// </summary>
    public void ShowRewardedVideoAd(bool use_home_ads)
    {
        AdNetwork.RewardedVideo.Show(RewardedComplete, RewardedClosed);
    }

    /// <summary>
    /// Shows the small banner at the position and size given.
    /// </summary>
    public void RefreshSmallBanner(AdPosition position, AdSize size)
    {
        bannerPosition = position;
        bannerSize = size;
        bannerPlaced = true;
        ShowBanner();
    }

    /// <summary>
    /// true hides the small banner; false shows it again where it was last placed.
    /// </summary>
    public void HideSmallBanner(bool hide)
    {
        if (hide)
        {
            AdNetwork.Banner.Hide();
            bannerShown = false;
            BannerChanged();
        }
        else if (bannerPlaced)
        {
            ShowBanner();
        }
    }

    private void ShowBanner()
    {
        AdNetwork.Banner.Show(SizeOf(bannerSize), AnchorOf(bannerPosition));
        bannerShown = true;
        BannerChanged();
    }

    private void RewardedComplete()
    {
        if (OnRewardedComplete != null)
        {
            OnRewardedComplete();
        }
    }

    private void RewardedClosed()
    {
        if (OnRewardedClosed != null)
        {
            OnRewardedClosed();
        }
    }

    private void BannerChanged()
    {
        if (OnBannerChanged != null)
        {
            OnBannerChanged();
        }
    }

    private static Vector2 SizeOf(AdSize size)
    {
        switch (size)
        {
            case AdSize.Standard_banner_320x50:
                return new Vector2(320, 50);
        }
        return Vector2.zero;
    }

    private static Vector2 AnchorOf(AdPosition position)
    {
        switch (position)
        {
            case AdPosition.Bottom_Left:
                return new Vector2(0, 0);
        }
        return Vector2.zero;
    }
}
