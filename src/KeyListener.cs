using System;
using UnityEngine;

/// <summary>
/// Raises OnKeyPressed for each key pressed this frame. Made, and kept across scenes, when the
/// first listener subscribes.
/// </summary>
public class KeyListener : MonoBehaviour
{
    public delegate void KeyCallBack(KeyCode key);

    private static KeyListener instance;
    private static KeyCallBack onKeyPressed;
    private static readonly KeyCode[] keys = (KeyCode[])Enum.GetValues(typeof(KeyCode));

    public static event KeyCallBack OnKeyPressed
    {
        add
        {
            onKeyPressed += value;
            if (instance == null)
            {
                instance = new GameObject("KeyListener").AddComponent<KeyListener>();
                DontDestroyOnLoad(instance.gameObject);
            }
        }
        remove { onKeyPressed -= value; }
    }

    void Update()
    {
        foreach (KeyCode key in keys)
        {
            if (Input.GetKeyDown(key) && onKeyPressed != null)
            {
                onKeyPressed(key);
            }
        }
    }
}
