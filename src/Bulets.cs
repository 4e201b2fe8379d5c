/*
 * Moves a projectile along its local right axis each physics step and checks a short line segment
 * near it for colliders on the chosen layers. On a hit, the virtual HitReaction takes an impact
 * effect from the pool named after the bullet type plus "Hit", places it at the bullet and stops
 * movement. After one second it deactivates both the effect and the bullet. Pause and Play freeze
 * and resume the trails, and OnEnable resets the movement and trail state when the object is
 * reused.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;

public class Bulets : MonoBehaviour
{
    #region SETUP

    [SerializeField]
    protected BulletsType type;

    [SerializeField]
    private TrailRenderer trail;

    [SerializeField]
    private ParticleSystem particleTrail;

    /// <summary>
    /// Start multiplies this by fixedDeltaTime, so the inspector value is per second and the field
    /// then holds distance per step. For example, 10 with a 0.02 step gives 0.2.
    /// </summary>
    [SerializeField]
    protected float speed;

    [SerializeField]
    protected float rightDestroyPos;

    [SerializeField]
    private ParticleSystem.MinMaxGradient particleColor;

    private GameObject hitEffect;

    private Pool hitEffectsPool;
    #endregion SETUP

    #region parameters

    [Header("=================== RAY PARAMETS ===================")]
    [SerializeField]
    protected LayerMask targetLayers;

    [SerializeField]
    protected float heightRay;

    [SerializeField]
    protected float widthRay;

    /// <summary>
    /// Index 0 is the x offset and index 1 the y offset of the ray start from the bullet, so at
    /// least two entries are needed.
    /// </summary>
    [SerializeField]
    protected float[] startPositions;

    #endregion parameters

    protected bool isPause;

    /// <summary>
    /// Restored to the trail on each enable; Start and Pause refresh it from the trail.
    /// </summary>
    private float defaultTime = 0.25f;

    #region INITIALIZE

    protected void Start()
    {
        defaultTime = trail.time;
        speed *= Time.fixedDeltaTime;
        // For example, type Blue looks up the pool "BlueHit".
        hitEffectsPool = PoolManager.GetPoolByName(type.ToString() + "Hit");
    }

    protected virtual void OnEnable()
    {
        isPause = false;
        trail.time = defaultTime;
        trail.Clear();
    }

    protected virtual void OnDisable()
    {
    }

    protected void Pause()
    {
        isPause = true;
        defaultTime = trail.time;
        trail.DOPause();
        particleTrail.Pause();
    }

    protected void Play()
    {
        isPause = false;
        trail.DOPlay();
        particleTrail.Play();
    }

    #endregion INITIALIZE

    #region RAY

    private void ContactRay()
    {
        Vector3 rayStart = new Vector3(transform.position.x + startPositions[0], transform.position.y + startPositions[1], transform.position.z);
        // The segment ends widthRay to the right of and heightRay above its start.
        Vector3 rayEnd = new Vector3(rayStart.x + widthRay, rayStart.y + heightRay, rayStart.z);

        AttackRaycast(rayStart, rayEnd);
    }

    private void AttackRaycast(Vector3 startPos, Vector3 targetPosition)
    {
        RaycastHit2D hit = Physics2D.Linecast(startPos, targetPosition, targetLayers);
        Debug.DrawLine(startPos, targetPosition, Color.red);
        HitCHeck(hit);
    }

    private void HitCHeck(RaycastHit2D hit)
    {
        // RaycastHit2D converts to true only when a collider was hit.
        if (hit == true)
        {
            HitReaction(hit);
        }
    }

    protected virtual void HitReaction(RaycastHit2D hit)
    {
        hitEffect = hitEffectsPool.GetPooledObject();
        hitEffect.transform.position = transform.position;
        hitEffect.SetActive(true);
        // Stops FixedUpdate from moving or casting again while the effect runs.
        isPause = true;

        DOVirtual.DelayedCall(1, () =>
        {
            hitEffect.SetActive(false);
            hitEffect = null;
            gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Shows the effect but leaves the bullet active; only the effect is hidden after one second.
    /// </summary>
    protected void HitReaction()
    {
        GameObject hitEffect = hitEffectsPool.GetPooledObject();
        hitEffect.transform.position = transform.position;
        hitEffect.SetActive(true);
        isPause = true;

        DOVirtual.DelayedCall(1, () =>
        {
            hitEffect.SetActive(false);
        });
    }

    protected virtual void FixedUpdate()
    {
        if (!isPause)
        {
            // Translate defaults to local space, so the bullet follows its own rotation.
            transform.Translate(Vector3.right * speed);
            ContactRay();
        }
    }

    #endregion RAY

    protected enum BulletsType
    {
        Blue,
        Orange,
        Pink,
        Yellow,
        Green
    }
}
