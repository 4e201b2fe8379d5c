/*
 * Tutorial hero in the final battle. Tapping the hero starts the IdleFire animation, but only
 * after the manager has enabled shooting and before the game ends. The animation's "Fire" event
 * spawns a pooled muzzle flash and bullet. When IdleFire completes, the hero returns to Idle and
 * tells the manager the shot is done. Manager events pause or resume the animation and end the
 * game. On the matching line, the Death animation completes by hiding the light and ending the
 * tutorial.
 */
using UnityEngine;
using Spine.Unity;
using DG.Tweening;
using OBTAVEL;

public class HeroOnTutorial : MonoBehaviour {

	[SerializeField]
	private PlayerControl.PlayerType playerType;

	[SerializeField]
	private SkeletonAnimation heroAnimation;

	[SerializeField]
	private SkeletonAnimation lastLight;

	[SerializeField]
	private float rechargeTime;
	private Tween rechargeTween;

	private bool isPause;

	Pool buletPool;
	Pool fireEffectPool;

	private bool isRecharge;
	private bool isStan;

	private bool isEndGame;

	private bool isShotEnable;

    void Start() {

		// Pools are looked up by the player type's name plus "Bulet" or "Fire".
		buletPool = PoolManager.GetPoolByName(playerType.ToString() + "Bulet");
		fireEffectPool = PoolManager.GetPoolByName(playerType.ToString() + "Fire");

		heroAnimation.state.Event += State_Event;
		heroAnimation.state.Complete += State_Complete;
	}



	private void State_Complete(Spine.TrackEntry trackEntry) {
		switch (trackEntry.animation.name)
		{
			case "IdleFire":
				heroAnimation.state.SetAnimation(0, "Idle", true);
				FinalBattleTutorialManager.Instance.ShotComplete();
				break;
			case "Death":
				lastLight.state.SetAnimation(0, "Hide", false);
				FinalBattleTutorialManager.Instance.EndTutorial();
				break;
		}
	}


	void OnEnable() {
		EasyTouch.On_TouchStart += On_TouchStart;
		// The EndGame overload bound here is whichever one matches the delegate type of OnEndGame.
		FinalBattleTutorialManager.OnEndGame += EndGame;
		FinalBattleTutorialManager.OnStop += Pause;
		FinalBattleTutorialManager.OnPlay += Play;
		FinalBattleTutorialManager.OnShotEnable += ShootEnable;
	}

	/// <summary>
	/// Unsubscribing mirrors OnEnable, so a disabled hero ignores taps and manager events.
	/// </summary>
	void OnDisable() {
		EasyTouch.On_TouchStart -= On_TouchStart;
		FinalBattleTutorialManager.OnEndGame -= EndGame;
		FinalBattleTutorialManager.OnStop -= Pause;
		FinalBattleTutorialManager.OnPlay -= Play;
		FinalBattleTutorialManager.OnShotEnable -= ShootEnable;
	}

	void OnDestroy() {
		// Spine handlers are added once in Start, so they are removed only here: a hero disabled
		// and enabled again keeps them.
		heroAnimation.state.Event -= State_Event;
		heroAnimation.state.Complete -= State_Complete;
	}


	private void State_Event(Spine.TrackEntry trackEntry, Spine.Event e) {
		// Only the "Fire" event spawns a shot, so the bullet's timing follows the animation rather
		// than the tap.
		if (e.Data.Name == "Fire")
		{
			Shot();
		}
	}


	public void ShootEnable() {
		isShotEnable = true;
	}

	private void Pause() {
		isPause = true;
		// A TimeScale of 0 freezes the animation, which also holds back its Fire event and its
		// Complete callback.
		heroAnimation.state.TimeScale = 0;
	}

	private void Play() {
		isPause = false;
		heroAnimation.state.TimeScale = 1;
	}


    private void EndGame() {
		isEndGame = true;
    }


    private void On_TouchStart(Gesture gesture) {
        if (gesture.pickedObject == gameObject)
        {
            ShotCHeck();
        }
    }


    private void ShotCHeck() {
        if (isShotEnable && !isEndGame)
        {
			// The flag is cleared before the animation starts, so repeated taps start one shot
			// until ShootEnable is called again.
			isShotEnable = false;
			FinalBattleTutorialManager.Instance.ShotStart();
			heroAnimation.state.SetAnimation(0, "IdleFire", false);
        }
    }

	private void Shot() {

		AudioController.PlaySound("Blaster_Fire");
		GameObject fire = fireEffectPool.GetPooledObject();
		GameObject bulet = buletPool.GetPooledObject();
		// The flash and the bullet both appear at a fixed offset of (1.6, 1.65) from the hero.
		Vector3 firePos = new Vector3(transform.position.x + 1.6f, transform.position.y + 1.65f, transform.position.z);

		fire.transform.position = firePos;
		fire.SetActive(true);

		bulet.transform.position = firePos;
		bulet.SetActive(true);
	}


	private void EndGame(int line) {
		isEndGame = true;
		// Every hero stops shooting, but only the one whose type cast to int equals line plays
		// Death.
		if(line == (int)playerType)
        {
			heroAnimation.state.SetAnimation(0, "Death", false);
			lastLight.gameObject.SetActive(true);
        }
	}
}
