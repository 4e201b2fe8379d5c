/*
 * Flies the laser to the boss once enabled: X moves over the full time, while Y rises by
 * additional_Y in the first half and drops to the boss height in the second, and the beam scales
 * up alongside. Because both axes use the same time, the beam lands on the boss as the X move
 * completes, which shows the hit particles and ends the boss.
 */
using UnityEngine;
using DG.Tweening;

public class GyperLazer : MonoBehaviour
{
    public static GyperLazer Instance;
    [SerializeField] float time;
    [SerializeField] float scaleTime;
    [SerializeField] float additional_Y;
    [SerializeField] Ease easing_Y;
    [SerializeField] Ease easing_X;
    [SerializeField] Ease scaleEasing;
    [SerializeField] ParticleSystem hitParticle;
    Tween moveTween;
    float defaultTrailTime;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        Launch();
    }

    void Launch()
    {
        var pos = SuperBoss.Instance.bossPosition();
        Move_X(pos);
        Move_Y(pos);
        Scale();
    }

    void Move_X(Vector3 pos)
    {
        transform.DOMoveX(pos.x, time, false).SetEase(easing_X).OnComplete(() =>
        {
            hitParticle.gameObject.SetActive(true);
            SuperBoss.Instance.EndGame();
        });
    }

    void Move_Y(Vector3 pos)
    {
        transform.DOMoveY(transform.position.y + additional_Y, time * .5f, false).SetEase(easing_Y).OnComplete(() =>
        {
            transform.DOMoveY(pos.y, time * .5f, false).SetEase(easing_X);
        });
    }

    void Scale()
    {
        transform.DOScale(1, scaleTime).SetEase(scaleEasing);
    }
}
