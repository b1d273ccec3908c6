/*
 * Manages a group of up to 100 zombies held in fixed slots, where a higher slot sits further
 * behind and the lowest occupied slot is the head. Spawning takes the first free slot in a
 * spread-out order and the smallest unused unit id. Each step, ChopX steers every member toward a
 * spacing behind the head and returns the head's clamped x. ProcessJump replays the player's tap
 * down the line with a delay that grows with the slot, and KillOutBoundZombie removes members that
 * fall behind or drop into a hole.
 */
using UnityEngine;
using System.Collections.Generic;
using Gamelogic.Extensions;

public class ZombieController : BaseController
{
	/// <summary>
	/// A null entry is an empty slot. A member's index sets both its spacing behind the head and
	/// its jump delay.
	/// </summary>
	protected ZombieObject[] m_zombies = new ZombieObject[100];
	protected int[] m_zombieAlignX = new int[100];
	/// <summary>
	/// Tap history with the newest entry first and one entry per time step; ProcessJump shifts it
	/// on each call.
	/// </summary>
	protected bool[] m_jumpStatus = new bool[1000]; //fix bug
	private List<ZombieObject> zombieObjects = new List<ZombieObject>();

    void Start()
    {

    }

	/// <summary>
	/// Builds a fill order that covers each of the 100 slots exactly once. Pass i yields
	/// alignX[j]*10+i, so pass 0 gives 0, 20, 40, 60, 80, 10, 30 and on to 90, and pass 1 gives 1,
	/// 21, 41 and so on. As a result, early members spread along the line instead of packing at the
	/// front.
	/// </summary>
	public virtual void InitAlignX() {
		int[] alignX = new int[] {
			0, 2, 4, 6, 8,
			1, 3, 5, 7, 9
		};

		for(int i=0; i<10; i++) {
			for(int j=0; j<10; j++) {
				m_zombieAlignX[i*10+j] = alignX[j] * 10 + i;
			}
		}
	}

	public override void Setup (int initZombieCount, Vector2 initMapPos)
	{
		base.Setup (initZombieCount, initMapPos);
		InitAlignX();

		//fix bug
		for (int i = 0; i < m_jumpStatus.Length; i++)
		{
			m_jumpStatus[i] = false;
		}
		
		for(int i=0; i<m_zombies.Length; i++) {
			m_zombies[i] = null;
		}
		// The first spawned member is flagged as leader. Before play starts, each member is also
		// registered on the gameplay's initial list.
		for(int i=0; i<initZombieCount; i++) {
			ZombieObject zom = NewInstanseZombieObject(initMapPos);
			zom.isLeader = (i == 0);
			if(!Gameplay.Instance.IsPlaying) {
				Gameplay.Instance.AddToInitZombieList(zom);
			}
		}
	}

	public override void Clear()
	{
		for(int i=0; i<m_zombies.Length; i++) {
			if(m_zombies[i] == null) {
				continue;
			}
			m_zombies[i].gameObject.SetActive(false);
			m_zombies[i] = null;
		}
		//fix bug quarter back and hat 
		Gameplay.Instance.UpdateEquippedHats(); 
	}

	protected virtual ZombieObject NewInstanseZombieObject(Vector2 mapPos) {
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
		// Unit ids are independent of slots. This marks every id held by a live zombie and then
		// takes the smallest free one.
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

		var zom = Gameplay.Instance.SpawnGameObject<ZombieObject>();
		zom.SetMapPos(mapPos);
		zom.Setup(alignIdx, unitId);
		m_zombies[alignIdx] = zom;
		
		if (Gameplay.Instance.IsPlaying)
		{
			// Sound names use the id directly below 6 and the id minus one from 6 upward.
			if (zom.m_zoombieID < 6)
			{
				SFXManager.instance.PlaySound("IZ_" + zom.m_zoombieID);
			}
			else
			{
				SFXManager.instance.PlaySound("IZ_" + (zom.m_zoombieID - 1));
			}
		}

		return zom;
	}

