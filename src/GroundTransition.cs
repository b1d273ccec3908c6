/// <summary>
/// The flat ground of a tunnel between two zones. The transition art is parented under it, it
/// stretches while the next zone is still loading, and it switches itself off once far behind.
/// </summary>
public class GroundTransition : SegmentObject
{
    // Placed for a new tunnel: the one-shot triggers of the transition art under it re-arm.
    public override void Setup()
    {
        GetComponentInChildren<TriggerChangeTheme>()?.ResetTrigger();
        GetComponentInChildren<TriggerChangeSpeed>()?.ResetTrigger();
    }
}
