/*
 * Keeps the GameObject it sits on alive across scene loads, starting from its Awake.
 */
using UnityEngine;

public class NoDestroyOnLoad : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