	/// <summary>
	/// The head is the lowest occupied slot; the result is -1 when the group is empty.
	/// </summary>
	public virtual int GetHeadZombieIdx() {
		for(int i=0; i<m_zombies.Length; i++) {
			if(m_zombies[i] != null) {
				return i;
			}
		}
		return -1;
	}
	public virtual int GetLastZombieIdx() {
		for(int i=m_zombies.Length - 1; i>=0; i--) {
			if(m_zombies[i] != null) {
				return i;
			}
		}
		return -1;
	}

	public override BasePlayerObject GetHeadZombie ()
	{
		int idx = GetHeadZombieIdx();
		if(idx == -1) {
			return null;
		}
		return m_zombies[idx];
	}
	public BasePlayerObject GetLastZombie ()
	{
		int idx = GetLastZombieIdx();
		if(idx == -1) {
			return null;
		}
		return m_zombies[idx];
	}

	protected virtual void ChangeLeader() {
		int currentLeaderIdx = GetHeadZombieIdx();
		if(currentLeaderIdx == -1) {
			return;
		}
		int newLeaderIdx = currentLeaderIdx;

		for(int i=0; i<m_zombies.Length; i++) {
			if(m_zombies[i] == null) {
				continue;
			}
			if(m_zombies[i].rectTransform.anchoredPosition.x > m_zombies[newLeaderIdx].rectTransform.anchoredPosition.x) {
				newLeaderIdx = i;
			}
		}
		if(newLeaderIdx == currentLeaderIdx) {
			// not change leader
			return;
		}

		// swap
		var currentLeader = m_zombies[currentLeaderIdx];
		// Each occupied slot after the head takes the next occupied member, and the first member
		// to move becomes leader. The old head goes to the last occupied slot, so slots 0, 20, 40
		// end up holding the old 20, the old 40 and the old 0.
		currentLeader.isLeader = false;
		int zomIdx = currentLeaderIdx;
		bool pendingSetLeader = true;
		for(int i=currentLeaderIdx+1; i<m_zombies.Length; i++) {
			if(m_zombies[i] == null) {
				continue;
			}
			m_zombies[zomIdx] = m_zombies[i];
			m_zombies[zomIdx].SetAlignIdx(zomIdx);
			if(pendingSetLeader) {
				m_zombies[zomIdx].isLeader = true;
				pendingSetLeader = false;
			}
			zomIdx = i;
		}
		m_zombies[zomIdx] = currentLeader;
		m_zombies[zomIdx].SetAlignIdx(zomIdx);
	}

	public override int CountZombie ()
	{
		int count = 0;
		for(int i=0; i<m_zombies.Length; i++) {
			if(m_zombies[i] == null) {
				continue;
			}
			count++;
		}
		return count;
	}

	/// <summary>
	/// Counts the members at or behind the given zombie's x, including the zombie itself.
	/// </summary>
	public override int GetZomForce (BasePlayerObject zom)
	{
		int force = 0;
		for(int i=0; i<m_zombies.Length; i++) {
			if(m_zombies[i] == null) {
				continue;
			}
			if(m_zombies[i].mapPos.x <= zom.mapPos.x) {
				force++;
			}
		}
		return force;
	}

	public override void SignalStuck (int stuckStep)
	{
		// The leader is re-evaluated only on every tenth stuck step.
		if(stuckStep % 10 == 0) {
			ChangeLeader();
		}
	}

