/*
 * Controller for ninja units whose own logic is unit creation. NewInstanseZombieObject fills the
 * first empty slot in m_zombieAlignX order and gives the lowest unitId no live member holds. It
 * then spawns a NinjaObject, or returns null when no slot or id is left. Setup, SignalKillZombie
 * and ProcessWinMission only call the base versions.
 */
using Simple_Utility_Template;
using UnityEngine;

public class NinjaController : ZombieController {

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
        // unitIds of live members index this array, so they must stay below m_zombieAlignX.Length.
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
        NinjaObject ninjaObject = Gameplay.Instance.SpawnGameObject<NinjaObject>();
        ninjaObject.SetMapPos(mapPos);
        ninjaObject.Setup(insertIndex, unitId);
        // Storing the unit in its slot lets later calls see the slot taken and its unitId used.
        m_zombies[insertIndex] = ninjaObject;
        return ninjaObject;
    }
    public override void SignalKillZombie(BasePlayerObject zomObject) {
        base.SignalKillZombie(zomObject);
    }
    public override void ProcessWinMission(float dtTime) {
        base.ProcessWinMission(dtTime);
    }
}
