/*
 * Base behaviour for pooled obstacles. While enabled it subscribes to the global pause and play
 * events. It grabs its collider on the first enable and calls InitState on every enable after
 * that. Destroying it sends a pooled energy effect flying, and when the effect arrives it reports
 * a hit to PlayGroundControl. Disabling it also turns off the whole object, which for Hanging
 * obstacles is the parent.
 */
using DG.Tweening;
using UnityEngine;

public class Obstacle : MonoBehaviour
{
	public enum Definition
	{
		Dymamic = 0,
		Static = 1,
		Hanging = 2
	}

	[SerializeField]
	private Definition obstacleDefinition;

	private bool thisDisactive;

	protected Tween actionWaitTween;

	protected Tween moveTween;

	private Tween disappearanceTween;

	[SerializeField]
	protected float disappearanceTime = 0.2f;

	protected bool isReaction;

	protected bool isDissable;

	protected Transform firstParent;

	private Pool energyEffectsPool;

	private RewartEnergyEffect rewartEnergyEffect;

	protected PlayGroundControl playGroundControl;

	protected Collider2D colliderObstacle;

	protected bool isFirstEnable = true;

	public static float timeRate = 1f;

	public Definition ObstacleDefinition
	{
		get
		{
			return obstacleDefinition;
		}
	}

	protected virtual void Start()
	{
		energyEffectsPool = PoolManager.GetPoolByName("EnergyEffectPool");
		rewartEnergyEffect = RewartEnergyEffect.Instance;
		playGroundControl = PlayGroundControl.Instance;
	}

	/// <summary>
	/// These flags are reset on every enable because pooled obstacles are reused.
	/// </summary>
	protected virtual void OnEnable()
	{
		isReaction = false;
		isDissable = false;
		thisDisactive = false;
		PlayGroundControl.OnPause += Pause;
		PlayGroundControl.OnPlay += Play;
		if (isFirstEnable)
		{
			isFirstEnable = false;
			colliderObstacle = GetComponent<Collider2D>();
		}
		else
		{
			InitState();
		}
	}

	/// <summary>
	/// The events are unsubscribed here so disabled pooled objects don't react to pause or play.
	/// </summary>
	protected virtual void OnDisable()
	{
		PlayGroundControl.OnPause -= Pause;
		PlayGroundControl.OnPlay -= Play;
		DisableThis();
	}

	protected virtual void Pause()
	{
	}

	protected virtual void Play()
	{
	}

	protected virtual void InitState()
	{
	}

	public virtual void ReactionToCollision(GameObject contactPlayer = null)
	{
		isReaction = true;
	}

	/// <summary>
	/// The pooled effect starts at the obstacle's position, and RewartEnergyEffect's completion
	/// callback triggers HitOnMonsterReaction.
	/// </summary>
	private void EnergyEffect()
	{
		GameObject pooledObject = energyEffectsPool.GetPooledObject();
		pooledObject.transform.position = transform.position;
		pooledObject.SetActive(true);
		rewartEnergyEffect.Move(pooledObject, delegate
		{
			EnergyVisualization();
		});
	}

	private void EnergyVisualization()
	{
		playGroundControl.HitOnMonsterReaction();
	}

	public virtual void DestroyObstacle()
	{
		isDissable = true;
		EnergyEffect();
	}

	/// <summary>
	/// This does nothing unless a collision reaction has already happened; then it hides the given
	/// object and kills both the movement and wait tweens.
	/// </summary>
	protected void IsReactionCheck(GameObject stopperObj)
	{
		if (isReaction)
		{
			stopperObj.SetActive(false);
			TweenController.TweenKill(moveTween);
			TweenController.TweenKill(actionWaitTween);
		}
	}

	/// <summary>
	/// The thisDisactive guard keeps the work from repeating until the next OnEnable clears it. A
	/// Hanging obstacle turns off its parent instead of itself.
	/// </summary>
	private void DisableThis()
	{
		if (!thisDisactive)
		{
			thisDisactive = true;
			if (FindType() == (int)Definition.Hanging)
			{
				transform.parent.gameObject.SetActive(false);
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
	}

	public int FindType()
	{
		return (int)obstacleDefinition;
	}
}
