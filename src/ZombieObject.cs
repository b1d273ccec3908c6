/*
 * Drives one zombie: its scripted jump arc, its reactions to ground, humans, vehicles and bombs,
 * its deaths, its hat and its draw order. Setup resets the per-spawn state and must run before
 * each reuse. OnGameStep overrides vertical velocity while a jump is active, advances the map
 * position from the rigidbody velocity, and kills zombies that leave the play area. Collisions end
 * jumps, flip cars, or call DieWithReason. That method only marks the death on the animation
 * binding, and the kill is reported to Gameplay later through DieDone or OnDieDone. Hats are drawn
 * from Gameplay's shared list of hats already being worn.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using TMPro;

public class ZombieObject : BasePlayerObject
{
	[SerializeField]	
	protected TextMeshProUGUI	m_alignText;
	private Spine.Slot wearingHatSlot;       
	private Spine.Attachment wearingHatAttachment;
	protected bool				hasBeenKilled = false;
	protected DeathReason		killedReason;
	/// <summary>
	/// The car last hit from the left side. It is cleared on a roof landing, when the car flips, or
	/// once the zombie is 1 map unit past it.
	/// </summary>
	VehicleObject			collisionCar = null;

    public int m_zoombieID = 1;
	public DataBindingMonster dataBinding;
    private Spine.Unity.SkeletonAnimation currentAvatar;

    string wearingHatId = string.Empty;
	[SerializeField]
	private SpriteRenderer frontHat;    
	[SerializeField]
	private SpriteRenderer rearHat;
	[SerializeField]	
	private GameObject hatObject;
	[SerializeField]
	private Transform posHat;	 
    private Transform outnerFrontHat;
    private Transform outnerRearHat;   
    
    bool hasTriggerRun = false;
    private System.DateTime startRunTime = System.DateTime.UtcNow;

    private bool isGrounding;
    private BaseObject collGround;

	public bool					HasBeenKilled	{ get { return hasBeenKilled; } } 
        
    public BoxCollider2D triggerCol;
    public CircleCollider2D eventCol;
    public CircleCollider2D eventRadarCol;
    /// <summary>
    /// Until this is set, DieWithReason ignores deaths and DoJump skips its ground check.
    /// </summary>
    bool	m_bSpawnDone = false;
    public override bool        isSpawnDone		{ get { return m_bSpawnDone; } set { m_bSpawnDone = value; } }

	protected int		m_alignIdx;
	protected int		m_unitId;
	void Awake()
	{
	}
	void Start() {
        Type = BonusType.None;
        sortingGroup = GetComponent<SortingGroup>();
    }
	public int alignIdx { get { return m_alignIdx; } }
	public int unitId { get { return m_unitId; } }
    
    public string WearingHatId
    {
        get { return wearingHatId; }
        set { wearingHatId = value; }
    }
    private SortingGroup sortingGroup;

    public bool IsCollsionWithCar
	{
		// True while a left-side car contact is still being tracked.
		get { return collisionCar != null; }
	}
    public bool HasTriggerRun
    {
        get { return hasTriggerRun; }
        set { hasTriggerRun = value; }
    }
    /// <summary>
    /// Resets every per-spawn field so a pooled zombie can be reused: name, jump timers, death
    /// flags, hat, draw order, animation and gravity.
    /// </summary>
    public virtual void Setup(int alignIdx, int unitId)
	{
        if (dataBinding == null)
        {
            dataBinding = GetComponent<DataBindingMonster>();
        }
        if (sortingGroup == null)
        {
            sortingGroup = GetComponent<SortingGroup>();
        }
        m_bSpawnDone = false;
        m_unitId = unitId;
        name = "Zom_" + m_unitId;

        isJumping = false;
        m_canKeepJump = false;
        m_jumpTime = 0;
        m_releaseJumpTime = 0;
        hasBeenKilled = false;
        if (dataBinding != null)
        {
            dataBinding.Dead = false;
        }
        WearingHatId = string.Empty;
        // Must run before SetAlignIdx, because the draw order depends on whether a hat was
        // assigned.
        WearAHat();
        
        SetAlignIdx(alignIdx);
        PlayDefaultAnim(true);
        // Restores gravity, which a jump interrupted by reuse may have left at 0.
        rigidbody2D.gravityScale = Gameplay.Instance.GameUnitScaled;

        startRunTime = System.DateTime.UtcNow;
        hasTriggerRun = false;
    }
    /// <summary>
    /// Draw order: alignIdx 0 draws at 8 above all others; other zombies get 7 with a hat and 6
    /// without.
    /// </summary>
    public void SetAlignIdx(int alignIdx)
    {
        m_alignIdx = alignIdx;
        if (alignIdx == 0)
        {
            GetComponent<SortingGroup>().sortingOrder = 8;
        } 
        else if (WearingHatId != string.Empty)
        {
            GetComponent<SortingGroup>().sortingOrder = 7;
        }
        else
        {
            GetComponent<SortingGroup>().sortingOrder = 6;
        }
        
	}
	/// <summary>
	/// Returns whether the press was taken. A first press starts a jump. A press while jumping,
	/// before 0.45 s of jump time and while the keep-jump window is open, stretches the arc: at 0.3
	/// s m_releaseJumpTime becomes 0.33, so the arc lasts 0.6 + 0.33 = 0.93 s.
	/// </summary>
	public override bool DoJump()
	{
		if ( hasBeenKilled )
			return false;
			
		if (m_bJumping)
		{
			if ( m_jumpTime < 0.45f )
			{
				if (m_canKeepJump)
				{
					m_releaseJumpTime = m_jumpTime * 1.1f;
					PlayLongJumpAnim();
				}
				else return false;
			}
			else return !m_canKeepJump;
		}
		else
		{	
			// --- Ensure that m_beginJumpY calculated properly 
			if ( isSpawnDone )
			{
    			// Once spawned, a zombie that is not on ground cannot start a jump, but the press
    			// still counts as handled.
    			if ( !Gameplay.Instance.IsInGround(rectTransform.anchoredPosition, rectTransform.rect.width/2) )
				    return true;
			}
			// --- end of ensure
				
			if (!m_bJumping)
			{
				m_canKeepJump = true;
				// Gravity is zeroed because OnGameStep sets the vertical velocity itself for the
				// whole arc.
				rigidbody2D.gravityScale = 0;
				m_releaseJumpTime = 0.01f;
				m_bJumping = true;
				m_jumpTime = 0;
				m_trackBeginJumpTime = Time.fixedTime;
				m_trackBeginJumpTime = Time.fixedTime;
				// The arc is measured from this height, so it is recorded before any movement of
				// this jump.
				m_beginJumpY = m_mapPos.y;
				
				PlayShortJumpAnim();
                if (IsAllowPlaySound)
                {
                    SFXManager.instance.PlaySound(TypeSound.ZombieJumpNormal);
                }
			}
		}
		return true;
	}
    /// <summary>
    /// Reacts by the other object's tag, then settles the jump state. The jump ends unless it hits
    /// the top of something within its first 0.1 s of jump time.
    /// </summary>
    public override void OnCollisionEnter2D(Collision2D coll)
	{	
		bool isInLeftSideColl	= false;
		bool isInTopSideColl	= false;
        // Contacts with disabled colliders are ignored completely, including the jump reset.
        if (!coll.collider.enabled)
            return;
		BaseObject	collObject	= coll.gameObject.GetComponent<BaseObject>();
		
		if (collObject != null)
		{
			isInLeftSideColl	= IsInLeftSide(collObject);
			isInTopSideColl		= IsInTopSide(collObject);
		}

		if (coll.gameObject.tag == "Ground")
		{
			collGround = collObject;
			if (m_bJumping && isInLeftSideColl)
			{
				isGrounding = true;
			}
		}			
		else if (coll.gameObject.tag == "Human")
		{
			HumanObject human = coll.gameObject.GetComponent<HumanObject>();
			// Touching a human always kills that human.
			human.Kill(rectTransform);
		} 
		else if (coll.gameObject.tag == "Car")
		{
			if (coll.contacts.Length > 0)
			{
				VehicleObject car = coll.gameObject.GetComponent<VehicleObject>();
                // Try to touch roof
                if (isInTopSideColl)
                {
                    // Landing on a roof drops this zombie's car contact and makes the car reset
                    // its list of hit monsters.
                    collisionCar = null;
                    car.SignalHasAnythingOnRoof();
                    ResetCollisionCar();
					car.ResetHitMonsters();
                }
				if (isInLeftSideColl)
				{
					collisionCar = car;
					
					// A true result from OnHit counts as a flip, and the vehicle type picks the
					// statistic. Other types record nothing.
					if (car.OnHit(m_unitId, this))
					{
						if (car.vehicleType == VehicleType.DUST_BIN)
						{
							LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_VEHICLE);
						}
						else if (car.vehicleType == VehicleType.CAR)
						{
							LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_CAR);
						}
						else if (car.vehicleType == VehicleType.BUS)
						{
							LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_BUS);
						}
						else if (car.vehicleType == VehicleType.TANK)
						{
							LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_FLIP_TANK);
						}
					}
				}			

			}
		}
		else if (coll.gameObject.tag == "Moving")
		{
			if (coll.contacts.Length > 0)
			{
				MovingCar mCar = coll.gameObject.GetComponent<MovingCar>();
				// Try to touch roof
                if (isInTopSideColl)
                    mCar.SignalHasAnythingOnRoof();

				if (isInLeftSideColl)
				{
                    // A random roll may turn the vehicle into gold instead: it is hidden and gold
                    // appears at its position.
                    if (!Gameplay.Instance.RandomCoinCar())
                    {
                        SFXManager.instance.PlaySound(TypeSound.Exp_Car_4);
                        mCar.HitByPlayer();
                        DieWithReason(mCar.isHelicopter ? DeathReason.Helicopter : DeathReason.MovingVehicle);
                    }
                    else
                    {
                        coll.gameObject.SetActive(false);
                        mCar.BuffTurnGold(coll.transform.position);
                    }
				}			

			}
		}
		else if (coll.gameObject.tag == "Bomb")
		{
			BombObject bomb = coll.gameObject.GetComponent<BombObject>();
			// Without a data binding the bomb neither explodes nor kills.
			if (!Gameplay.Instance.RandomCoinBomb())
			{
                if (dataBinding!=null) {
                    string clipName = dataBinding.GetCurrentNameAnimationClip();
                    // The last three letters of the current animation name decide; a name ending
                    // in "ear" leaves both the zombie and the bomb untouched.
                    string clipEnd = clipName.Substring(clipName.Length - 3);
                    if (clipEnd!="ear")
                    {
                        DieWithReason(DeathReason.Bomb);
                        bomb.Explosion();
						Simple_Utility_Template.Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_DESTROY_BOMB, 0);
					}
                }
			} else
            {
				coll.gameObject.SetActive(false);
				bomb.BuffTurnGold(coll.transform.position);
            }
		}
		
        bool fixRotationWhenTouchGround = false;

		if (isJumping && collObject != null)
		{			
            // Touching a top surface this early in a jump keeps the jump going instead of ending
            // it.
            if (isInTopSideColl && m_jumpTime < 0.1f)
            {
                fixRotationWhenTouchGround = true;
            }

            // Fix Rot
            if (isJumping && !fixRotationWhenTouchGround)
            {
                Vector2 v = rigidbody2D.velocity;
                // Upward speed is capped at 360 before the landing is resolved.
                if (v.y > 360 ) 
                    v.y = 360;
                rigidbody2D.velocity = v;
            }
            
            if (!fixRotationWhenTouchGround)
            {
                // Calc the adjust pos
                SolveLiftJump(collObject);
                EndJump();
            }
		}
		// Just reset jumping state
		else
		{
			EndJump();
		}
	
	}
    /// <summary>
    /// While jumping, the target height is a parabola: start + h·(0.25 − (t/d − 0.5)²), with d =
    /// 0.6 + m_releaseJumpTime and h = 6d. A short jump has d = 0.61 and h = 3.66, so at t = 0.305
    /// it peaks 0.915 units above its start.
    /// </summary>
    public override void OnGameStep(float dtTime)
    {
        if (hasBeenKilled)
            return;

        // Steps of 0.01 s or less skip the arc update, so dividing by the step below stays
        // large-denominator.
        if (m_bJumping && dtTime > 0.01f)
        {
            m_jumpTime += dtTime;

            float elapsed = m_jumpTime;
            float duration = 0.6f + m_releaseJumpTime;
            float h = 6 * duration;

            float yv = (m_beginJumpY + h * (0.25f - ((elapsed / duration) - 0.5f) * ((elapsed / duration) - 0.5f))) - m_mapPos.y;

            // The gap to the target, divided by the step, gives the velocity that lands the body
            // on the curve this step.
            yv /= dtTime;
            yv *= Gameplay.Instance.GameUnitScaled;

            Vector2 v = rigidbody2D.velocity;
            v.y = yv;

            rigidbody2D.velocity = v;
            
            m_maxYJump = Mathf.Max(m_maxYJump, mapPos.y);
        }


		// The bool cast uses Unity's object test, so a destroyed car also counts as none.
		if ((bool) collisionCar) 
		{
			if ( collisionCar.IsFlipping || mapPos.x - collisionCar.mapPos.x >= 1f )
				collisionCar = null;
		}

		// Moves by velocity times step, dividing out GameUnitScaled to return to map units.
		Vector2 newPos = mapPos + rigidbody2D.velocity * dtTime / Gameplay.Instance.GameUnitScaled;
        SetMapPos(newPos);
		KillOutBound();
	}
	
	/// <summary>
	/// Three exits are checked in order. Each plays a death sound and reports the zombie to
	/// Gameplay: off the left of the camera, more than 4 units behind stuckWeight, or below y −4.5.
	/// The sound is "DZ_" plus the id, and ids of 6 and above use id − 1, so 6 plays DZ_5.
	/// </summary>
	public virtual void KillOutBound()
	{
		float bandWidth = Camera.main.orthographicSize;
		float pad = bandWidth * 0.5f;

		Vector3 transformToViewportPos = Camera.main.transform.InverseTransformPoint(transform.position);
		
		Vector3 size = rectTransform.sizeDelta;

        // For debug zoombie run off bounds
		if (transformToViewportPos.x + size.x  + pad < - bandWidth*0.5f)
        {
            if (m_zoombieID < 6)
            {
                SFXManager.instance.PlaySound("DZ_" + m_zoombieID);
            }
            else
            {
                SFXManager.instance.PlaySound("DZ_" + (m_zoombieID -1));
            }
            Gameplay.Instance.SignalKillZombie(this, DeathReason.BeBlocked);
        }

		else if (mapPos.x - Gameplay.Instance.stuckWeight < -4)
        {
            if (m_zoombieID < 6)
            {
                SFXManager.instance.PlaySound("DZ_" + m_zoombieID);
            }
            else
            {
                SFXManager.instance.PlaySound("DZ_" + (m_zoombieID - 1));
            }
            Gameplay.Instance.SignalKillZombie(this, DeathReason.BeBlocked);
        }
        else if (mapPos.y < -4.5f)
        {
            if (m_zoombieID < 6)
            {
                SFXManager.instance.PlaySound("DZ_" + m_zoombieID);
            }
            else
            {
                SFXManager.instance.PlaySound("DZ_" + (m_zoombieID - 1));
            }
            Gameplay.Instance.SignalKillZombie(this, DeathReason.Hole);
        }
        
	}
	/// <summary>
	/// Lifts a zombie sunk into ground p toward p's top, by at most m_dtGameTime·8·120 UI units per
	/// call. The result is stored in map units, hence the division by 120.
	/// </summary>
	public virtual void FixInGround(BaseObject p)
	{	
		if (p != null)
		{
			bool hasfix = false;
			
			float speed = Gameplay.Instance.m_dtGameTime * 8 * 120;

			Vector2 anchoredPos = rectTransform.anchoredPosition;

			float halfCollArea = 0.85f * (rectTransform.rect.width / 2) ; 
			// The probe pad is 85% of half the width, clamped to 12..54: a width of 160 gives 68,
			// which clamps to 54.
			halfCollArea = Mathf.Min(Mathf.Max(12, halfCollArea), 54);

			RectTransform collRect = p.rectTransform;
			Vector2 pCenter = collRect.anchoredPosition + collRect.rect.center;
			float pTop = pCenter.y + collRect.sizeDelta.y * 0.5f;

			if (IsObjectBelowGround(anchoredPos, halfCollArea, collRect))
			{
				anchoredPos.y = Mathf.MoveTowards(anchoredPos.y, pTop , speed);

                SetMapPos(anchoredPos / 120f);
				hasfix = true;
			}

			if (hasfix)
			{
				SolveInGround();
			} 
			else if (Gameplay.Instance.isInRebornBuff
				|| !isSpawnDone)
			{
				if (anchoredPos.y < 0f)
				{
					anchoredPos.y = Mathf.MoveTowards(anchoredPos.y, 0 , speed);

                    SetMapPos(anchoredPos / 120f);
				}
			}
		}
	}
	/// <summary>
	/// True when pos lies horizontally inside the box and between its centre and top, or within
	/// padX beyond either side and up to 96 units below the top.
	/// </summary>
	public virtual bool IsObjectBelowGround(Vector2 pos, float padX, RectTransform collRect)
	{
		Vector2 pCenter = collRect.anchoredPosition + collRect.rect.center;
		float pTop = pCenter.y + collRect.sizeDelta.y * 0.5f;	
		if( pos.x > pCenter.x - collRect.sizeDelta.x * 0.5f 
		 && pos.x < pCenter.x + collRect.sizeDelta.x * 0.5f
			)
		{
			if (pos.y < pTop
			 && pos.y > pCenter.y)
				return true;
		}
		else
		{
			if (
				   pos.x > pCenter.x - collRect.sizeDelta.x * 0.5f - padX
				&& pos.x < pCenter.x + collRect.sizeDelta.x * 0.5f + padX
				&& pos.y < pTop
				&& pos.y > pTop - 96	// If x over 128 then cannot under 96 height
				)
				return true;
		}
		return false;
	}
		
	//------------ Sounds ---------------
	public override void PlayAnim (string animName, bool bLoop = false, Spine.AnimationState.TrackEntryDelegate onCompleteCallBack = null) {
        if (currentAvatar == null)
            return;

        // Check exists animation name 
        if (currentAvatar.AnimationState.GetCurrent(0) != null && currentAvatar.AnimationName.Contains(animName) && !currentAvatar.AnimationState.GetCurrent(0).IsComplete)
        {
            // A non-finished animation on track 0 whose name contains animName is left running
            // rather than restarted.
            return;
        }

        // Only track 0 is used, and the callback is attached to this new entry alone.
        var trackEntry = currentAvatar.AnimationState.SetAnimation(0, animName, bLoop);
        if (onCompleteCallBack != null)
            trackEntry.Complete += onCompleteCallBack;
	}
    void ZombieObject_Complete(Spine.TrackEntry trackEntry)
    {
        PlayDefaultAnim();
    }
    public override void PlayDefaultAnim(bool bForce = false)
	{
        if (hasBeenKilled || currentAvatar == null)
			return;
	}
    /// <summary>
    /// Jump animations are driven by flags on the data binding, not by PlayAnim.
    /// </summary>
    public virtual void PlayShortJumpAnim()
    {
        if (dataBinding!=null) {
            dataBinding.Jump = true;
        }
	}
    public virtual void PlayLongJumpAnim()
    {
        if (dataBinding!=null) {
            dataBinding.JumpX2 = true;
        }
    }

    /// <summary>
    /// Takes the first equipped hat not yet in Gameplay's worn list, adds it there, and sets the
    /// front and rear sprites by the hat's index. When none is free, Find gives null and the zombie
    /// goes bare.
    /// </summary>
    public void WearAHat()
    {
        var newHatId = Gameplay.Instance.EquippedHatIdx.Find(item => !Gameplay.Instance.WearingHatId.Contains(item));
        if (newHatId != null)
        {
            Gameplay.Instance.WearingHatId.Add(newHatId);
            var hatIndex = Gameplay.Instance.GetHatIndex(newHatId);
            WearingHatId = newHatId;
            if (frontHat != null && rearHat != null)
            {
                frontHat.sprite = Singleton<LoaderManager>.Instance.HatFronts[hatIndex];
                rearHat.sprite = Singleton<LoaderManager>.Instance.HatRears[hatIndex];
            }
            SetActiveHat(true);
        }
        else
        {
            WearingHatId = string.Empty;

            SetActiveHat(false);
        }
    }

    private void SetActiveHat(bool isActive)
    {
        if (frontHat != null && rearHat != null)
        {
            frontHat.gameObject.SetActive(isActive);
            rearHat.gameObject.SetActive(isActive);            
        }
    }

	void KeepHatVisible()
	{
		if (wearingHatAttachment != null)
		{
			// Forces the saved hat attachment back onto its slot at full alpha.
			wearingHatSlot.A = 1;
			wearingHatSlot.Attachment = wearingHatAttachment;
		}
	}
	/// <summary>
	/// Only marks the death. hasBeenKilled stops OnGameStep and DoJump, and bomb and moving-vehicle
	/// deaths set animation flags; other reasons set none. Deaths while spawning or during the
	/// reborn buff are ignored.
	/// </summary>
	protected virtual void DieWithReason(DeathReason reason)
	{
		if ( !isSpawnDone )  // Not process monsters who is spawning (not stand on ground)
			return;
		if ( Gameplay.Instance.isInRebornBuff )
			return;
		hasBeenKilled = true;
		killedReason = reason;
		switch (reason)
		{
			case DeathReason.Bomb:
                if (dataBinding != null)
                {
                    dataBinding.Dead = true;
                    dataBinding.DieByBomb = true;
				}
				break;
			case DeathReason.MovingVehicle:
                if (dataBinding != null)
                {
                    dataBinding.Dead = true;
                    dataBinding.Die = true;
				}
				break;
		}
	}
	protected virtual void OnDieDone(Spine.TrackEntry trackEntry)
	{                
		// Both this callback form and DieDone report the reason stored by DieWithReason.
		Gameplay.Instance.SignalKillZombie(this, killedReason);
	}
    public void DieDone()
    {          
        Gameplay.Instance.SignalKillZombie(this, killedReason);
    }

    public void SetSortingGroup(int sorting)
    {
        // Needs sortingGroup, which Start or Setup fills in.
        sortingGroup.sortingOrder = sorting;
    }

    #region Collision
    public void ResetCollisionCar()
    {
        collisionCar = null;
    }
    #endregion
}
