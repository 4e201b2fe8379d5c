/*
 * Shows video clips through a RawImage and a set of frame images fading around a VideoPlayer.
 * NextVideo fades everything out over half of changeMovieTime, then swaps the clip and prepares
 * it, optionally moving to leftPosition. When preparation completes, the handler fades the image
 * in over 0.9 s and the frames over 0.2 s, then plays. SetVideo swaps and plays at once with no
 * fading. HideVideo fades out the same way and then deactivates the parent object. With
 * changeMovieTime 1, each fade-out takes 0.5 s.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class VideoController : MonoBehaviour
{
    [SerializeField] private float changeMovieTime;
    [SerializeField] private RawImage image;
    [SerializeField] private Image[] frameForVideo;
    [SerializeField] private Transform leftPosition;

    [SerializeField] private VideoPlayer videoPlayer;
    [SerializeField] private RenderTexture rendText;

    void Start()
    {
        // Release frees the render texture's contents before any clip plays.
        rendText.Release();
    }

    void OnEnable()
    {
        // Subscribed only while enabled, so a preparation that completes while the object is
        // disabled starts no fade or playback.
        videoPlayer.prepareCompleted += VideoPlayer_prepareCompleted;

    }

    void OnDisable()
    {
        videoPlayer.prepareCompleted -= VideoPlayer_prepareCompleted;
    }

    void VideoPlayer_prepareCompleted(VideoPlayer source)
    {
        image.DOFade(1, 0.9f).SetEase(Ease.Linear);
        FadeFrame(1, 0.2f, Ease.Linear);

        videoPlayer.Play();
    }
    
    
    public void SetVideo(VideoClip nextMovie)
    {
        videoPlayer.clip = nextMovie;

        videoPlayer.Play();
    }
        
    public void NextVideo(VideoClip nextMovie, bool isReversePos)
    {
        FadeFrame(0, changeMovieTime * 0.5f, Ease.Linear);
        image.DOFade(0, changeMovieTime * 0.5f).SetEase(Ease.Linear).OnComplete(() =>
        {
            videoPlayer.clip = nextMovie;
            // Playback starts from VideoPlayer_prepareCompleted, not here.
            videoPlayer.Prepare();

            if (isReversePos)
            {
                transform.position = leftPosition.position;
            }
        });
    }

    public void HideVideo()
    {
        FadeFrame(0, changeMovieTime * 0.5f, Ease.Linear);
        image.DOFade(0, changeMovieTime * 0.5f).SetEase(Ease.Linear).OnComplete(() =>
        {
            // Deactivates the parent object rather than this one.
            transform.parent.gameObject.SetActive(false);
        });
    }

    private void FadeFrame(float fade, float time, Ease ease = Ease.Linear)
    {
        for (int i = 0; i < frameForVideo.Length; i++)
        {
            frameForVideo[i].DOFade(fade, time).SetEase(ease);
        }
    }
}
