/*
 * Replaces the zombie group's movement with a single tsunami object. Setup spawns the tsunami with
 * a capped forward speed. OnGameStep advances it each step and replays a jump arc after each tap.
 * ChopX pins every zombie to the tsunami with physics switched off. The tsunami is returned as the
 * head zombie, and its x becomes the chop position.
 */
using UnityEngine;

public class TsunamiController : ZombieController
{
	private TsunamiObject m_tsunamiObject;
	
	private float m_beginJumpY;
	private float m_jumpTime;
	private float m_speedMapX;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	public override void Setup (int initZombieCount, Vector2 initMapPos)
	{
		base.Setup (initZombieCount, initMapPos);

		if (!MusicManager.instance.tsunamiSound.isPlaying)
			MusicManager.instance.tsunamiSound.Play ();
		
		m_tsunamiObject = Gameplay.Instance.SpawnGameObject<TsunamiObject>();
		m_tsunamiObject.SetMapPos(initMapPos);
		// For example, a move speed of 5 gives 4, and a bonus level of 3 or more raises that to 6.
		// The result is capped at 7.6.
		m_speedMapX = (0.8f) * Gameplay.Instance.GetCurrenMoveXSpeed();

		if(Gameplay.Instance.GetBonusLevel(BonusType.Tsunami) >= 3) {
			m_speedMapX *= 1.5f;
		}
		m_speedMapX = Mathf.Min(m_speedMapX, 7.6f); //fix bug zombie jump

		m_tsunamiObject.rigidbody2D.velocity = new Vector2(m_speedMapX * Gameplay.Instance.GameUnitScaled, 0);
		MusicManager.instance.PlaySound(MusicManager.instance.tsunamiSound);

		m_beginJumpY = 0;
		m_jumpTime = 0;
	}
	public override void Clear()
	{
		if(m_tsunamiObject != null) {
			MusicManager.instance.StopSound(MusicManager.instance.tsunamiSound);
			m_tsunamiObject.gameObject.SetActive(false);
			m_tsunamiObject = null;
		}
		base.Clear();
	}
	public override BasePlayerObject GetHeadZombie ()
	{
		return m_tsunamiObject;
	}
	public override void ProcessJump(int dtTimeStep) {
		if(m_pendingTap) {
			// A tap restarts the arc from the current height. Dividing by 120 converts anchored
			// position into the map units used by the arc.
			m_beginJumpY = m_tsunamiObject.rectTransform.anchoredPosition.y / 120.0f;
			m_jumpTime = 0;
			m_pendingTap = false;
			LoggerUtils.Log("JUMP TSUNAMI");
			SFXManager.instance.PlaySound(TypeSound.Tsunami_Tap);
		}
	}

	public override void OnGameStep(float dtTime) {
		if(m_tsunamiObject == null) {
			return;
		}

		// jump
		m_jumpTime += dtTime;
		float t = m_jumpTime;
		float halfJumpTime = 0.5f;
		
		float maxJumpHeight = 3f;
		float a = 2 * halfJumpTime;
		// With a half time of 0.5 and a of 1, the offset is 0 at t=0, peaks at 0.25 at t=0.25 and
		// returns to 0 at t=0.5. After that it keeps falling until it is clamped at 0.
		float nextY = m_beginJumpY + a * (0.25f - (t/halfJumpTime - 0.5f) * (t/halfJumpTime - 0.5f));

		if(nextY < 0) {
			nextY = 0;
		} else if(nextY > maxJumpHeight) {
			nextY = maxJumpHeight;
		}

		Vector2 pos = m_tsunamiObject.mapPos * 120.0f;
		pos.x += dtTime * 120.0f * m_speedMapX;

		// Velocity is zeroed because the position is set directly just below.
		m_tsunamiObject.rigidbody2D.velocity = Vector2.zero;

		pos.y = nextY * 120.0f;

		m_tsunamiObject.SetMapPos(pos / 120.0f);
	}

	public override float ChopX(float dtTime) {
		float speed = m_speedMapX * 1.2f * Gameplay.Instance.GameUnitScaled;
		Vector2 tsunamiPos = m_tsunamiObject.rectTransform.anchoredPosition;

		float tsunamiPosX = tsunamiPos.x / 120.0f;
		for(int i=0; i<m_zombies.Length; i++) {
			if(m_zombies[i] == null) {
				continue;
			}

			// lock postion x
			m_zombies[i].rigidbody2D.velocity = Vector2.zero;
			m_zombies[i].rigidbody2D.gravityScale = 0;

			// Each zombie trails the tsunami by 1.2 anchored units per slot index. It closes the
			// gap by at most 1.25 times the tsunami's speed per step.
			float expectedPosX = tsunamiPos.x + (-i) * 0.01f * 120.0f;
			Vector2 nextPos = Vector2.MoveTowards(m_zombies[i].rectTransform.anchoredPosition, new Vector2(expectedPosX, tsunamiPos.y), dtTime * 120 * m_speedMapX * 1.25f);
			m_zombies[i].SetMapPos(nextPos / 120F);
		}

		return tsunamiPosX;
	}

	public override void ProcessWinMission(float dtTime) {
		base.ProcessWinMission(dtTime);
	}
}
