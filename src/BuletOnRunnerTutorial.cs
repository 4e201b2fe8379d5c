using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Tutorial bullet: the OnEnable and OnDisable overrides replace the base behaviour on enable and
/// disable; OnEnable only lets a bullet frozen by its last hit move again.
/// </summary>
public class BuletOnRunnerTutorial : BuletOnRunner
{
	void Start()
	{
		// Converts speed into a per-fixed-step distance, so it must run only once per instance.
		speed *= Time.fixedDeltaTime;
	}

	protected override void OnEnable() {
		isPause = false;
	}

	protected override void OnDisable() {
		
	}

	/// <summary>
	/// Assumes every hit collider has an ObstacleOnTutorial. The bullet freezes and is returned
	/// after one second so the hit stays visible.
	/// </summary>
	protected override void HitReaction(RaycastHit2D hit) {
		hit.collider.gameObject.GetComponent<ObstacleOnTutorial>().DestroyObstacle(transform.position);
		isPause = true;
		DOVirtual.DelayedCall(1, () => { gameObject.SetActive(false); });
	}

	protected override void FixedUpdate()
	{
		BaseFixedUpdate();
	}
}