	public override void ProcessJump (int dtTimeStep)
	{
		// Shifts the history back by dtTimeStep and records the current tap in the freed front
		// entries. This happens before the head's jump can change m_pendingTap.
		for(int i=m_jumpStatus.Length - 1; i>=dtTimeStep; i--) {
			m_jumpStatus[i] = m_jumpStatus[i-dtTimeStep];
		}
		for(int i=0; i<dtTimeStep; i++) {
			m_jumpStatus[i] = m_pendingTap;
		}

		//tang hieu ung am thanh bắt đầu và kết thúc
		int headIndex = GetHeadZombieIdx();
		int lastIndex = GetLastZombieIdx();
		int middleSoundSlots = SFXManager.instance.maxMultiSoundJump - 2;
		int soundInterval = Gameplay.Instance.CountZombie() / middleSoundSlots;
		int jumpCount = 0;
		if (headIndex != -1)
		{
			if (m_pendingTap)
			{
				this.m_zombies[headIndex].isAllowPlaySound = true;
				// DoJump's result becomes the new pending flag, so the tap stays pending on the
				// next call for as long as DoJump returns true.
				this.m_pendingTap = this.m_zombies[headIndex].DoJump();
			}
			else if (this.m_zombies[headIndex].isJumping)
			{
				this.m_zombies[headIndex].BreakJump();
			}
		}
		
		if (headIndex != -1)
		{
			for (int i = headIndex + 1; i < this.m_zombies.Length; i++)
			{
				if (this.m_zombies[i] == null)
				{
					continue;
				}

				// A member in slot i reacts to taps recorded 2i steps earlier; for example, slot
				// 20 checks entries 40 through 40+dtTimeStep-1.
				int refIdx = (int)(i * 2.0f);
				bool willJump = false;
				for (int j = 0; j < dtTimeStep; j++)
				{
					if (this.m_jumpStatus[refIdx + j])
					{
						willJump = true;
						break;
					}
				}

				if (willJump)
				{
					if (i == lastIndex)
					{
						this.m_zombies[i].isAllowPlaySound = true;
						this.m_zombies[i].DoJump();
					}
					else
					{
						// Past the head, only every soundInterval-th jumping member plays a sound; the
						// last member always plays, so overlapping sounds stay near the mixer
						// limit.
						bool allowSoundZom = soundInterval <= 0 || jumpCount % soundInterval == 0;
						this.m_zombies[i].isAllowPlaySound = allowSoundZom;
						this.m_zombies[i].DoJump();
						jumpCount++;
					}
				}
				else if (this.m_zombies[i].isJumping)
				{
					this.m_zombies[i].BreakJump();
				}
			}
		}
	}


	/// <summary>
	/// Used to play last zombie's jump sound and loop zombie's jump sound
	/// </summary>
	private void DetectStartAndLastZombieInList()
	{
		// Flags the last occupied slot as isLaster and the first as IsLeaderInList, and clears
		// both flags on every other member. When the group has more members than
		// maxMultiSoundJump, only every soundInterval-th middle member keeps its sound enabled.
		int lastIndex = 0;
		int firstIndex = 0;
		for (int i = this.m_zombies.Length - 1; i >= 0; i--)
		{
			if (this.m_zombies[i] != null)
			{
				lastIndex = i;
				break;
			}
		}
		for (int i = 0; i < this.m_zombies.Length; i++)
		{
			if (this.m_zombies[i] != null)
			{
				firstIndex = i;
				break;
			}
		}
		for (int i = 0; i < this.m_zombies.Length; i++)
		{
			if (this.m_zombies[i] != null)
			{
				if (i == lastIndex)
				{
					m_zombies[i].isLaster = true;
				}

				if (i != lastIndex)
				{
					m_zombies[i].isLaster = false;
				}

				if (i == firstIndex)
				{
					m_zombies[i].IsLeaderInList = true;
				}
				else if (i != firstIndex)
				{
					m_zombies[i].IsLeaderInList = false;
				}
			}
			
		}
		//update trang thai
		if (Gameplay.Instance.CountZombie() > SFXManager.instance.maxMultiSoundJump)
		{
			List<ZombieObject> zombies = DetectMiddleZombies();
			int middleSoundSlots = SFXManager.instance.maxMultiSoundJump - 2;
			// For example, 22 members with a limit of 12 leave 10 middle slots and give an
			// interval of 2, so middle members 0, 2, 4 and so on play.
			int soundInterval = Gameplay.Instance.CountZombie() / middleSoundSlots;
			for (int i = 0; i < zombies.Count; i++)
			{
				if (zombies[i] != null && i % soundInterval == 0)
				{
					zombies[i].isAllowPlaySound = true;
				}
				else if (zombies[i] != null && i % soundInterval != 0)
				{
					zombies[i].isAllowPlaySound = false;
				}
			}
		}
	}
	/// <summary>
	/// Refills one shared list on each call, so a list returned earlier changes when this is called
	/// again.
	/// </summary>
	private List<ZombieObject> DetectMiddleZombies()
	{
		zombieObjects.Clear();
		for (int i = 0; i < this.m_zombies.Length; i++)
		{
			if (this.m_zombies[i] != null && !m_zombies[i].IsLeaderInList && !m_zombies[i].isLaster)
			{
				zombieObjects.Add(m_zombies[i]);
			}
		}
		return zombieObjects;
	}
	public override void SignalGainZombie (Vector2 mapPos)
	{
		NewInstanseZombieObject(mapPos);
	}

