/*
 * Exposes, through Instance, the sprite bounds size of the most recently enabled platform:
 * SprRendCount returns the width for "x" and the height for any other string.
 */
using UnityEngine;

public class FlyingPlatformControl : MonoBehaviour
{
    public static FlyingPlatformControl Instance;
    public SpriteRenderer SprRend;

    private void OnEnable()
    {
        Instance = this;
    }

    private void Start()
    {

    }

    public float SprRendCount(string check = "x")
    {
        if (check == "x")
        {
            return SprRend.sprite.bounds.size.x;
        }

        return SprRend.sprite.bounds.size.y;
    }

    private void Update()
    {

    }
}
