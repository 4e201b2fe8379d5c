/*
 * Each physics step, unless the player is jumping, it casts four lines below the player and tells
 * the player control whether there is ground. A platform whose instance ID is not yet recorded is
 * passed to CheckGroundType with its tag, ID and position. The ID list is filled only through
 * AddPlatformID and emptied by ClearPlatformsID, so the caller decides when a platform counts as
 * already handled.
 */
using System.Collections.Generic;
using UnityEngine;

public class GrounCheckerOnTutorial : MonoBehaviour
{
	[SerializeField]
	private PlayerControlTutorial playerControl;

	[Header("================= GROUND RAYS =================")]
	[SerializeField]
	private LayerMask groundLayers;

	[SerializeField]
	private float lengthGroundRay;
	[SerializeField]
	private float[] x_RayPosStart = new float[4];
	[SerializeField]
	private float[] x_RayPosEnd = new float[4];


	/// <summary>
	/// The list accepts duplicate IDs, and the Contains check scans it linearly.
	/// </summary>
	List<int> IDcontactPlatform = new List<int>();

	//GROUND RAYS.
	private void ToGroundRaycast() {
		// While the player is in a jump, neither DownCheck nor CheckGroundType is called.
		if(!playerControl.InJump)
        {
			bool ground = false;
			for (int i = 0; i < 4; i++)
			{
				// Every ray is cast even after a hit. A platform hit by several rays is reported
				// once per ray, unless its ID is added in between.
				ground = GroungRayCHeck(i, ground);
			}
			playerControl.DownCheck(ground);
		}
	}

	private bool GroungRayCHeck(int i, bool ground) {
		float Xpos_Start = transform.position.x + x_RayPosStart[i];
		float Xpos_End = transform.position.x + x_RayPosEnd[i];
		float Ypos = transform.position.y - lengthGroundRay;
		Vector3 vecRay_Start = new Vector3(Xpos_Start, transform.position.y, transform.position.z);
		Vector3 vecRay_End = new Vector3(Xpos_End, Ypos, transform.position.z);
		Debug.DrawLine(vecRay_Start, vecRay_End, Color.red);
		RaycastHit2D hit = Physics2D.Linecast(vecRay_Start, vecRay_End, groundLayers);

		if (hit)
			return GroudRayHitCheck(hit, ground);
		return ground;
	}

	private bool GroudRayHitCheck(RaycastHit2D hit, bool ground) {
			GameObject contactObj = hit.collider.gameObject;
			string tag = contactObj.tag;
			ground = true;
			int IDcontactObj = contactObj.GetInstanceID();

			// A fresh platform is not reported once the player has failed, but it still counts as
			// ground.
			if (!IDcontactPlatform.Contains(IDcontactObj) && !playerControl.IsFail)
			{
				float contactPosY = contactObj.transform.position.y;
				float contactPosX = contactObj.transform.position.x;
				playerControl.CheckGroundType(tag, IDcontactObj, contactPosY, contactPosX);
			}
		return ground;
	}

	public void AddPlatformID(int IDcontactObj) {
		IDcontactPlatform.Add(IDcontactObj);
	}

	public void ClearPlatformsID() {
		IDcontactPlatform.Clear();
	}

	void FixedUpdate() {
		ToGroundRaycast();
		
	}
}
