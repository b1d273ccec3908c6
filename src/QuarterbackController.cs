/*
 * Spawns the Quarterback variant of the zombie group. It keeps the base slot and unit-id
 * allocation but creates QuarterbackObject instances and plays no spawn sound, and inherits every
 * other behaviour from ZombieController.
 */
using UnityEngine;

public class QuarterbackController : ZombieController
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	public override void Setup (int initZombieCount, Vector2 initMapPos)
	{
		base.Setup (initZombieCount, initMapPos);
	}

	protected override ZombieObject NewInstanseZombieObject (Vector2 mapPos) {
		// find valid free position index
		int alignIdx = -1;
		for(int i=0; i<m_zombieAlignX.Length; i++) {
			if(m_zombies[ m_zombieAlignX[i] ] == null) {
				alignIdx = m_zombieAlignX[i];
				break;
			}
		}
		if(alignIdx == -1) {
			// full zoomie
			return null;
		}

		// find valid unitId
		bool[] allIds = new bool[m_zombieAlignX.Length];
		// Allocation matches the base class: the first free slot in m_zombieAlignX order, then the
		// smallest unit id that no live zombie holds. It returns null when either runs out.
		for(int i=0; i<m_zombies.Length; i++) {
			allIds[i] = false;
		}
		for(int i=0; i<m_zombies.Length; i++) {
			if(m_zombies[i] != null) {
				allIds[ m_zombies[i].unitId ] = true;
			}
		}
		int unitId = -1;
		for(int i=0; i<allIds.Length; i++) {
			if(allIds[i] == false) {
				unitId = i;
				break;
			}
		}
		if(unitId == -1) {
			// full zoomie
			return null;
		}

		var zom = Gameplay.Instance.SpawnGameObject<QuarterbackObject>();
		zom.SetMapPos(mapPos);
		zom.Setup(alignIdx, unitId);
		m_zombies[alignIdx] = zom;
		return zom;
	}

	public override void ProcessWinMission(float dtTime) {
		base.ProcessWinMission(dtTime);
	}
}
