/*
 * Keeps the game frozen: regaining focus sets timeScale to 0, and any physics step that runs with
 * a nonzero timeScale sets it back to 0.
 */
using UnityEngine;

public class PausingOnApplicationFocus : MonoBehaviour
{
    public void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            Time.timeScale = 0;
        }
    }

    void FixedUpdate()
    {
        if (Time.timeScale != 0)
        {
            Time.timeScale = 0;
        }
    }
}
