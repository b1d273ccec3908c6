/// <summary>
/// A pit between ground blocks. Each spawn takes the next spawn id, so statistics can tell the
/// holes of a run apart; its collider is a trigger, zombies fall through it.
/// </summary>
public class HoleObject : SegmentObject
{
    public static int s_lastSpawnId = 0;

    public int spawnId;

    public override void Setup()
    {
        spawnId = s_lastSpawnId++;
    }
}
