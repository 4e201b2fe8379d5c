/*
 * Polls for the hero's first ground contact after StartCheck. StartCheck parents this object under
 * the given transform, then CheckContact re-invokes itself every fixed timestep. Each poll casts
 * four lines downward. On a hit it calls SuperHeroLanding, sets the flag and destroys this object;
 * otherwise it reports DownCheck(false).
 */
using UnityEngine;

public class CheckFirstContact : MonoBehaviour
{
    public static CheckFirstContact Instance;

    private PlayerControl playerControl;
    private bool isFirstContact;

    [Space(4)]
    [Header("================= GROUND RAYS =================")]
    [SerializeField]
    private LayerMask groundLayers;
    [SerializeField]
    private float lengthGroundRay;
    [SerializeField]
    private float[] x_RayPosStart = new float[4];
    [SerializeField]
    private float[] x_RayPosEnd = new float[4];

    private void Awake()
    {
        Instance = this;
    }

    public void StartCheck(Transform persPos)
    {
        transform.parent = persPos;
        // Local offset 5 units below the new parent, so the rays start beneath it.
        transform.localPosition = new Vector3(0, -5, 0);

        playerControl = PlayerControl.Instance;

        CheckContact();
    }

    private void CheckContact()
    {
        if (!isFirstContact)
        {
            ToGroundRaycast();
            // Reschedules itself after one fixed timestep, so polling repeats until isFirstContact
            // is set.
            Invoke(nameof(CheckContact), Time.fixedDeltaTime);
        }
    }

    private void ToGroundRaycast()
    {
        bool ground = false;

        // ground only goes from false to true, because a miss returns the value passed in, so the
        // result is an OR over all four rays.
        for (int i = 0; i < 4; i++)
        {
            ground = GroungRayCHeck(i, ground);
        }

        // Contact was status
        if (ground)
        {
            playerControl.SuperHeroLanding();
            isFirstContact = true;
            Destroy(gameObject);
        }
        else // Contanct no status
        {
            // ground is always false in this branch.
            playerControl.DownCheck(ground);
        }
    }

    private bool GroungRayCHeck(int i, bool gorund)
    {

        float rayBodyPartPosX_start = transform.position.x + x_RayPosStart[i];
        float rayBodyPartPosX_end = transform.position.x + x_RayPosEnd[i];
        // Each ray runs from the object's height down to lengthGroundRay below it, with its own x
        // offsets. For example, at (0,0) with start offset -0.2, end offset 0.1 and length 1, the
        // line runs from (-0.2,0) to (0.1,-1).
        float legBodyPartPosY = transform.position.y - lengthGroundRay;

        Vector3 groundRay_Start = new Vector3(rayBodyPartPosX_start, transform.position.y, transform.position.z);
        Vector3 groundRay_End = new Vector3(rayBodyPartPosX_end, legBodyPartPosY, transform.position.z);

        Debug.DrawLine(groundRay_Start, groundRay_End, Color.red);

        RaycastHit2D _hit = Physics2D.Linecast(groundRay_Start, groundRay_End, groundLayers);

        if(_hit)
        return true;

        return gorund;
    }
}
