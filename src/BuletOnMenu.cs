using UnityEngine;

/// <summary>
/// Скрипт пулетов на стартовом меню
/// </summary>
public class BuletOnMenu : MonoBehaviour
{
    [SerializeField] float disablePos_X;
    [SerializeField] TrailRenderer trailRend;

    private float speed;

    // Start is called before the first frame update
    void Start()
    {
        // Speed is per physics step, so FixedUpdate moves the bullet a fixed distance each step,
        // e.g. 10 * 0.02 = 0.2 units.
        speed = MainMenuKatScene.Instance.BuletsSpeed * Time.fixedDeltaTime;
        trailRend.sortingLayerName = "UI";
        trailRend.sortingOrder = 2;
        // Pooled bullets are repositioned before activation; clearing stops the trail from drawing
        // a line from the old spot.
        trailRend.Clear();
    }

    void FixedUpdate()
    {
        // Bullets only move right; once past disablePos_X they return to the pool by deactivating.
        if (transform.position.x < disablePos_X)
        {
            transform.Translate(Vector3.right * speed);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        trailRend.Clear();
    }
}
