/*
 * Controller for GoldZ units that only changes how members are created. NewInstanseZombieObject
 * takes the first empty slot in m_zombieAlignX order and the lowest unitId not held by a live
 * member. It then spawns a GoldZObject into that slot, or returns null when no slot or id is left.
 * Setup and ProcessWinMission defer to ZombieController.
 */
using UnityEngine;
using Simple_Utility_Template;

public class GoldZController : ZombieController {

    void Start() {

    }

    public override void Setup(int initZombieCount, Vector2 initMapPos) {
        base.Setup(initZombieCount, initMapPos);

    }

    protected override ZombieObject NewInstanseZombieObject(Vector2 mapPos) {
        int insertIndex = -1;
        for (int i = 0; i < m_zombieAlignX.Length; ++i) {
            if (m_zombies[m_zombieAlignX[i]] == null) {
                insertIndex = m_zombieAlignX[i];
                break;
            }
        }
        if (insertIndex == -1) {
            return null;
        }
        // The first loop writes one entry per m_zombies slot, so m_zombies must not be longer than
        // m_zombieAlignX, and every unitId must stay below that length.
        bool[] usedIds = new bool[m_zombieAlignX.Length];
        for (int j = 0; j < m_zombies.Length; ++j) {
            usedIds[j] = false;
        }
        for (int j = 0; j < m_zombies.Length; ++j) {
            if (m_zombies[j] != null) {
                usedIds[m_zombies[j].unitId] = true;
            }
        }
        int unitId = -1;
        for (int i = 0; i < usedIds.Length; ++i) {
            if (!usedIds[i]) {
                unitId = i;
                break;
            }
        }
        if (unitId == -1) {
            return null;
        }
        GoldZObject goldZobject = Gameplay.Instance.SpawnGameObject<GoldZObject>();
        goldZobject.SetMapPos(mapPos);
        goldZobject.Setup(insertIndex, unitId);
        // Storing the new unit in its slot marks the slot taken and its unitId used for later
        // calls.
        m_zombies[insertIndex] = goldZobject;
        return goldZobject;
    }

    public override void ProcessWinMission(float dtTime) {
        base.ProcessWinMission(dtTime);
    }
}
