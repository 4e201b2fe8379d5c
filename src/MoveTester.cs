/*
 * Pressing M starts an endless leftward movement, through the Rigidbody2D when checkMove is set or
 * through the transform otherwise; each further press starts another loop.
 */
using UnityEngine;

public class MoveTester : MonoBehaviour{

    Rigidbody2D rgb_2D;

    [SerializeField]bool checkMove;
    Vector2 left;
    float speed = 5f;

    void Start()
    {
        rgb_2D = GetComponent<Rigidbody2D>();
        // Each step then moves speed × fixedDeltaTime units, for example 0.1 with a 0.02 s step.
        left = Vector2.left * Time.fixedDeltaTime;
    }

    void MovePhysics()
    {
        rgb_2D.MovePosition(rgb_2D.position + speed * left);
        // The method schedules itself again, so it repeats once per fixed step and never stops.
        Invoke("MovePhysics", Time.fixedDeltaTime);
    }

    void MoveTransform()
    {
        transform.Translate(Vector2.left * speed * Time.fixedDeltaTime);
        Invoke("MoveTransform", Time.fixedDeltaTime);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.M))
        {
            if (checkMove)
            {
                MovePhysics();
            }
            else
            {
                MoveTransform();
            }
        }
    }
}
