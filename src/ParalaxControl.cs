/*
 * Scrolls two background tiles left in a loop of fixed steps. When the leading tile passes
 * ReloadPosX, it is moved ahead and the two indices swap.
 */
using UnityEngine;

public class ParalaxControl : MonoBehaviour
{
	private delegate float CallBack();

	[SerializeField]
	private Transform[] paralaxObj;

	[SerializeField]
	private SpriteRenderer[] paralaxSprRend;

	[SerializeField]
	private float ReloadPosX;

	[SerializeField]
	private float SpeedParalax;

	[SerializeField]
	private float DefaultPosX;

	[SerializeField]
	private float multipeAdditional_X;

	[SerializeField]
	private bool DoubleType;

	[SerializeField]
	private bool multipleParalax;

	private CallBack ReloadParalaxPosX;

	private PlayGroundControl plgrControl;

	private float fixedDeltaTime;

	private int initNmbr;

	private int secondaryNmbr = 1;

	private void Start()
	{
		plgrControl = PlayGroundControl.Instance;
		fixedDeltaTime = Time.fixedDeltaTime;
		// The speed becomes a distance per fixed step, to match the Invoke period below.
		SpeedParalax *= fixedDeltaTime;
		ReloadTypeInit();
	}

	private void ReloadTypeInit()
	{
		if (DoubleType)
		{
			ReloadParalaxPosX = DoubleTypeParalaxPosX;
		}
		else
		{
			ReloadParalaxPosX = DefaultParalaxPosX;
		}
	}

	public void StartMove()
	{
		ParalaxMove();
	}

	private void ParalaxMove()
	{
		if (!plgrControl.IsEndGame)
		{
			paralaxObj[0].transform.Translate(Vector2.left * SpeedParalax);
			paralaxObj[1].transform.Translate(Vector2.left * SpeedParalax);
			ReloadCheck();
		}
		// This is rescheduled outside the end-game check, so the loop keeps running idle after the
		// game ends.
		Invoke("ParalaxMove", fixedDeltaTime);
	}

	/// <summary>
	/// initNmbr always points to the tile that will leave first. After it is moved, the indices
	/// swap so the other tile is watched next.
	/// </summary>
	private void ReloadCheck()
	{
		if (paralaxObj[initNmbr].position.x < ReloadPosX)
		{
			float x = ReloadParalaxPosX();
			float y = paralaxObj[initNmbr].position.y;
			float z = paralaxObj[initNmbr].position.z;
			paralaxObj[initNmbr].position = new Vector3(x, y, z);
			int reloadedNmbr = initNmbr;
			initNmbr = secondaryNmbr;
			secondaryNmbr = reloadedNmbr;
		}
	}

	private float DoubleTypeParalaxPosX()
	{
		// The moved tile jumps ahead by twice the other tile's width, less 0.1 of overlap to avoid
		// a seam. For example, x = -20 with a width of 10 becomes -0.1.
		return paralaxObj[initNmbr].position.x + (paralaxSprRend[secondaryNmbr].sprite.bounds.size.x * 2f - 0.1f);
	}

	private float DefaultParalaxPosX()
	{
		return DefaultPosX;
	}

	public void MoveY(float needPosY)
	{
		transform.Translate(Vector3.down * needPosY);
	}
}
