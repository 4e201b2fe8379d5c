/*
 * Fire effect that defers its enable and disable handling to FireEffects.
 */
using UnityEngine;

public class FireOnFinalBattle : FireEffects
{
    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }
}
