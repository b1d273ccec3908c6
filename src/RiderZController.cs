/*
 * Drives the rider variant of the zombie group. While the group is set up, the rider sound plays
 * and the gameplay motor speed-up is on, and Clear turns both off again. Spawning mirrors the base
 * allocation but creates RiderZObject instances, and members that leave the bounds are handled
 * differently from the base.
 */
using UnityEngine;

public class RiderZController : ZombieController
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	public override void Setup (int initZombieCount, Vector2 initMapPos)
	{
		base.Setup (initZombieCount, initMapPos);
		MusicManager.instance.PlaySound(MusicManager.instance.riderExistSound);
		// This is paired with GainMotorSpeedUp(false) in Clear, so a Setup without a matching
		// Clear leaves the speed-up on.
		Gameplay.Instance.GainMotorSpeedUp(true);
	}
	public override void Clear()
	{
		base.Clear();
		MusicManager.instance.StopSound(MusicManager.instance.riderExistSound);
		Gameplay.Instance.GainMotorSpeedUp(false);
	}

	public override float ChopX(float dtTime) {
		return base.ChopX(dtTime);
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

		var zom = Gameplay.Instance.SpawnGameObject<RiderZObject>();
		zom.SetMapPos(mapPos);
		zom.Setup(alignIdx, unitId);
		m_zombies[alignIdx] = zom;
		return zom;
	}
	protected override void KillOutBoundZombie() {
		for(int i=0; i<m_zombies.Length; i++) {
			if(m_zombies[i] == null) {
				continue;
			}
			// A rider more than 4 map units behind the stuck weight is killed as blocked, as in
			// the base. A rider that drops below -2 in y is thrown up rather than killed as a hole
			// death.
			if(-Gameplay.Instance.stuckWeight + m_zombies[i].mapPos.x < -4) {
				SFXManager.instance.PlaySound(TypeSound.Death_Zombie_Bonus_Rider);
				Gameplay.Instance.SignalKillZombie(m_zombies[i], DeathReason.BeBlocked);
			} else if (m_zombies[i].mapPos.y < -2) {
				(m_zombies[i] as RiderZObject).ThowUp();
			}
		}
	}

	public override void ProcessWinMission(float dtTime) {
		base.ProcessWinMission(dtTime);
	}

}