	public override void SignalKillZombie (BasePlayerObject zomObject)
	{
		zomObject.gameObject.SetActive(false);
		// Searches from the back and clears only the first matching slot.
		for(int i=m_zombies.Length - 1; i>=0; i--) {
			if(m_zombies[i] == zomObject) {
				m_zombies[i] = null;
				break;
			}
		}
	}

	public override void FreeZombie ()
	{
		int count = Gameplay.Instance.CountZombie();
		if(count > 1) {
			int idx = GetHeadZombieIdx();
			float nextX = m_zombies[idx].rectTransform.anchoredPosition.x;
			if(idx != -1) {
				for(int i=0; i<m_zombies.Length; i++) {
					if(m_zombies[i] == null) {
						continue;
					}
					// Lines members up 2.4 anchored units (0.02 map units times 120) per slot
					// behind the head, setting positions directly.
					float x = nextX + (idx - i) * 0.02f * 120;
					Vector2 pos = m_zombies[i].rectTransform.anchoredPosition;
					pos.x = x;
					m_zombies[i].rectTransform.anchoredPosition = pos;
				}	
			}
		}
	}

	public override float ChopX(float dtTime) {
		int idx = GetHeadZombieIdx();
		if(idx != -1) {
			bool isCollsionWithCar = m_zombies[idx].IsCollsionWithCar;
			// Only the first four occupied members keep their trigger, event and radar colliders
			// enabled.
			int limitTriggerNumber = 0;
			for(int i=0; i<m_zombies.Length; i++) {
				if(m_zombies[i] == null) {
					continue;
				}

				if (m_zombies[i].triggerCol != null)
				{
					m_zombies[i].triggerCol.enabled = limitTriggerNumber > 3 ? false : true;
				}

				if (m_zombies[i].eventCol != null)
				{
					m_zombies[i].eventCol.enabled = limitTriggerNumber > 3 ? false : true;
				}

				if (m_zombies[i].eventRadarCol != null)
				{
					m_zombies[i].eventRadarCol.enabled = limitTriggerNumber > 3 ? false : true;
				}
				limitTriggerNumber++;
				Vector2 vel = m_zombies[i].rigidbody2D.velocity;
				
				// The target x trails the head by 2.4 per slot; for example, a head in slot 0 at x
				// 500 puts the member in slot 20 at 452.
				float expectedPosX = m_zombies[idx].rectTransform.anchoredPosition.x + (idx - i) * 0.02f * 120;

				if (!m_zombies[i].isSpawnDone)
				{
					// A newly spawned member is only steered, skipping all the steps below, until
					// it comes within 12 units of its target.
					if (Mathf.Abs(m_zombies[i].rectTransform.anchoredPosition.x - expectedPosX) < 12f)
					{//zom is spaw
						m_zombies[i].isSpawnDone = true;
					} else
					{//zom is not spaw
						// Velocity is three times the gap plus the scaled move speed, so a member
						// 10 units short moves 30 faster than the base pace.
						vel.x = (expectedPosX - m_zombies[i].rectTransform.anchoredPosition.x) * 3 + Gameplay.Instance.GameUnitScaled * Gameplay.Instance.GetCurrenMoveXSpeed();
						// set velocity
						m_zombies[i].rigidbody2D.velocity = vel;
						continue;
					}
				}

				// A member moving backwards is blocked, so it is handed to SolveStuck instead of
				// being steered.
				if (vel.x < -0.001f) {
					// stuck, back off

					m_zombies[i].SolveStuck();
				} else {
					// fix so many zom
					bool needChopVelocityToZero = false;
					if(m_zombies[i].isJumping) {
						needChopVelocityToZero = (m_zombies[i].rigidbody2D.velocity.sqrMagnitude < 0.0001f);
					}
					if(needChopVelocityToZero) {
						// if zombie is stopped mid-jump, then stop horizontal motion and let it fall
						m_zombies[i].rigidbody2D.velocity = new Vector2(0, -1 * Gameplay.Instance.GameUnitScaled);
					} else {
						if(isCollsionWithCar) {
							// While the head touches a car, every member targets the same point at
							// or ahead of the head instead of its own spaced spot.
							expectedPosX = m_zombies[idx].rectTransform.anchoredPosition.x + (idx * 0.01f * 120);
						}

						// set velocity
						vel.x = (expectedPosX - m_zombies[i].rectTransform.anchoredPosition.x) * 3 + Gameplay.Instance.GameUnitScaled * Gameplay.Instance.GetCurrenMoveXSpeed();
						m_zombies[i].rigidbody2D.velocity = vel;
					}
				}

				// add mass
				m_zombies[i].rigidbody2D.mass = Gameplay.Instance.GetCurrenMoveXSpeed() * 10f;

				// solve zom inside ground
				FixZombieInGround(i);
			}	

			float maxChop = Gameplay.Instance.MaxChop;
			float chopPosMapX = m_zombies[idx].rectTransform.anchoredPosition.x / 120;

			// limit chop
			if(Mathf.Abs(chopPosMapX) >= maxChop) {
				// The chop is clamped to plus or minus MaxChop; for example, a maximum of 3 turns
				// -4.5 into -3.
				chopPosMapX = Mathf.Sign(chopPosMapX) * maxChop;
			}

			return chopPosMapX;
		}
		
		// An empty group reports a chop of 0.
		return 0;
	}
	protected virtual void KillOutBoundZombie() {
		for(int i=0; i<m_zombies.Length; i++) {
			if(m_zombies[i] == null) {
				continue;
			}
			// A member without a positive id gets a random one so that its death sound name can be
			// built.
			if (m_zombies[i].m_zoombieID <= 0)
			{
				m_zombies[i].m_zoombieID = GLRandom.Range(0, 12);
			}
			// A member more than 4 map units behind the stuck weight dies as blocked; one that
			// drops below -3.8 in y dies in a hole.
			if(-Gameplay.Instance.stuckWeight + m_zombies[i].mapPos.x < -4) {
				if (m_zombies[i].m_zoombieID < 6)
				{
					SFXManager.instance.PlaySound("DZ_" + m_zombies[i].m_zoombieID);
				}
				else
				{
					SFXManager.instance.PlaySound("DZ_" + (m_zombies[i].m_zoombieID-1));
				}
				Gameplay.Instance.SignalKillZombie(m_zombies[i], DeathReason.BeBlocked);
			} else if (m_zombies[i].mapPos.y < -3.8f) {
				if (m_zombies[i].m_zoombieID < 6)
				{
					SFXManager.instance.PlaySound("DZ_" + m_zombies[i].m_zoombieID);
				}
				else
				{
					SFXManager.instance.PlaySound("DZ_" + (m_zombies[i].m_zoombieID - 1));
				}			
				Gameplay.Instance.SignalKillZombie(m_zombies[i], DeathReason.Hole);
			}
		}
	}

	protected void FixZombieInGround(int i) {
		Gameplay.Instance.FixObjectInGround(m_zombies[i]);
	}
	protected void FixZombieInGround() {
		for(int i=0; i<100; i++) {
			if(m_zombies[i] == null) {
				continue;
			}
			Gameplay.Instance.FixObjectInGround(m_zombies[i]);
		}
	}

	/// <summary>
	/// Empty in this class; the variants only call this base version.
	/// </summary>
	public override void ProcessWinMission(float dtTime) {
	}
}
