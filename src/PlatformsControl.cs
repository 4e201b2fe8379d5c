/*
 * Describes one platform piece: its layout and height type, flags, size and the up-platform it
 * links to. It also tracks the boosters and obstacles placed on it. Relese disables and forgets
 * all of them so the piece can be reused, and a collected booster removes itself from the list
 * first so it is not handled twice.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlatformsControl : MonoBehaviour
{
	public enum TypePlatform
	{
		StandartType = 0,
		PlatformAndSmalPlatf = 1,
		PlatformAndBigPlatf = 2,
		NarrowType = 3,
		CuttingType = 4,
		NarrowCuttingType = 5,
		CuttingAndSmalPlatf = 6
	}

	public enum typeHeight
	{
		normal = 0,
		hight = 1,
		veryHight = 2
	}

	public static PlatformsControl Instance;

	[SerializeField]
	private bool isUpper;

	[SerializeField]
	private bool isFatalPit;

	[SerializeField]
	private bool haveBoosters;

	[SerializeField]
	private TypePlatform typePlatf;

	[SerializeField]
	private typeHeight platfHeightType;

	[SerializeField]
	private SpriteRenderer SprRend;

	[SerializeField]
	private GameObject upPlatform;

	[SerializeField]
	private List<GameObject> boostObj = new List<GameObject>();

	private List<GameObject> obstacleObj = new List<GameObject>();

	private bool _isHaveHangingObstacle;

	public bool IsUpper
	{
		get
		{
			return isUpper;
		}
		set
		{
			isUpper = value;
		}
	}

	public bool IsFatalPit
	{
		get
		{
			return isFatalPit;
		}
		set
		{
			isFatalPit = value;
		}
	}

	public bool HaveBoosters
	{
		get
		{
			return haveBoosters;
		}
		set
		{
			haveBoosters = value;
		}
	}

	public bool isHaveHangingObstacle
	{
		get
		{
			return _isHaveHangingObstacle;
		}
		set
		{
			_isHaveHangingObstacle = value;
		}
	}

	/// <summary>
	/// Instance is set on every enable, so it points to the most recently enabled platform.
	/// </summary>
	private void OnEnable()
	{
		Instance = this;
	}

	/// <summary>
	/// Any string other than "x" returns the sprite's height. Width comes back 0.4 shorter, so a
	/// sprite 10 units wide reports 9.6.
	/// </summary>
	public float SprRendCount(string check = "x")
	{
		if (check == "x")
		{
			return SprRend.sprite.bounds.size.x - 0.4f;
		}
		return SprRend.sprite.bounds.size.y;
	}

	public GameObject GetUpPlatform()
	{
		return upPlatform;
	}

	public void AddBoost(GameObject boostOb)
	{
		boostObj.Add(boostOb);
	}

	public void AddObstacle(GameObject obstacleOb)
	{
		obstacleObj.Add(obstacleOb);
	}

	/// <summary>
	/// The hanging-obstacle flag is cleared and every tracked object is disabled; haveBoosters is
	/// only reset when there are boosters to release.
	/// </summary>
	public void Relese()
	{
		_isHaveHangingObstacle = false;
		if (boostObj.Count > 0)
		{
			ReleseBoosters();
		}
		ReleseObstacles();
	}

	private void ReleseBoosters()
	{
		foreach (GameObject item in boostObj)
		{
			item.SetActive(false);
		}
		haveBoosters = false;
		boostObj.Clear();
	}

	/// <summary>
	/// MonetControl calls this on collection, so a collected booster is not disabled again on
	/// release.
	/// </summary>
	public void RemoveBooster(GameObject booster)
	{
		boostObj.Remove(booster);
	}

	private void ReleseObstacles()
	{
		foreach (GameObject item in obstacleObj)
		{
			item.SetActive(false);
		}
		obstacleObj.Clear();
	}

	public int FindType()
	{
		return (int)typePlatf;
	}

	public int FindTypeHeight()
	{
		return (int)platfHeightType;
	}
}
