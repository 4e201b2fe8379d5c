/*
 * Holds two static fields that any code can read or set without an instance.
 */
using UnityEngine;

public class GameTypeChecker : MonoBehaviour
{
    public static bool checkChoise = false;

    public static int stylePlatf;
}
