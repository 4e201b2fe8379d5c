/*
 * Camera follower driven by two loops that reschedule themselves with Invoke every physics step:
 * one keeps the camera at least 2 units ahead of the main player on x, the other eases it
 * vertically toward the player and shifts the parallax by the same step. Both loops stop once the
 * game has ended, and MainPlayer must be set before either starts.
 */
using DG.Tweening;
using UnityEngine;

public class CameraControl : MonoBehaviour
{
    public static CameraControl Instance;
    PlayGroundControl playGroundControl;

    [SerializeField] int topLimit;
    [SerializeField] float UP_distanceToReaction = 1;
    [SerializeField] float DOWN_distanceToReaction = 1;
    [SerializeField] float UP_MoveSpeed, DOWN_MoveSpeed;
    Paralax paralax;


    GameObject mainPlayer;


    Camera thisCamera;
    float defaultOrtoSize;

    Tween moveCameraTween;
    Tween moveBackgroundCameraTween;
    public GameObject MainPlayer
    {
        set { mainPlayer = value; }
        get { return mainPlayer; }
    }
    void Awake()
    {
        Instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        paralax = Paralax.Instance;
        thisCamera = GetComponent<Camera>();
        defaultOrtoSize = thisCamera.orthographicSize;
        playGroundControl = PlayGroundControl.Instance;
    }

    float startCameraPos, standartYbackGroundCamera;

    public void StartMoveOnX()
    {
        MoveOnX();
    }

 
    void MoveOnX()
    {
        if (playGroundControl.IsEndGame)
            return;
        // The camera only moves forward on x: it snaps ahead when the player comes within 2 units
        // and never pulls back.
        if (transform.position.x < mainPlayer.transform.position.x + 2f)
        {
            float newPosX = mainPlayer.transform.position.x + 2f;
            Vector3 pos = new Vector3(newPosX, transform.position.y, transform.position.z);
            transform.position = pos;
        }

        Invoke("MoveOnX", Time.fixedDeltaTime);
    }

    public void BindingToPlayer()
    {
        if (playGroundControl != null)
            if (playGroundControl.IsEndGame)
                return;
        // While paused the loop keeps rescheduling but leaves the camera still.
        if (!playGroundControl.IsPause())
            MoveCHeck();
        
        Invoke("BindingToPlayer", Time.fixedDeltaTime);
    }

    void MoveCHeck()
    {
        if (transform.position.y < mainPlayer.transform.position.y - UP_distanceToReaction)
        {
            MoveOnY(mainPlayer.transform.position.y + UP_distanceToReaction, UP_MoveSpeed);
        }
        else if (transform.position.y > mainPlayer.transform.position.y + DOWN_distanceToReaction)
        {
            // Downward catch-up is skipped at or below y 0.8, which sets a floor on the camera's
            // descent.
            if (transform.position.y > 0.8f)
                MoveOnY(mainPlayer.transform.position.y + 3f, DOWN_MoveSpeed);
        }
    }


    void MoveOnY(float yPos, float speed)
    {
        // The step is proportional to the gap: 4 units behind the target, with fixedDeltaTime 0.02
        // and speed 5, gives 0.4 units this tick, so the camera slows as it closes in.
        float stepY = (yPos - transform.position.y) * Time.fixedDeltaTime * speed;
        transform.Translate(Vector3.up * stepY);
        paralax.Move(stepY);
    }

    void MoveOnY(Transform camera, Tween tween, float cameraPosY, float time)
    {
        tween = camera.DOMoveY(cameraPosY, time).SetEase(Ease.Linear);
    }

}
