/*
 * Final-battle bullet: on a raycast hit it tells the struck Monster to react, and once it flies
 * past the right edge it counts as a miss.
 */
using UnityEngine;

public class BuletFinalBattle : Bulets {
    protected override void OnEnable() {
        base.OnEnable();
    }
    protected override void OnDisable() {
        base.OnDisable();
    }
    protected override void HitReaction(RaycastHit2D hit) {
        base.HitReaction(hit);
        Monster monster = hit.collider.GetComponent<Monster>();
        monster.reacionToHit();
    }
    protected override void FixedUpdate() {
        base.FixedUpdate();
        // Passing rightDestroyPos is a miss: the bullet's type is sent as the line index, the
        // portal is told, and the bullet is deactivated.
        if(transform.position.x>rightDestroyPos) {
            EnergyVisualize.Instance.MissBulet((int)type);
            FinalBattle.EventsManager.HitThePortal();
            HitReaction();
            gameObject.SetActive(false);
        }
    }
}
