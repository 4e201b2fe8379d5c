/*
 * Saves the chosen style number to GameTypeChecker and flags that a choice was made.
 */
using UnityEngine;

public class StyleGameControl : MonoBehaviour
{
	public void StyleCheck(int styleNmbr)
	{
		GameTypeChecker.stylePlatf = styleNmbr;
		GameTypeChecker.checkChoise = true;
	}
}
