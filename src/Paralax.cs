/*
 * Picks one parallax set by the current world's platform type and passes vertical moves on to it.
 */
using UnityEngine;

public class Paralax : MonoBehaviour
{
	public static Paralax Instance;

	[SerializeField]
	private ActiveParalaxControl[] paralaxes;

	private ActiveParalaxControl activeParalax;

	private void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
		// PlatformsTypeNmbr is used directly as an index, so it must be inside the paralaxes
		// array.
		activeParalax = paralaxes[WorldManager.Instance.PlatformsTypeNmbr];
	}

	public void Move(float needPosY)
	{
		activeParalax.MoveY(needPosY);
	}
}
