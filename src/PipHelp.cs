/*
 * Turns on a rescue collider the first time a "Player"-tagged collider enters this trigger, and
 * turns it off again when this component is disabled.
 */
using UnityEngine;

public class PipHelp : MonoBehaviour
{
	public GameObject rescueColliderObj;

	private bool rescuseCheck;

	private void Start()
	{
	}

	private void OnTriggerEnter2D(Collider2D col)
	{
		// rescuseCheck limits this to once per enable cycle, and OnDisable resets it.
		if (col.gameObject.tag == "Player" && !rescuseCheck)
		{
			rescuseCheck = true;
			rescueColliderObj.SetActive(true);
		}
	}

	private void OnDisable()
	{
		if (rescuseCheck)
		{
			rescueColliderObj.SetActive(false);
			rescuseCheck = false;
		}
	}

	private void Update()
	{
	}
}
