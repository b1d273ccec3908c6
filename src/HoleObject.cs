/// <summary>
/// A pit between ground blocks. Each spawn takes the next spawn id, so statistics can tell the
/// holes of a run apart; its collider is a trigger, zombies fall through it. Once its far edge is
/// behind the horde's head, the horde has jumped it: the hole missions count it once.
/// </summary>
public class HoleObject : SegmentObject
{
    public static int s_lastSpawnId = 0;

    public int spawnId;

    bool isSignalJumpOver;

    public override void Setup()
    {
        spawnId = s_lastSpawnId++;
        isSignalJumpOver = false;
    }

    public override void OnGameStep(float dtTime)
    {
        base.OnGameStep(dtTime);
        BasePlayerObject head = Gameplay.Instance.GetHeadZombie();
        if (!isSignalJumpOver && head != null && m_mapPos.x + m_mapSize.x < head.mapPos.x)
        {
            isSignalJumpOver = true;
            MissionTargetManager.Instance.TriggerMission(MissionTrigger.JUMP_HOLE, null);
        }
    }
}
