/*
 * Runs a minecart obstacle: it sets up its idle state, then on a collision or on being destroyed
 * it plays the "Crash" animation, turns the collider off, hides the smoke and plays a sound. Pause
 * and Play freeze or resume the Spine animation, and the destroy path also spawns a booster.
 */
using UnityEngine;
using OBTAVEL;

public class Minecart : StaticObstacle
{
	[SerializeField]
	private Spine.Unity.SkeletonAnimation mainAnimation;

	[SerializeField]
	private Renderer rend;

	[SerializeField]
	private GameObject smoke;

	public override void ReactionToCollision(GameObject contactPlayer)
	{
		ColliderActive(false);
		mainAnimation.state.SetAnimation(0, "Crash", false);
		// This call passes no argument, so the base method gets its default null player and only
		// sets isReaction.
		base.ReactionToCollision();
		smoke.SetActive(false);
		AudioController.PlaySound("Kystu");
	}

	public override void DestroyObstacle()
	{
		base.DestroyObstacle();
		smoke.SetActive(false);
		mainAnimation.state.SetAnimation(0, "Crash", false);
		ColliderActive(false);
		IsReactionCheck();
		// The spawn point is the renderer's right edge and a quarter of its full height above the
		// pivot. For example, a cart at (10, 2) with extents (1, 0.8) gives (11, 2.4).
		float x = transform.position.x + rend.bounds.extents.x;
		float y = transform.position.y + rend.bounds.extents.y * 0.5f;
		Vector3 pos = new Vector3(x, y, transform.position.z);
		AudioController.PlaySound("Kystu");
		BoosterInit(pos);
	}

	private void ColliderActive(bool active)
	{
		colliderObstacle.enabled = active;
	}

	protected override void Pause()
	{
		mainAnimation.state.TimeScale = 0f;
	}

	protected override void Play()
	{
		mainAnimation.state.TimeScale = 1f;
	}

	/// <summary>
	/// Obstacle.OnEnable calls this on every enable except the first, so a reused cart gets its
	/// collider, smoke and looping "Idle" back.
	/// </summary>
	protected override void InitState()
	{
		ColliderActive(true);
		smoke.SetActive(true);
		mainAnimation.state.SetAnimation(0, "Idle", true);
	}
}
