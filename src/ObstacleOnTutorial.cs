/*
 * Obstacle that a tutorial bullet destroys. The first obstacle shows a hit effect, pauses it after
 * 0.1 s and notifies the tutorial manager. It then waits the length of voice clip "n-12", resumes
 * the effect, hides it 0.9 s later and crashes. Other obstacles crash at once. Crashing plays a
 * sound, hides the smoke, plays Crash, disables the collider and sends a pooled energy effect
 * through RewartEnergyEffect. Pause and Play freeze and resume the animation and the smoke.
 */
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using OBTAVEL;
using OBTAVEL.Audio;

public class ObstacleOnTutorial : MonoBehaviour {

	[SerializeField]
	SkeletonAnimation obstacleAnimation;

	[SerializeField]
	private ParticleSystem smoke;

	[SerializeField]
	private bool isFirstObstacle;

	[SerializeField]
	private FireEffects hitEffect;

	private Pool energyEffectsPool;
	private RewartEnergyEffect rewartEnergyEffect;

	// Use this for initialization
	void Start () {
		rewartEnergyEffect = RewartEnergyEffect.Instance;
		energyEffectsPool = PoolManager.GetPoolByName("EnergyEffectPool");
	}
	public void DestroyObstacle(Vector3 pos) {
		if (isFirstObstacle)
		{
			HitEffect(pos);
			DOVirtual.DelayedCall(0.1f, () => { hitEffect.PausePublic(); });
			TutorialRunnerManager.Instance.ObstacleTutorial();
			// The delay equals the clip's length in seconds, so GetSoundByName must return a clip
			// here.
			DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("n-12", true).length, () => {
				hitEffect.PlayPublic();
				// The hide is scheduled 0.9 s after the effect resumes, independently of the
				// crash.
				DOVirtual.DelayedCall(0.9f, () => { hitEffect.gameObject.SetActive(false); });
				Destroy();
			});
			
		}
		else
		{
			Destroy();
		}
	}

	private void HitEffect(Vector3 pos) {
		hitEffect.transform.position = pos;
		hitEffect.gameObject.SetActive(true);
	}

	private void Destroy() {
		AudioController.PlaySound("Kystu");
		smoke.gameObject.SetActive(false);
		obstacleAnimation.state.SetAnimation(0, "Crash", false);
		// With the collider off, later raycasts pass through, so the obstacle cannot be hit twice.
		ColliderActive(false);
		EnergyEffect();
	}

	private void ColliderActive(bool active) {
		GetComponent<Collider2D>().enabled = active;
	}

	public void Pause() {
		obstacleAnimation.state.TimeScale = 0;
		smoke.Pause();
	}

	public void Play() {
		obstacleAnimation.state.TimeScale = 1;
		smoke.Play();
	}


	private void EnergyEffect() {
		var energyEffect = energyEffectsPool.GetPooledObject();

		// The energy effect starts at the obstacle and is handed to RewartEnergyEffect.Move with
		// an empty completion callback.
		energyEffect.transform.position = transform.position;
		energyEffect.SetActive(true);
		rewartEnergyEffect.Move(energyEffect, () => { });
	}
}
