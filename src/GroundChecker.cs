/*
 * Every physics step, unless the hero is jumping, casts four slanted lines below this object and
 * reports to DownCheck whether any of them hit ground. For each hit platform whose instance ID is
 * not in IDcontactPlatform, and while the hero has not failed, it passes the tag, ID and position
 * to CheckGroundType. IDs added via AddPlatformID suppress those repeat calls until the list is
 * cleared on disable or by ClearPlatformsID.
 */
using UnityEngine;
using System.Collections.Generic;

public class GroundChecker : MonoBehaviour
{
    [SerializeField]
    private PlayerControl playerControl;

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
    [Space(4)]

    private List<int> IDcontactPlatform = new List<int>();

    private void OnDisable()
    {
        ClearPlatformsID();
    }

    private void ToGroundRaycast()
    {
        if (!playerControl.InJump)
        {
            bool ground = false;

            // ground accumulates across rays; once any ray hits, it stays true.
            for (int i = 0; i < 4; i++)
            {
                ground = GroungRayCHeck(i, ground);
            }

            // Runs every non-jumping step, including when no ray hit (false).
            playerControl.DownCheck(ground);
        }
    }

     private bool GroungRayCHeck(int i, bool ground)
     {
        float rayBodyPartPosX_start = transform.position.x + x_RayPosStart[i];
        float rayBodyPartPosX_end = transform.position.x + x_RayPosEnd[i];
        float legBodyPartPosY = transform.position.y - lengthGroundRay;

        Vector3 groundRay_Start = new Vector3(rayBodyPartPosX_start, transform.position.y, transform.position.z);
        Vector3 groundRay_End = new Vector3(rayBodyPartPosX_end, legBodyPartPosY, transform.position.z);

        Debug.DrawLine(groundRay_Start, groundRay_End, Color.red);

        RaycastHit2D _hit = Physics2D.Linecast(groundRay_Start, groundRay_End, groundLayers);

         if (_hit)
         {
             // Any hit makes the result true, whether or not the platform is already recorded.
             return GroudRayHitCheck(_hit, ground);
         }

         return ground;
     }

    private bool GroudRayHitCheck(RaycastHit2D hit, bool ground)
    {
        GameObject platform = hit.collider.gameObject;
        string pTag = platform.tag;

        ground = true;

        // Instance IDs tell apart platforms that share a tag.
        int IDcontactObj = platform.GetInstanceID();

        // After a fail, hits still count as ground but no longer trigger ground-type handling.
        if (!IDcontactPlatform.Contains(IDcontactObj) && !playerControl.IsFail)
        {
            float platformPosY = platform.transform.position.y;
            float platformPosX = platform.transform.position.x;

            playerControl.CheckGroundType(pTag, IDcontactObj, platformPosY, platformPosX);
        }

        return ground;
    }

    public void AddPlatformID(int IDcontactObj)
    {
        IDcontactPlatform.Add(IDcontactObj);
    }
    
    public void ClearPlatformsID()
    {
        IDcontactPlatform.Clear();
    }

    private void FixedUpdate()
    {
        ToGroundRaycast();
    }
}
