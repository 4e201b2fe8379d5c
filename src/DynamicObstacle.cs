/*
 * Base for moving obstacles. It adds a speed that slow motion can scale and restore, and it stores
 * the camera's x at Start and in InitState as disabledPosX, the point subclasses compare against
 * to deactivate. It also holds a fail flag.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.Serialization;

public class DynamicObstacle : Obstacle 
{
    [SerializeField]
    protected float speed;
    [SerializeField]
    protected SkeletonAnimation obstacleAnimation;
    [FormerlySerializedAs("yStepPosition")]
    [SerializeField]
    private float _yFactorOnLocation;
    public float yFactorOnLocation => _yFactorOnLocation;

    protected float normalSpeed;
    protected float disabledPosX;
    protected bool isFail;

    protected override void Start()
    {
        base.Start();
        disabledPosX = CameraControl.Instance.transform.position.x;
    }

    protected override void InitState()
    {
        disabledPosX = CameraControl.Instance.transform.position.x;
    }

    public void SetSlowMotionSpeed(float decelerationForce)
    {
        // normalSpeed is overwritten on each call: speed 4 with factor 0.5 called twice gives 1,
        // and SetNormalSpeed then restores 2.
        normalSpeed = speed;
        speed *= decelerationForce;
    }

    public void SetNormalSpeed()
    {
        speed = normalSpeed;
    }
}
