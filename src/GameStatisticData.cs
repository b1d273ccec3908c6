using System.Collections.Generic;

/// <summary>
/// Statistics of the current run; the tunnel counters restart at every tunnel.
/// </summary>
public class GameStatisticData
{
    public int m_maxZombies;
    public DeathReason m_lastDeathReason = DeathReason.Unknown;
    public int m_tunnelShortJump;
    public int m_tunnelDustbin;
    public int m_flipFirstCarStrike = -1;
    // Set once any zombie has died in this run.
    public bool m_noneZombieDie;
    public int m_totalJump;
    public int m_totalDustbin;
    public int m_totalBonus;

    private Dictionary<int, int> m_zomInHoles = new Dictionary<int, int>();

    public void Reset()
    {
        m_maxZombies = 0;
        m_lastDeathReason = DeathReason.Unknown;
        m_tunnelShortJump = 0;
        m_tunnelDustbin = 0;
        m_flipFirstCarStrike = -1;
        m_noneZombieDie = false;
        m_totalJump = 0;
        m_totalDustbin = 0;
        m_totalBonus = 0;
        m_zomInHoles.Clear();
    }

    /// <summary>
    /// Counts a zombie fallen into the hole with this spawn id and returns how many have fallen
    /// into it so far.
    /// </summary>
    public int SignalZomInHole(int holeSpawnId)
    {
        int count;
        m_zomInHoles.TryGetValue(holeSpawnId, out count);
        m_zomInHoles[holeSpawnId] = ++count;
        return count;
    }
}
