/*
 * Pulls a pickup toward a target transform while it is active. The pull runs as a
 * self-rescheduling Invoke loop, once per fixed time step. It registers with a PlatformsControl
 * and with PlayGroundControl lists, and leaves them when disabled. Once the game ends, it goes
 * back to its starting parent and local position with a tween.
 */
using DG.Tweening;
using UnityEngine;

public class MonetControl : MonoBehaviour
{
	public static MonetControl Instance;

	[SerializeField]
	private float timeMoveToInitPos;

	private PlayGroundControl playGroundControl;

	private PlatformsControl _platformScript;

	private float _magnetPower;

	private Transform pers;

	private Transform initParent;

	private Vector3 initLocalPos;

	private Tween moveTween;

	private bool initMoving;

	private bool disableCHeck;

	public PlatformsControl platformScript
	{
		get
		{
			return _platformScript;
		}
		set
		{
			_platformScript = value;
		}
	}

	public float magnetPower
	{
		get
		{
			return _magnetPower;
		}
		set
		{
			_magnetPower = value;
		}
	}

	private void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
		playGroundControl = PlayGroundControl.Instance;
		// The power is scaled by fixedDeltaTime because MoveToPers runs once per fixed step rather
		// than once per second.
		_magnetPower = playGroundControl.MagnetPower * Time.fixedDeltaTime;
	}

	public void ReactionToCollision()
	{
		if (_platformScript != null)
		{
			_platformScript.RemoveBooster(gameObject);
		}
		gameObject.SetActive(false);
	}

	/// <summary>
	/// The parent and local position saved here are the place InitCondition tweens back to.
	/// </summary>
	private void OnEnable()
	{
		Instance = this;
		disableCHeck = false;
		initParent = transform.parent;
		initLocalPos = transform.localPosition;
	}

	/// <summary>
	/// Setting disableCHeck makes a pending MoveToPers call stop: it neither moves, reschedules nor
	/// starts the tween home.
	/// </summary>
	private void OnDisable()
	{
		disableCHeck = true;
		pers = null;
		if (initMoving)
		{
			TweenController.TweenKill(moveTween);
		}
		// The object is removed from whichever of the two registries holds it, and the first list
		// is checked before the second.
		if (playGroundControl.MonetCntrl.Contains(this))
		{
			playGroundControl.ActiveMonet.Remove(gameObject);
			playGroundControl.MonetCntrl.Remove(this);
		}
		else if (playGroundControl.IsMoveMonetsControls.Contains(this))
		{
			playGroundControl.IsMoveMonetsControls.Remove(this);
		}
	}

	private void InitCondition()
	{
		transform.parent = initParent;
		initMoving = true;
		moveTween = transform.DOLocalMove(initLocalPos, timeMoveToInitPos).OnComplete(delegate
		{
			initMoving = false;
		});
	}

	public void StartMoveToPers(Transform persTransf)
	{
		pers = persTransf;
		MoveToPers();
	}

	public void ChangeMoveTarget(Transform persTransf)
	{
		if (persTransf != null)
		{
			pers = persTransf;
		}
	}

	/// <summary>
	/// When the game is not over, this reschedules itself even while paused or with no target, so
	/// movement picks up again without a new start.
	/// </summary>
	private void MoveToPers()
	{
		if (!playGroundControl.IsEndGame && !disableCHeck)
		{
			if (pers != null && !playGroundControl.IsPause())
			{
				Vector3 target = new Vector3(pers.position.x, pers.position.y + 1f, transform.position.z);
				transform.position = Vector3.Lerp(transform.position, target, SpeedCalculate());
			}
			Invoke("MoveToPers", Time.fixedDeltaTime);
		}
		else if (!disableCHeck)
		{
			InitCondition();
		}
	}

	/// <summary>
	/// The lerp step is magnetPower divided by the horizontal distance, so the pickup closes in
	/// faster as it nears the target. With power 0.1 at distance 2 the step is 0.05, or 0.09 with
	/// the 1.8 boost when the pickup is left of the target. Vector3.Lerp clamps values above 1,
	/// which snaps it onto the target.
	/// </summary>
	private float SpeedCalculate()
	{
		float lerpFraction;
		if (transform.position.x < pers.position.x)
		{
			lerpFraction = _magnetPower / XDistanceToPers() * 1.8f;
		}
		else
		{
			lerpFraction = _magnetPower / XDistanceToPers();
		}
		return lerpFraction;
	}

	private float XDistanceToPers()
	{
		return Mathf.Abs(transform.position.x - pers.position.x);
	}

	private void ResetInitMoving()
	{
		initMoving = false;
	}
}
