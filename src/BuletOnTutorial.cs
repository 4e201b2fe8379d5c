/*
 * Bullet for the tutorial battle that pauses and resumes on the tutorial manager's stop and play
 * events, makes the struck tutorial monster react, and counts a miss on leaving the screen.
 */
using UnityEngine;

public class BuletOnTutorial : Bulets
{
	protected override void OnEnable()
	{
		base.OnEnable();
		FinalBattleTutorialManager.OnStop += Pause;
		FinalBattleTutorialManager.OnPlay += Play;
	}
	protected override void OnDisable()
	{
		base.OnDisable();
		FinalBattleTutorialManager.OnStop -= Pause;
		FinalBattleTutorialManager.OnPlay -= Play;
	}
	protected override void HitReaction(RaycastHit2D hit)
	{
		base.HitReaction(hit);
		MonsterOnTutorial monster = hit.collider.GetComponent<MonsterOnTutorial>();
		monster.reacionToHit();
	}
	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		// Past rightDestroyPos the bullet reports a miss for its type, runs the hit reaction with
		// no target and deactivates itself.
		if (transform.position.x > rightDestroyPos)
		{
			EnergyVisualize.Instance.MissBulet((int)type);
			HitReaction();
			gameObject.SetActive(false);
		}
	}
}
