/*
 * Shows the hanging-obstacle variant chosen by SetType (index 0 until set) while enabled and hides
 * it on disable. The object is mirrored horizontally when its parent's x scale is negative.
 */
using UnityEngine;

public class HangingTypeChecker : MonoBehaviour
{
    [SerializeField]
    private GameObject[] HangingObstacle;
    private int type;

    private void OnEnable()
    {
        // type must be a valid index into HangingObstacle.
        HangingObstacle[type].SetActive(true);
        if (transform.parent.localScale.x < 0)
        {
            transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            transform.localScale = new Vector3(1, 1, 1);
        }
    }

    private void OnDisable()
    {
        HangingObstacle[type].SetActive(false);
    }

    public void SetType(int _type)
    {
        type = _type;
    }
}
