/// <summary>
/// Extends FireEffects so the fire also follows the playground's pause and play events. It
/// subscribes in OnEnable and unsubscribes in OnDisable, next to the base handlers.
/// </summary>
public class FireOnRunner : FireEffects
{
    protected override void OnEnable()
    {
        base.OnEnable();

        PlayGroundControl.OnPause += Pause;
        PlayGroundControl.OnPlay += Play;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        PlayGroundControl.OnPause -= Pause;
        PlayGroundControl.OnPlay -= Play;
    }
}
