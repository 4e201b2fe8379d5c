/*
 * Provides shared helpers for stationary obstacles: a chance-based booster drop, and cleanup of a
 * reacting obstacle's monster and tweens. SnowMan calls both from DestroyObstacle, running
 * IsReactionCheck before BoosterInit.
 */
using UnityEngine;
using DG.Tweening;

public class StaticObstacle : Obstacle {
    protected Tween scaleTween;
    protected GameObject monster;

    protected void BoosterInit(Vector3 pos) {
        // The int overload excludes the upper bound, so rndValue is 0 to 100 inclusive. A booster
        // drops when rndValue is at most the configured percentage: 30 passes 31 of the 101
        // values.
        int rndValue = UnityEngine.Random.Range(0, 101);
        if (rndValue <= PlayGroundControl.Instance.percentBoosterOnObstacle) {
            GameObject bonusBooster = WorldManager.Instance.GetRandBooster();
            bonusBooster.transform.position = pos;
            // The booster is parented to the obstacle's parent, and its local scale is then reset,
            // so it sits at unit scale under that parent.
            bonusBooster.transform.parent = transform.parent;
            bonusBooster.transform.localScale = new Vector3(1, 1, 1);
            
            BonusBoosters bb = bonusBooster.AddComponent<BonusBoosters>();
            bb.InitialPosition(transform.parent);
            bonusBooster.SetActive(true);
        }
    }

    protected void IsReactionCheck() {
        if (isReaction) {
            monster.SetActive(false);
            TweenController.TweenKill(moveTween);
            TweenController.TweenKill(scaleTween);
            TweenController.TweenKill(actionWaitTween);
        }
    }
}
