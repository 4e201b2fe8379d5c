/*
 * Shows a full-screen interstitial ad on the shared canvas. It is either a cached video followed
 * by an end card, or a static end card only. For video, CreateVideoView builds the player and
 * prepares it, and Play starts it; static ads call ShowStaticOnly instead. CreateInstallPanel adds
 * the bottom app panel; in static mode it starts the tweens at once on closeButton, so
 * CreateCloseButton (run by Play or ShowStaticOnly) must come first. The object is its own
 * coroutine: each step counts down the close timer and moves the progress bar. When the video ends
 * or is skipped, staticMode is set and the panel and promo image grow into an end card, which the
 * restart button reverses.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.Purchasing;
using UnityEngine.EventSystems;
using OBTAVEL;
using System.IO;
using System;
using System.Collections;


namespace OBTAVEL.ADS.TargetAd
{
    /// <summary>
    /// Implementing IEnumerator lets CoroutineHandler.Start(this) drive the countdown: each step
    /// runs MoveNext, then yields Current.
    /// </summary>
    public sealed class InterstitialView : IEnumerator
    {

        #region params_video_view
        /// <summary>
        /// Sprites are loaded from this Resources folder; a missing sprite loads as null and the
        /// control that needs it is skipped.
        /// </summary>
        const string resourcesRoot = "HomeAds/";
        /// <summary>
        /// Duration in unscaled seconds of every tween: fades, panel resize and install-button
        /// move.
        /// </summary>
        const float openInterDuration = 0.7f;
        /// <summary>
        /// Install button side length, also reserved as the right margin of the name and market
        /// rows.
        /// </summary>
        const float instalBtnSize = 130;

        /// <summary>
        /// Added to the root only by CreateVideoView; static-only ads never create it.
        /// </summary>
        public VideoPlayer handler;
        /// <summary>
        /// Besides closing, this component hosts the tween coroutines, so StopAllCoroutines on it
        /// cancels every running tween at once.
        /// </summary>
        public PointerClickHandler closeButton;
        public bool disposed = false;

        readonly CachedApp cachedApp;
        readonly Action closedAction;
        readonly Action<PointerEventData> clickAction;
        /// <summary>
        /// Countdown state: above 0 shows the number with close disabled, 0 shows "X", -1 means
        /// close is live; PressClose acts only below 0.
        /// </summary>
        int secondsLeft;
        /// <summary>
        /// Screen.sleepTimeout saved before playback forces NeverSleep, and restored when the video
        /// completes.
        /// </summary>
        int screenSleepDelay;
        /// <summary>
        /// True for static-only ads and for the end card after the video; it stops progress
        /// updates, auto-hiding of the panel and repeat completion.
        /// </summary>
        bool staticMode = false;

        Coroutine mainAction;
        Coroutine visibleInfoGroupAction;
        /// <summary>
        /// Pending auto-hide of the info group; each show, hide or restart replaces it.
        /// </summary>
        Coroutine bottomPanelDelay;

        CanvasGroup infoGroup;
        Text closeTimer;
        RawImage rawView;
        Image promoImage;

        GameObject muteButtonObj;
        GameObject muteButtonIndicatorObj;

        RectTransform rootRect;
        RectTransform progressRect;
        RectTransform promoRect;
        RectTransform installButtonRect;
        RectTransform bottomPanelRect;

        RectTransform nameRect;
        RectTransform marketInfoRect;
        RectTransform restartButtonRect;
        
        /// <summary>
        /// Kept so Play can unsubscribe it, so later Prepare calls from a restart don't fire it
        /// again.
        /// </summary>
        VideoPlayer.EventHandler onShownCallback;
        #endregion

        public InterstitialView(CachedApp cachedApp, Action closed, Action<PointerEventData> click, int delaySeconds, AdContent contentType)
        {
            this.cachedApp = cachedApp;
            this.closedAction = closed;
            this.clickAction = click;
            if (contentType == AdContent.StaticOnly)
                staticMode = true;

            secondsLeft = delaySeconds;

            // The root stretches over the whole canvas; its black image fills whatever the fitted
            // video or promo image leaves uncovered.
            GameObject rootObj = CanvasConstructor.AddObject("HomeVideo", ServiceContainer.canvas, out rootRect, new Vector4(0, 0, 1, 1), Rect.zero, 0.5f, 0.5f);
            rootObj.AddComponent<Image>().color = Color.black;

            // Top pivot keeps a fitted promo image against the top edge, leaving the free space
            // below for the bottom panel.
            GameObject promoObj = CanvasConstructor.AddObject("Promo", rootRect, out promoRect, new Vector4(0, 0, 1, 1), Rect.zero, 0.5f, 1f);

            if (staticMode)
            {
                // In static mode a tap anywhere on the ad counts as an ad click.
                rootObj.AddComponent<PointerClickHandler>().OnClick(click);
            }
            else
            {
                Sprite sprite = Resources.Load<Sprite>(resourcesRoot + "btnPlay");
                if (sprite)
                {
                    // Stays hidden until DOSizeBottomPanel finishes opening the end card.
                    GameObject restartButtonObj = CanvasConstructor.AddObject("RestartBtn", promoRect, out restartButtonRect);
                    restartButtonObj.AddComponent<Image>().sprite = sprite;
                    restartButtonObj.AddComponent<Outline>();
                    restartButtonObj.AddComponent<PointerClickHandler>().OnClick(RestartVideo);
                    restartButtonObj.SetActive(false);
                }
            }
        }

        void RestartVideo(PointerEventData eventData = null)
        {
            restartButtonRect.gameObject.SetActive(false);
            // Leaving static mode re-enables progress updates and lets the video complete again
            // later.
            staticMode = false;

            handler.Stop();
            // Playback resumes in OnVideoRestartCompleted once Prepare at the end finishes, not
            // right after Stop.
            handler.prepareCompleted += OnVideoRestartCompleted;
            // One second of countdown: close shows "1", then "X" one second later, so a tap meant
            // for restart can't close the ad.
            secondsLeft = 1;

            bottomPanelDelay = DelayedCallHandler.Invoke(this, HideInfoGroup, 5f, true, true);

            var canvasSize = ServiceContainer.canvas.sizeDelta;
            // 17% of canvas height is the same height CreateInstallPanel gives the panel, so it
            // shrinks back to its video-mode size.
            float targetHeight = canvasSize.y * 0.17f;

            // Cancels any end-card tween still running before the reverse tweens start.
            closeButton.StopAllCoroutines();
            closeButton.StartCoroutine(DOSizeBottomPanel(false, targetHeight));
            closeButton.StartCoroutine(DOMoveInstallButton(false, targetHeight));

            if (promoImage)
            {
                closeButton.StartCoroutine(DOAlpha(promoImage, 0f, openInterDuration));
                // The faded-out promo image must not catch taps meant for the video underneath.
                promoImage.raycastTarget = false;
            }

            handler.Prepare();
        }

        /// <summary>
        /// Returns early once disposed. The caller's onShown runs when the first Prepare completes.
        /// </summary>
        public void CreateVideoView(VideoPlayer.EventHandler onShown)
        {
            if (disposed) return;

            handler = rootRect.gameObject.AddComponent<VideoPlayer>();
            handler.playOnAwake = false;
            handler.source = VideoSource.Url;
            handler.renderMode = VideoRenderMode.APIOnly;
            // Any playback error closes the ad through the caller's close action.
            handler.errorReceived += (vid, mesg) => { closedAction(); };

            GameObject rawObj = CanvasConstructor.AddObject("Video view", rootRect, out RectTransform rawRect);
            rawView = rawObj.AddComponent<RawImage>();
            // First sibling draws the video behind the promo image, panel and buttons.
            rawRect.SetAsFirstSibling();
            rawObj.AddComponent<PointerClickHandler>().OnClick(TapOnVideo);
            // Hidden until Play has a prepared texture to show.
            rawObj.SetActive(false);

            // 7-unit bar along the bottom edge; MoveNext sets its width through anchorMax.x.
            GameObject progressObj = CanvasConstructor.AddObject("progress", rootRect, out progressRect, new Vector4(0, 0, 1, 0), new Rect(0, 0, 0, 7), 0.5f, 0);
            progressObj.AddComponent<RawImage>().color = new Color(0, 0.9f, 1, 0.7f);

            handler.url = cachedApp.GetVideoPath();
            handler.loopPointReached += OnVideoCompleted;

            onShownCallback = onShown;
            handler.prepareCompleted += onShownCallback;
            // Prepare is started one frame later, after the player and views exist.
            NextFrameCall.Add(handler.Prepare);
        }

        /// <summary>
        /// Entered from loopPointReached or PressClose; the staticMode guard makes a second
        /// arrival, such as the end event after a skip, a no-op.
        /// </summary>
        void OnVideoCompleted(VideoPlayer source = null)
        {
            if (staticMode) return;

            staticMode = true;

            if (muteButtonObj)
                muteButtonObj.SetActive(false);

            // Restores the sleep timeout saved when playback started.
            Screen.sleepTimeout = screenSleepDelay;
            progressRect.anchorMax = Vector2.zero;

            ShowInfoGroup();
            ShowPromoAnimation();
        }

        /// <summary>
        /// Unsubscribes itself first so only this restart's prepare resumes playback.
        /// </summary>
        void OnVideoRestartCompleted(VideoPlayer video)
        {
            handler.prepareCompleted -= OnVideoRestartCompleted;

            screenSleepDelay = Screen.sleepTimeout;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            if (muteButtonObj)
            {
                muteButtonObj.SetActive(true);
                muteButtonIndicatorObj.SetActive(true);
                // Unmutes only when the mute button exists, and brings the indicator back to
                // match.
                handler.SetDirectAudioMute(0, false);
            }

            // Volume goes back to full, since skipping on a player that can't seek drops it to 0.
            handler.SetDirectAudioVolume(0, 1);
            handler.Play();
            // The texture is reassigned after the player was stopped and prepared again.
            rawView.texture = handler.texture;

            AnalyticsManager.LogEvent(TargetAdManager.analitycEvent, "Restart");
            UpdateTimer();
        }

        /// <summary>
        /// No-op once disposed or in static mode. Call it after the player is prepared, because the
        /// texture size and frame count are read here.
        /// </summary>
        public void Play()
        {
            if (disposed || staticMode) return;

            screenSleepDelay = Screen.sleepTimeout;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            ServiceFade.HideLoadingUI();
            // Dropping the caller's callback keeps restart prepares from re-running it.
            handler.prepareCompleted -= onShownCallback;

            handler.Play();

            var btnGroundSprite = Resources.Load<Sprite>(resourcesRoot + "btnBg");
            var btnMuteGround = Resources.Load<Sprite>(resourcesRoot + "btnMuteGround");
            var btnMuteOnSprite = Resources.Load<Sprite>(resourcesRoot + "btnMuteOn");

            // The mute button is built only when both mute sprites load; MuteToggle and
            // OnVideoRestartCompleted depend on muteButtonObj being set.
            if (btnMuteGround && btnMuteOnSprite)
            {
                // Invisible hit area is 11% of canvas height; the drawn badge inside is 6.5%, so
                // the touch target is larger than the icon.
                float btnSize = ServiceContainer.canvas.sizeDelta.y * 0.11f;
                float halfSize = btnSize * 0.5f;

                muteButtonObj = CanvasConstructor.AddObject("MuteVideo", rootRect, out RectTransform muteBtnRect, new Vector4(0f, 1f, 0f, 1f), new Rect(halfSize, -halfSize, btnSize, btnSize), 0.5f, 0.5f);
                muteButtonObj.AddComponent<RawImage>().color = Color.clear;
                muteButtonObj.AddComponent<PointerClickHandler>().OnClick(MuteToggle);

                float btnSizeVis = ServiceContainer.canvas.sizeDelta.y * 0.065f;
                float halfSizeVis = btnSizeVis * 0.6f;

                GameObject btnVisibleObj = CanvasConstructor.AddObject("MuteVisible", muteBtnRect, out RectTransform muteBtnVisRect, new Vector4(0f, 1f, 0f, 1f), new Rect(halfSizeVis, -halfSizeVis, btnSizeVis, btnSizeVis), 0.5f, 0.5f);
                btnVisibleObj.AddComponent<Image>().sprite = btnGroundSprite;

                CanvasConstructor.AddObject("MuteGround", muteBtnVisRect, new Vector4(0f, 0f, 1f, 1f), Rect.zero, 0.5f, 0.5f).AddComponent<Image>().sprite = btnMuteGround;

                muteButtonIndicatorObj = CanvasConstructor.AddObject("MuteIndicator", muteBtnVisRect, new Vector4(0f, 0f, 1f, 1f), Rect.zero, 0.5f, 0.5f);
                muteButtonIndicatorObj.AddComponent<Image>().sprite = btnMuteOnSprite;
            }

            CreateCloseButton(btnGroundSprite);

            rawView.gameObject.SetActive(true);

            Texture texture = handler.texture;
            // FitInParent letterboxes the video to its own aspect, e.g. 1920×1080 gives 1.78.
            var fitter = rawView.gameObject.AddComponent<AspectRatioFitter>();
            fitter.aspectMode = AspectRatioFitter.AspectMode.FitInParent;
            fitter.aspectRatio = (float)texture.width / texture.height;

            rawView.texture = texture;

            // Delay is capped at the video length minus one second: delay 5 with 240 frames at 30
            // fps gives min(5, 7) = 5; a 3-second video gives min(5, 2) = 2.
            secondsLeft = Math.Min(secondsLeft, Mathf.RoundToInt(handler.frameCount / handler.frameRate) - 1);

            UpdateTimer();
            // Starts this object as the countdown coroutine.
            mainAction = CoroutineHandler.Start(this);
        }

        /// <summary>
        /// Anchored to the root's top-right corner with negative offsets; sized like the mute
        /// button: an 11% hit area with a 6.5% badge.
        /// </summary>
        public void CreateCloseButton(Sprite btnGroundSprite)
        {
            float btnSize = ServiceContainer.canvas.sizeDelta.y * 0.11f;
            float halfSize = btnSize * 0.5f;

            GameObject btnObj = CanvasConstructor.AddObject("CloseBtn", rootRect, out RectTransform btnRect, Vector4.one, new Rect(-halfSize, -halfSize, btnSize, btnSize), 0.5f, 0.5f);
            btnObj.AddComponent<RawImage>().color = Color.clear;

            closeButton = btnObj.AddComponent<PointerClickHandler>();
            closeButton.OnClick(PressClose);
            // Disabled until MoveNext reaches 0 and enables it.
            closeButton.enabled = false;

            float btnSizeVis = ServiceContainer.canvas.sizeDelta.y * 0.065f;
            float halfSizeVis = btnSizeVis * 0.6f;

            GameObject btnVisibleObj = CanvasConstructor.AddObject("CloseVisible", btnRect, out RectTransform btnVisRect, Vector4.one, new Rect(-halfSizeVis, -halfSizeVis, btnSizeVis, btnSizeVis), 0.5f, 0.5f);
            btnVisibleObj.AddComponent<Image>().sprite = btnGroundSprite;

            // Countdown text inside the badge, set by UpdateTimer.
            closeTimer = CanvasConstructor.AddText(btnVisRect, Vector2.zero, Vector2.one, 0);

            closeTimer.resizeTextMaxSize = 60;
            closeTimer.color = Color.white;
        }

        /// <summary>
        /// Static entry point: the countdown runs from the constructor's delay with no video-length
        /// cap.
        /// </summary>
        public void ShowStaticOnly()
        {
            var btnGroundSprite = Resources.Load<Sprite>(resourcesRoot + "btnBg");
            CreateCloseButton(btnGroundSprite);
            UpdateTimer();
            mainAction = CoroutineHandler.Start(this);
        }

        /// <summary>
        /// Stops the countdown and fade, then destroys the root and every child, including the
        /// VideoPlayer. A pending auto-hide later finds disposed set and returns.
        /// </summary>
        public void Destroy()
        {
            if (disposed) return;

            CoroutineHandler.Stop(mainAction);
            CoroutineHandler.Stop(visibleInfoGroupAction);

            UnityEngine.Object.Destroy(rootRect.gameObject);
            disposed = true;
        }

        /// <summary>
        /// Toggles the info group only when it is fully opaque; a tap mid-fade shows it again.
        /// </summary>
        void TapOnVideo(PointerEventData eventData = null)
        {
            if (bottomPanelRect)
            {
                if (infoGroup.alpha == 1f)
                    HideInfoGroup();
                else
                    ShowInfoGroup();
            }
        }

        /// <summary>
        /// Builds the bottom strip. In video mode it hides itself after 3 seconds; in static mode
        /// it opens straight into the end card.
        /// </summary>
        public void CreateInstallPanel()
        {
            if (disposed) return;

            var bottomPanelObj = CanvasConstructor.AddObject("InstallPanel", rootRect, out bottomPanelRect, new Vector4(0, 0, 1, 0), new Rect(0, 0, 0, ServiceContainer.canvas.sizeDelta.y * 0.17f), 0.5f, 0);

            // On the end card the panel ignores taps, so it stays visible.
            if (!staticMode)
                bottomPanelObj.AddComponent<PointerClickHandler>().OnClick(TapOnVideo);

            infoGroup = bottomPanelObj.AddComponent<CanvasGroup>();

            GameObject infoGroupObj = CanvasConstructor.AddObject("info", bottomPanelRect, out RectTransform infoGroupRect, new Vector4(0, 0, 1, 1), Rect.zero, 0.5f, 0f);
            // Semi-transparent black backing behind the app texts.
            infoGroupObj.AddComponent<RawImage>().color = new Color32(0, 0, 0, 100);

            float infoGroupPad = 10;

            if (cachedApp.icon)
            {
                GameObject iconObj = CanvasConstructor.AddObject("Icon", bottomPanelRect, new Vector4(0, 0, 1, 1), new Rect(infoGroupPad, 5, 0, -30), 0f, 0.5f);
                // The icon's height is the panel height minus 30, e.g. 170 − 30 = 140. Its width
                // equals that, so the pad grows from 10 to 150.
                float iconWidth = bottomPanelRect.sizeDelta.y - 30;
                infoGroupPad += iconWidth;
                var iconImg = iconObj.AddComponent<Image>();
                iconImg.preserveAspect = true;
                iconImg.sprite = cachedApp.icon;
            }

            if (!string.IsNullOrEmpty(cachedApp.name))
            {
                infoGroupPad += 20;
                // The name row spans from the pad to the install button minus 5; with the example
                // pad of 170 the right inset is 170 + 130 + 5 = 305.
                var nameText = CanvasConstructor.AddText(infoGroupRect, new Vector4(0, 1, 1, 1), new Rect(infoGroupPad, -10, -infoGroupPad - instalBtnSize - 5, 60), 0f, 1f);
                nameText.color = Color.white;
                nameText.text = cachedApp.name;
                nameText.alignment = TextAnchor.UpperCenter;

                nameRect = nameText.GetComponent<RectTransform>();
                nameRect.gameObject.AddComponent<Outline>();
            }

            // Bottom row holding "FREE", the store icon and the store name, laid out left to right
            // by the layout group.
            GameObject marketInfoObj = CanvasConstructor.AddObject("MarketInfo", infoGroupRect, out marketInfoRect, new Vector4(0, 0, 1, 0), new Rect(infoGroupPad, 10, -infoGroupPad - instalBtnSize - 5, 30), 0, 0);
            HorizontalLayoutGroup layout = marketInfoObj.AddComponent<HorizontalLayoutGroup>();
            layout.childControlWidth = false;
            layout.childForceExpandWidth = false;
            layout.childAlignment = TextAnchor.LowerCenter;

            var freeText = CanvasConstructor.AddText(marketInfoRect, new Vector4(0, 0, 0, 0.4f), new Rect(0, 0, 140, 0), 0.5f, 0.5f);
            freeText.color = Color.white;
            freeText.text = "FREE";
            freeText.alignment = TextAnchor.LowerRight;

            string marketIconPath = string.Empty;

            // Only Android and iPhone targets get a store icon and label; other platforms show
            // "FREE" alone.
            switch (EditorOBTAVELSettings.GetTargetPlatform())
            {
                case RuntimePlatform.Android:
                    marketIconPath = resourcesRoot + "googleMarket";
                    break;
                case RuntimePlatform.IPhonePlayer:
                    marketIconPath = resourcesRoot + "appStore";
                    break;
            }

            if (!string.IsNullOrEmpty(marketIconPath))
            {
                Sprite marketSprite = Resources.Load<Sprite>(marketIconPath);

                if (marketSprite)
                {
                    GameObject marketIconObj = CanvasConstructor.AddObject("MarketIcon", marketInfoRect, new Vector4(0, 0, 1, 1), new Rect(0, 0, 40, 0), 0.5f, 0.5f);
                    Image marketIconImg = marketIconObj.AddComponent<Image>();
                    marketIconImg.preserveAspect = true;
                    marketIconImg.sprite = marketSprite;

                    string marketStr = null;

                    switch (EditorOBTAVELSettings.GetTargetPlatform())
                    {
                        case RuntimePlatform.Android:
                            marketStr = "Google Play";
                            break;
                        case RuntimePlatform.IPhonePlayer:
                            marketStr = "App Store";
                            break;
                    }

                    if (!string.IsNullOrEmpty(marketStr))
                    {
                        var marketText = CanvasConstructor.AddText(marketInfoRect, Vector4.zero, new Rect(0, 0, 140, 0), 0.5f, 0.5f);
                        marketText.color = Color.white;
                        marketText.text = marketStr;
                        marketText.resizeTextMaxSize = 23;
                        marketText.alignment = TextAnchor.LowerLeft;
                    }
                }
            }

            // Placed 70 left and 20 down from the panel's top-right corner; DOMoveInstallButton
            // returns it here when closing the end card.
            GameObject btnInstObj = CanvasConstructor.AddObject("InstallBtn", bottomPanelRect, out installButtonRect, Vector4.one, new Rect(-70, -20, instalBtnSize, instalBtnSize), 0.5f, 0.5f);
            Image btnImage = btnInstObj.AddComponent<Image>();
            btnImage.preserveAspect = true;
            btnImage.sprite = Resources.Load<Sprite>(resourcesRoot + "installIcon");
            btnInstObj.AddComponent<PointerClickHandler>().OnClick(clickAction);

            if (staticMode)
            {
                ShowPromoAnimation();
            }
            else
            {
                bottomPanelDelay = DelayedCallHandler.Invoke(this, HideInfoGroup, 3f, true, true);
            }
        }

        /// <summary>
        /// Negative values are never passed in while counting down, because MoveNext calls this
        /// before decrementing.
        /// </summary>
        void UpdateTimer()
        {
            if (secondsLeft == 0)
                closeTimer.text = "X";
            else
                closeTimer.text = secondsLeft.ToString();
        }

        void MuteToggle(PointerEventData data = null)
        {
            // Track 0 is the only audio track handled. The indicator shows the sound-on sprite, so
            // it is visible while unmuted.
            bool mute = !handler.GetDirectAudioMute(0);
            handler.SetDirectAudioMute(0, mute);
            muteButtonIndicatorObj.SetActive(!mute);
        }

        void PressClose(PointerEventData data = null)
        {
            // Ignored while the countdown runs; only -1 or below lets it act.
            if (secondsLeft > -1 || disposed) return;

            if (staticMode)
            {
                closedAction?.Invoke();
            }
            else
            {
                // Seeking to the last frame ends the video at once. Players that can't seek are
                // muted and run at 25× so they reach the end quickly.
                if (handler.canSetTime)
                {
                    handler.time = handler.frameCount / handler.frameRate;
                }
                else
                {
                    if (handler.canSetPlaybackSpeed)
                    {
                        handler.SetDirectAudioVolume(0, 0);
                        handler.playbackSpeed = 25;
                    }
                }

                // The end card is shown immediately, without waiting for the player to report the
                // end.
                OnVideoCompleted();

                // Re-arms a one-second lockout so the same tap burst can't also close the end
                // card.
                secondsLeft = 1;
            }
        }

        /// <summary>
        /// Needs closeButton to exist. Reuses the promo image if it was built before, otherwise
        /// reads it from the cached file.
        /// </summary>
        public void ShowPromoAnimation()
        {
            closeButton.StopAllCoroutines();

            if (promoImage)
            {
                closeButton.StartCoroutine(DOAlpha(promoImage, 1f, openInterDuration));
                // Re-enables taps on a promo image that RestartVideo made click-through.
                promoImage.raycastTarget = true;
            }
            else
            {
                // The promo image is read from cache only when its status is OK; if it is missing
                // or unreadable, the ad goes on without it.
                if (cachedApp.imageStatus == System.Net.HttpStatusCode.OK)
                {
                    try
                    {
                        Texture2D texture = Utils.CreateTexture2D(File.ReadAllBytes(cachedApp.GetImagePath()));

                        if (texture)
                        {
                            GameObject imageObj = promoRect.gameObject;
                            promoImage = imageObj.AddComponent<Image>();
                            promoImage.preserveAspect = true;

                            // The image starts fully transparent and fades in over
                            // openInterDuration.
                            promoImage.color = new Color(1, 1, 1, 0);
                            int width = texture.width;
                            int height = texture.height;

                            promoImage.sprite = Sprite.Create(texture, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));

                            AspectRatioFitter fitter = imageObj.AddComponent<AspectRatioFitter>();
                            // The fitter resizes promoRect to the image aspect inside the root.
                            fitter.aspectRatio = width / (float)height;
                            fitter.aspectMode = AspectRatioFitter.AspectMode.FitInParent;

                            closeButton.StartCoroutine(DOAlpha(promoImage, 1f, openInterDuration));
                        }
                    }
                    catch (Exception e)
                    {
                        Utils.LogException(e, "Load icon from cache");
                    }
                }
            }

            // OpenInterAnimation runs next frame and reads promoRect's size.
            NextFrameCall.Add(OpenInterAnimation);
        }

        /// <summary>
        /// Opens the end card by growing the panel and moving the install button.
        /// </summary>
        void OpenInterAnimation()
        {
            bool promoEnabled = promoImage;

            var canvasSize = ServiceContainer.canvas.sizeDelta;
            bool isPortrait = canvasSize.y > canvasSize.x;

            // In portrait, promoRect stretches over the root, so its negative sizeDelta.y is the
            // height the fitted image leaves free. Example: a 1080×1920 canvas with a 16:9 image
            // gives a fitted height of 607.5, sizeDelta.y of −1312.5, and a panel of 1312.5.
            // Otherwise the panel takes 40% of canvas height.
            float bottomPanelHeight = isPortrait && promoEnabled ? -promoRect.sizeDelta.y : canvasSize.y * 0.4f;

            if (!isPortrait)
            {
                if (restartButtonRect)
                {
                    // Example: a 1920×1080 canvas with no promo puts the button at y = 1080 × 0.3
                    // × 0.5 = 162.
                    float y = (canvasSize.y * 0.3f + (promoEnabled ? promoRect.sizeDelta.y : 0)) * 0.5f;
                    restartButtonRect.anchoredPosition = new Vector2(0, y);
                }
            }

            closeButton.StartCoroutine(DOSizeBottomPanel(true, bottomPanelHeight));
            closeButton.StartCoroutine(DOMoveInstallButton(true, bottomPanelHeight));
        }

        /// <summary>
        /// Tweens the panel height and keeps the name and market rows sized to it. The right inset
        /// swaps between the install button size and 10.
        /// </summary>
        IEnumerator DOSizeBottomPanel(bool visible, float height)
        {
            float rightOffset = visible ? instalBtnSize : 10;
            float targetRightOffset = visible ? 10 : instalBtnSize;

            // The speed is chosen so the height reaches its target in openInterDuration: 170 to
            // 1312.5 is 1142.5 / 0.7 ≈ 1632 units per second. The loop ends because MoveTowards
            // lands exactly on the target.
            float multiplierPanelHeigh = 1f / openInterDuration * Mathf.Abs(bottomPanelRect.sizeDelta.y - height);

            while (bottomPanelRect.sizeDelta.y != height)
            {
                float delta = Time.unscaledDeltaTime;

                float leftOffset = Mathf.MoveTowards(bottomPanelRect.sizeDelta.y, height, delta * multiplierPanelHeigh);

                bottomPanelRect.sizeDelta = new Vector2(0, leftOffset);

                rightOffset = Mathf.MoveTowards(rightOffset, targetRightOffset, delta * multiplierPanelHeigh);

                // Text starts 10 left of the panel height, matching the icon, whose width tracks
                // the height.
                leftOffset -= 10;
                marketInfoRect.anchoredPosition = new Vector2(leftOffset, 10);
                marketInfoRect.sizeDelta = new Vector2(-leftOffset - rightOffset, marketInfoRect.sizeDelta.y);

                if (nameRect)
                {
                    nameRect.anchoredPosition = new Vector2(leftOffset, -10);
                    nameRect.sizeDelta = new Vector2(-leftOffset - rightOffset, nameRect.sizeDelta.y);
                }

                yield return null;
            }

            // The restart button appears only after the end card is fully open.
            if (visible && restartButtonRect)
                restartButtonRect.gameObject.SetActive(visible);
        }

        public IEnumerator DOMoveInstallButton(bool enable, float panelHeight)
        {
            float finalLeftOffset = panelHeight - 10;
            Vector2 targetBtnPos = new Vector2(finalLeftOffset * 0.5f, -15);

            // Changing anchors moves the button visually, so its world position is saved and
            // restored after the change.
            Vector2 tempPos = installButtonRect.position;

            if (enable)
            {
                installButtonRect.anchorMin = new Vector2(0.5f, 0.5f);
                installButtonRect.anchorMax = new Vector2(0.5f, 0.5f);

                targetBtnPos = new Vector2(finalLeftOffset * 0.5f, -15);
            }
            else
            {
                installButtonRect.anchorMin = Vector2.one;
                installButtonRect.anchorMax = Vector2.one;

                targetBtnPos = new Vector2(-70, -20);
            }

            installButtonRect.position = tempPos;

            // One frame lets the new anchors settle before anchoredPosition is read in the new
            // frame of reference.
            yield return null;

            tempPos = installButtonRect.anchoredPosition;

            // The speed covers the distance in openInterDuration and uses unscaled time, so the
            // move also plays while Time.timeScale is 0.
            float multiplierPositionBtn = 1f / openInterDuration * Vector2.Distance(tempPos, targetBtnPos);

            while (tempPos != targetBtnPos)
            {
                float delta = Time.unscaledDeltaTime;
                tempPos = Vector2.MoveTowards(tempPos, targetBtnPos, delta * multiplierPositionBtn);

                installButtonRect.anchoredPosition = tempPos;

                yield return null;
            }
        }

        /// <summary>
        /// Constant-rate fade: 0 to 1 over 0.7 s moves about 1.43 alpha per second.
        /// </summary>
        public IEnumerator DOAlpha(Image target, float alpha, float duration)
        {
            Color currColor = target.color;

            float multiplier = 1f / duration * Math.Abs(currColor.a - alpha);

            while (currColor.a != alpha)
            {
                currColor.a = Mathf.MoveTowards(currColor.a, alpha, Time.unscaledDeltaTime * multiplier);
                target.color = currColor;

                yield return null;
            }
        }

        /// <summary>
        /// Waits one real second per countdown step; after the countdown (below 0) it yields null,
        /// so progress updates every frame.
        /// </summary>
        object IEnumerator.Current
        {
            get { return secondsLeft < 0 ? null : new WaitForSecondsRealtime(1); }
        }

        /// <summary>
        /// Stops the coroutine once disposed; otherwise it always continues.
        /// </summary>
        bool IEnumerator.MoveNext()
        {
            if (disposed) return false;

            if (!staticMode)
            {
                // Progress is elapsed time over total length: 4 s at 30 fps of 240 frames gives
                // 0.5.
                float progress = (float)handler.time * handler.frameRate / handler.frameCount;
                progressRect.anchorMax = new Vector2(progress, 0);
            }

            // At 0 the timer shows "X", close is enabled and the count drops to -1.
            if (secondsLeft == 0)
            {
                UpdateTimer();
                closeButton.enabled = true;
                secondsLeft--;
            }
            else if (secondsLeft > 0)
            {
                UpdateTimer();
                closeButton.enabled = false;
                secondsLeft--;
            }
            return true;
        }

        /// <summary>
        /// Cancels any running fade and pending hide, then fades in. Raycasts are blocked so the
        /// panel's buttons take taps; in video mode it hides again after 5 seconds.
        /// </summary>
        public void ShowInfoGroup()
        {
            CoroutineHandler.Stop(visibleInfoGroupAction);
            CoroutineHandler.Stop(bottomPanelDelay);
            infoGroup.blocksRaycasts = true;
            visibleInfoGroupAction = CoroutineHandler.Start(Utils.FadeAction(infoGroup, 1f, 0.5f));

            if (!staticMode)
                bottomPanelDelay = DelayedCallHandler.Invoke(this, HideInfoGroup, 5f, true, true);
        }

        /// <summary>
        /// Does nothing once disposed or on the end card. Raycasts stop at once, so taps during the
        /// fade reach the video and call TapOnVideo.
        /// </summary>
        public void HideInfoGroup()
        {
            if (disposed || staticMode) return;

            CoroutineHandler.Stop(visibleInfoGroupAction);
            CoroutineHandler.Stop(bottomPanelDelay);
            infoGroup.blocksRaycasts = false;
            visibleInfoGroupAction = CoroutineHandler.Start(Utils.FadeAction(infoGroup, 0f, 1f));
        }

        /// <summary>
        /// Required by IEnumerator; the countdown can't be rewound.
        /// </summary>
        public void Reset() { }
    }
}
