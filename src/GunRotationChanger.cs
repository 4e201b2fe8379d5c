/*
 * Places the hero's gun transform from per-hero local position and Z-rotation tables, both indexed
 * by the hero type's numeric value.
 */
using UnityEngine;

public class GunRotationChanger : MonoBehaviour
{
    [SerializeField]
    private Transform gun;

    [SerializeField]
    private float[] rotation;
    [SerializeField]
    private Vector3[] positions;

    public void ChangeRotation(PlayerControl.PlayerType player)
    {
        gun.localPosition = positions[(int)player];
        gun.localRotation = Quaternion.Euler(0, 0, rotation[(int)player]);
    }
}
