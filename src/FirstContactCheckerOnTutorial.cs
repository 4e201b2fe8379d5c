/*
 * Waits for the player's first landing. Once attached under the player, it casts four slanted
 * ground lines every fixed step until one hits groundLayers. It then calls the player's landing
 * and destroys itself. Until then, on every step, it reports to the player that there is no
 * ground.
 */
using UnityEngine;

public class FirstContactCheckerOnTutorial : MonoBehaviour
{
	public static FirstContactCheckerOnTutorial Instance;

	private PlayerControlTutorial playerControl;

	private bool isFirstContact = false;

	[Header("================= GROUND RAYS =================")]
	[SerializeField]
	private LayerMask groundLayers;

	[SerializeField]
	private float lengthGroundRay;
	[SerializeField]
	private float[] x_RayPosStart = new float[4];
	[SerializeField]
	private float[] x_RayPosEnd = new float[4];


	void Awake() {
		Instance = this;
	}

	/// <summary>
	/// StartCheck reparents this object to the given transform and places it 5 units below. It
	/// caches PlayerControlTutorial.Instance, so that instance must already exist.
	/// </summary>
	public void StartCheck(Transform persPos)
	{
		transform.parent = persPos;
		transform.localPosition = new Vector3(0, -5, 0);
		playerControl = PlayerControlTutorial.Instance;
		CheckContact();
	}

	private void CheckContact() {
		if(!isFirstContact)
        {
			ToGroundRaycast();
			// The check reschedules itself only while no contact has been found, so the chain ends
			// with the landing.
			Invoke("CheckContact", Time.fixedDeltaTime);
        }
    }


	//GROUND RAYS.
	private void ToGroundRaycast() {
		bool ground = false;
		for (int i = 0; i < 4; i++)
		{
			// ground is OR-ed across the rays, and all four rays are still cast after one hits.
			ground = GroungRayCHeck(i, ground);
		}
		if (ground)
        {
			playerControl.SuperHeroLanding();
			isFirstContact = true;
			Destroy(gameObject);
		}
        else
        {
			// This branch is reached only when ground is false, so DownCheck here always receives
			// false.
			playerControl.DownCheck(ground);
		}
	}

	private bool GroungRayCHeck(int i, bool gorund) {
		// Each ray runs from (x + start offset, y) to (x + end offset, y - lengthGroundRay). Both
		// offset arrays need at least four entries, or indexing throws.
		float Xpos_Start = transform.position.x + x_RayPosStart[i];
		float Xpos_End = transform.position.x + x_RayPosEnd[i];
		float Ypos = transform.position.y - lengthGroundRay;
		Vector3 vecRay_Start = new Vector3(Xpos_Start, transform.position.y, transform.position.z);
		Vector3 vecRay_End = new Vector3(Xpos_End, Ypos, transform.position.z);
		Debug.DrawLine(vecRay_Start, vecRay_End, Color.red);
		RaycastHit2D hit = Physics2D.Linecast(vecRay_Start, vecRay_End, groundLayers);
		if (hit)
			return true;
		return gorund;
	}
}
