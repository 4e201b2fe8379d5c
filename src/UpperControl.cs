/*
 * Destroys its object once it falls behind the camera by more than xDestroyPos, first telling
 * WorldManager to drop its platform data. EndRightPosX gives the x of the right edge of rightObj's
 * sprite.
 */
using UnityEngine;

public class UpperControl : MonoBehaviour {
    public static UpperControl Instance;

    public float xDestroyPos;
    public Transform rightObj;
    public SpriteRenderer rightObjSprRend;

    private void Awake() {
        Instance = this;
    }

    public float EndRightPosX() {
        // Adds the sprite's full width to rightObj's position, so the result is the right edge
        // only when the pivot is at the sprite's left.
        return rightObj.position.x + rightObjSprRend.sprite.bounds.size.x;
    }

    void Update () {
        if (transform.position.x < CameraControl.Instance.transform.position.x + xDestroyPos) {
            // Platform data is removed before Destroy; Destroy itself takes effect only at the end
            // of the frame.
            WorldManager.Instance.DeleteInformationOnPlatform(gameObject, gameObject.GetComponent<PlatformsControl>());
            Destroy(gameObject);
        }
    }
}
