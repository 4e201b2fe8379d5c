/*
 * Keeps the tutorial camera following the player. A horizontal loop snaps the camera so it is
 * never more than 2 units behind the player's x. A vertical loop eases this camera and the
 * background camera toward the player's height whenever the player leaves a dead zone. Both loops
 * reschedule themselves with Invoke every fixed timestep and stop once the tutorial manager
 * reports the end of the tutorial. MainPlayer must be set, and Start must have cached the manager,
 * before either loop is started.
 */
using UnityEngine;
using DG.Tweening;

public class CameraOnTutorial : MonoBehaviour {

	public static CameraOnTutorial Instance;

	[SerializeField]
	private Transform backGroundCameraObj;
	[SerializeField]
	private Camera backGroundCamera;
	private GameObject mainPlayer;

	[SerializeField]
	private int topLimit;

	[SerializeField]
	private float UP_distanceToReaction;
	[SerializeField]
	private float DOWN_distanceToReaction;

	[SerializeField]
	private float UP_MoveSpeed;
	[SerializeField]
	private float DOWN_MoveSpeed;

	TutorialRunnerManager tutorialRunnerManager;

	private Camera thisCamera;
	private float defaultOrtoSize;

	private Tween moveCameraTween;
	private Tween moveBackgroundCameraTween;

	private float startCameraPos;

	private float standartYbackGroundCamera;

	public GameObject MainPlayer {
		get {
			return mainPlayer;
		}
		set {
			mainPlayer = value;
		}
	}

	void Awake () {
		Instance = this;
	}

	void Start () {
		thisCamera = GetComponent<Camera>();
		defaultOrtoSize = thisCamera.orthographicSize;

		tutorialRunnerManager = TutorialRunnerManager.Instance;
	}

	public void StartMoveOnX() {
		MoveOnX();
	}

	private void MoveOnX() {
		if (tutorialRunnerManager.IsEndTutorial)
			return;
		// The camera only ever moves forward: with the player at x=10, a camera at 11 jumps to 12,
		// while a camera at 13 stays put.
		if (transform.position.x < mainPlayer.transform.position.x + 2)
        {
			float xPos = mainPlayer.transform.position.x + 2;
			Vector3 newPos= new Vector3(xPos, transform.position.y, transform.position.z);
			transform.position = newPos;
		}
		// Each call to StartMoveOnX begins its own self-rescheduling chain, so starting it twice
		// runs two loops at once.
		Invoke("MoveOnX",Time.fixedDeltaTime);
	}

	public void BindingToPlayer() {
		if (tutorialRunnerManager.IsEndTutorial)
			return;

		// While paused the loop keeps rescheduling itself but leaves the camera where it is.
		if (!tutorialRunnerManager.IsPause)
			MoveCHeck();
		Invoke("BindingToPlayer", Time.fixedDeltaTime);
	}

	private void MoveCHeck() {
		// With UP_distanceToReaction=2 and the player at y=5, a camera below 3 moves toward a
		// target of 7.
		if (transform.position.y < mainPlayer.transform.position.y - UP_distanceToReaction)
		{
			MoveOnY(mainPlayer.transform.position.y + UP_distanceToReaction,UP_MoveSpeed);
		}else if (transform.position.y > mainPlayer.transform.position.y + DOWN_distanceToReaction)
		{
			// The camera moves down only while it is above 0.8, and then toward player y + 3.
			// DOWN_distanceToReaction only decides when this branch triggers.
			if(transform.position.y > 0.8f)
			MoveOnY(mainPlayer.transform.position.y + 3, DOWN_MoveSpeed);
		}
	}

	private void MoveOnY(float yPos, float speed) {
		CameraMove(transform, yPos, speed);
		// The background camera gets the same target and speed, but its step is computed from its
		// own current y.
		CameraMove(backGroundCameraObj, yPos, speed);
	}


	private void CameraMove(Transform camera, float yPos, float speed) {
		float step;
		// The camera covers a fixed fraction of the remaining gap on each call. With a gap of 4, a
		// fixedDeltaTime of 0.02 and a speed of 5, the step is 0.4, so the gap shrinks
		// geometrically and is not overshot while fixedDeltaTime*speed < 1.
		step = (yPos - camera.position.y) * Time.fixedDeltaTime * speed;
		camera.Translate(Vector3.up * step);
	}


	private void MoveOnY(Transform camera, Tween tween, float cameraPosY, float time) {
		tween = camera.DOMoveY(cameraPosY, time).SetEase(Ease.Linear);
	}
}
