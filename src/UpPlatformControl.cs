/*
 * Holds a ground collider and two trigger distances set in the Inspector; Start and Update are
 * empty.
 */
using UnityEngine;

public class UpPlatformControl : MonoBehaviour {
    public Collider2D colGround;

    public float xDistanceInTrig;
    public float yDistanceInTrig;

    void Start () {
        
	}
	
	void Update () {
		
	}
}
