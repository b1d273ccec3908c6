/*
 * Places a map object that is either a person on foot at a map position or a passenger pinned to a
 * local position in a vehicle, and moves it through its kill and death sequence. Setup resets all
 * death flags and chooses the mode. Each Kill variant records the death position, disables the
 * collider, hides the help panel and text, sets a flag on DataBindingHuman and plays a sound; most
 * also report to LocalStatisticsTracker. OnGameStep then pins the body to its killer or drifts it
 * left from the recorded anchor. OnDieDone turns the final position into map units (pixels divided
 * by 120), signals Gameplay and deactivates the object.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using System.Collections;
using Simple_Utility_Template;

public class HumanObject : BaseObject
{
	CapsuleCollider2D m_capsuleCollider2D;

    /// <summary>
    /// Caches the lookup only once a collider is found, so an object without a CapsuleCollider2D
    /// queries again on every access.
    /// </summary>
    public CapsuleCollider2D capsuleCollider2D {
        get {
            if( m_capsuleCollider2D == null )
            {
                m_capsuleCollider2D = gameObject.GetComponent<CapsuleCollider2D>();
            }

            return m_capsuleCollider2D;
        }
    }

    bool m_rotateControllerChecked = false;
    Rotate m_rotateController;

    /// <summary>
    /// The checked flag makes a missing Rotate child a single lookup: a null result is cached and
    /// returned from then on.
    /// </summary>
    public Rotate rotateController {
        get {
            if( !m_rotateControllerChecked )
            {
                m_rotateControllerChecked = true;

                m_rotateController = gameObject.GetComponentInChildren<Rotate>();
            }
            
            return m_rotateController;
        }
    }
    [SerializeField]
	private GameObject m_collideEffect;
	[SerializeField]
	private GameObject m_spawnParticle;
	[SerializeField]
	GameObject m_helpPanel;
	[SerializeField]
	GameObject m_helpText;
    /// <summary>
    /// Suffix for the sound keys "HH_" (seen) and "EH_" (killed) that are passed to SFXManager.
    /// </summary>
    public int m_humanID = 1;
    /// <summary>
    /// Shared by every instance and advanced only by on-foot Setup calls, so vehicle humans keep
    /// whatever m_spawnId they held before.
    /// </summary>
    public static int s_lastSpawnId = 0;

    int m_spawnId;

    public int spawnId
    {
        get
        {
            return m_spawnId;
        }
    }

    int m_groupId;

    public int groupId
    {
        get
        {
            return m_groupId;
        }
    }

    [SerializeField]
    DataBindingHuman dataBinding;

	[SerializeField]
	UnityEngine.Rendering.SortingGroup sortingGroup;

    bool m_bIsVehicleHuman = false;

    public bool IsVehicleHuman
    {
        get
        {
            return m_bIsVehicleHuman;
        }
        set
        {
            m_bIsVehicleHuman = value;
        }
    }

    /// <summary>
    /// Local position that OnGameStep reapplies each step while a vehicle human has had no
    /// accident.
    /// </summary>
    Vector2 m_vehiclePos;

    bool isSeen;

    /// <summary>
    /// Guards Kill, KillByNinja, KillByTornado and KillByGhost; the car variants are guarded by
    /// m_bHasCarAccident instead, so an on-foot death does not block a later car kill.
    /// </summary>
    bool m_bAlive;

    bool m_bHasCarAccident;

	/// <summary>
	/// Runs once per object, while Setup repeats these resets on every spawn; the lookups here
	/// replace any serialized references.
	/// </summary>
	void Start()
	{
		m_bAlive = true;
		m_bHasCarAccident = false;

        dataBinding = GetComponent<DataBindingHuman>();

		sortingGroup = transform.GetComponent<UnityEngine.Rendering.SortingGroup>();
	}

	/// <summary>
	/// The vector from corner to center is minus the half extent, so cameraCenter.x -
	/// centerToCorner.x is the camera's right edge x. With the camera center at x 0 and half width
	/// 5, the sound plays once when x lies in [-5, 5]. A step that just played the sound waits only
	/// 0.2 s; any other step waits one frame and then 0.2 s.
	/// </summary>
	IEnumerator DetectIncamera()
	{
		
		while (true) 
		{
			Vector3 cameraCorner = Camera.main.ScreenToWorldPoint( new Vector3( Screen.width, Screen.height, 0) );
			Vector3 cameraCenter = Camera.main.ScreenToWorldPoint( new Vector3( Screen.width / 2, Screen.height / 2, 0) );

			Vector3 centerToCorner =  cameraCenter - cameraCorner;

			bool justSeen = false;

			if(transform.position.x <= (cameraCenter.x - centerToCorner.x))
			{
				if(transform.position.x >= -(cameraCenter.x - centerToCorner.x) && isSeen == false)
				{
					isSeen = true;
					SFXManager.instance.PlaySound("HH_" + m_humanID);
					justSeen = true;
				}
			}
			

			if (!justSeen)
			{
				yield return null;
			}
			yield return new WaitForSeconds(0.2f);
		}
	}

    /// <summary>
    /// Reusable spawn entry point that clears every death flag before choosing the vehicle or
    /// on-foot setup.
    /// </summary>
    public void Setup( int gid, Vector2 spawnPos, bool isVehicleHuman = false )
    {
		isSeen = false;

        m_bAlive = true;
		m_bHasCarAccident = false;
		m_isKillByTornado = false;
        m_isOnFire = false;

        if (isVehicleHuman == true) {
			m_vehiclePos = spawnPos;
			m_helpPanel.SetActive (false);
			m_helpText.SetActive (false);
			ActiveAnimationCulling = false;
		} else {
			// Post-increment, so the first on-foot human gets id 0.
			m_spawnId = s_lastSpawnId++;
			m_groupId = gid;
			ActiveAnimationCulling = true;

			// Must follow the reset of m_bAlive above, because the SetMapPos override ignores
			// calls while the human is dead.
			SetMapPos(spawnPos);

			// Shows the help panel and text only when the random roll from 1 to 100 comes out
			// below 80.
			if (Gamelogic.Extensions.GLRandom.Range (1, 100) < 80) {
				m_helpPanel.SetActive (true);
				m_helpText.SetActive (true);
			} else {
				m_helpPanel.SetActive (false);
				m_helpText.SetActive (false);
			}
		}

        // Vehicle humans get no collisions of their own, so only the car kill methods reach them.
        capsuleCollider2D.enabled = !isVehicleHuman;

		if (isVehicleHuman == false) {
			if (dataBinding != null) {
				dataBinding.IdleState1 = true;
			}
		} else {
			if (dataBinding != null) {
				dataBinding.IdleState2 = true;
			}
		}

        if ( dataBinding != null )
        {
            // The animator stays off until OnGameStep sees the human within map x < 8, or until
            // ActiveAnimation is called.
            dataBinding.ani.enabled = false;
        }

        m_starToFly = false;

        IsVehicleHuman = isVehicleHuman;
        m_collideEffect.SetActive( false );

        if ( sortingGroup != null )
        {
            sortingGroup.sortingOrder = 2;
        }

		PlayDefaultAnim( true );

    }

	void OnBecameInvisible()
	{
	}
	/// <summary>
	/// Unity calls this each time a renderer turns visible, so the sound can repeat as the human
	/// leaves and re-enters view.
	/// </summary>
	void OnBecameVisible()
	{
		SFXManager.instance.PlaySound("HH_" + m_humanID);
	}
		
	/// <summary>
	/// m_isOnFire selects the death flag and the statistics bonus: DieByKingKong with GiantZ, or
	/// DieByMonster with None.
	/// </summary>
	public void Kill( RectTransform attacker = null )
    {
        if ( m_bAlive == false )
        {
            return;
        }

        if (m_isOnFire)
        {
            if (dataBinding != null)
            {
                dataBinding.DieByKingKong = true;
            }
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_EAT_HUMAN, null, BonusType.GiantZ);
        }
        else
        {
            if (dataBinding != null)
            {
                dataBinding.DieByMonster = true;
            }
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_EAT_HUMAN, null, BonusType.None);
        }

		m_deathMapPos = mapPos;
		// Start point for the leftward drift that OnGameStep applies after death.
		m_deathAnchorPos = rectTransform.anchoredPosition;
		m_bAlive = false;
        m_starToFly = false;
        m_deathFactor = 0.0f;
        capsuleCollider2D.enabled = false;
		m_helpPanel.SetActive (false);
		m_helpText.SetActive (false);
        m_collideEffect.SetActive( true );
        playerAttacking = attacker;

        SFXManager.instance.PlaySound( "EH_" + m_humanID );
    }

    public void KillByNinja( RectTransform attacker = null )
    {
        if ( m_bAlive == false )
        {
            return;
        }
        if (dataBinding != null)
        {
            dataBinding.DieByNinja = true;
        }
        m_deathMapPos = mapPos;
        m_deathAnchorPos = rectTransform.anchoredPosition;
        m_bAlive = false;
        m_starToFly = false;
        m_deathFactor = 0.0f;
        capsuleCollider2D.enabled = false;
		m_helpPanel.SetActive (false);
		m_helpText.SetActive (false);
        m_collideEffect.SetActive( true );
        playerAttacking = attacker;

        SFXManager.instance.PlaySound( "EH_" + m_humanID );
    }

	private bool m_isKillByTornado = false;

	private float m_deathFactor;

	private float eslapedTime = 0;

	private Vector2 m_deathMapPos;

	private Vector2 m_deathAnchorPos;

	private RectTransform m_tornadoCauseDeath;

	/// <summary>
	/// The body then follows the tornado's anchored position in OnGameStep, and OnDieDone reports
	/// that position.
	/// </summary>
	public void KillByTornado( RectTransform tornado )
    {
        if ( m_bAlive == false )
        {
            return;
        }
            
        m_deathMapPos = mapPos;
        m_deathAnchorPos = rectTransform.anchoredPosition;
        m_bAlive = false;
        m_starToFly = false;
        m_deathFactor = 0.0f;
        capsuleCollider2D.enabled = false;
		m_helpPanel.SetActive (false);
		m_helpText.SetActive (false);

		// kill by tornado
		m_isKillByTornado = true;
		m_tornadoCauseDeath = tornado;

        if ( dataBinding != null )
        {
            dataBinding.DieByTornado = true;
        }

		sortingGroup.sortingOrder = 2;

		SFXManager.instance.PlaySound( "EH_" + m_humanID );

        LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_EAT_HUMAN, null, BonusType.Tsunami);
    }

    /// <summary>
    /// Guarded only by m_bHasCarAccident, so it still runs on a human already killed on foot,
    /// although SetMapPos then does nothing.
    /// </summary>
    public void KillByFlipCar( RectTransform attacker )
    {
        if ( m_bHasCarAccident == true )
        {
            return;
        }
        
      // Reparents to the grandparent so the body stops moving with its vehicle; Unity keeps the
      // world position, and anchoredPosition becomes relative to the new parent.
      transform.parent = transform.parent.parent;
       // Pixels to map units: an anchored position of (240, 60) gives a map position of (2, 0.5).
       Vector2 newMapPos = rectTransform.anchoredPosition / 120;

       // Has to come before m_bHasCarAccident is set, since the override ignores crashed vehicle
       // humans.
       SetMapPos(newMapPos);

		m_deathMapPos = newMapPos;
        m_deathAnchorPos = rectTransform.anchoredPosition;
        m_bHasCarAccident = true;
        m_starToFly = false;
        m_deathFactor = 0.0f;
        capsuleCollider2D.enabled = false;

        playerAttacking = attacker;

		m_helpPanel.SetActive (false);
		m_helpText.SetActive (false);

        if ( dataBinding != null )
        {
            dataBinding.DieInCar = true;
        }

        SFXManager.instance.PlaySound( "EH_" + m_humanID );

        // A ninja attacker triggers two statistics actions, first with the Ninja bonus and then
        // with None.
        bool byNinja = attacker != null && typeof(NinjaObject).IsInstanceOfType(attacker.GetComponent<BaseObject>());
        if (byNinja)
        {
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_EAT_HUMAN, null, BonusType.Ninja);
        }
        LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_EAT_HUMAN, null, BonusType.None);
    }

    /// <summary>
    /// Follows the car-accident route, with the DieByDragon flag and the GiantZ bonus, and stores
    /// no attacker.
    /// </summary>
    public void KillByGiantzFlame()
    {
        if (m_bHasCarAccident == true)
        {
            return;
        }

        transform.parent = transform.parent.parent;
        Vector2 newMapPos = rectTransform.anchoredPosition / 120;

        SetMapPos(newMapPos);

        m_deathMapPos = newMapPos;
        m_deathAnchorPos = rectTransform.anchoredPosition;
        m_bHasCarAccident = true;
        m_starToFly = false;
        m_deathFactor = 0.0f;
        capsuleCollider2D.enabled = false;

        m_helpPanel.SetActive(false);
        m_helpText.SetActive(false);

        if (dataBinding != null)
        {
            dataBinding.DieByDragon = true;
        }

        SFXManager.instance.PlaySound("EH_" + m_humanID);

        LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_EAT_HUMAN, null, BonusType.GiantZ);
    }

    /// <summary>
    /// Setting m_bHasCarAccident makes OnGameStep skip the tornado pinning, but OnDieDone still
    /// reports the tornado's position.
    /// </summary>
    public void KillByFlipCarAndTornado( RectTransform tornado )
    {
        if ( m_bHasCarAccident == true )
        {
            return;
        }
        
		transform.parent = transform.parent.parent;
		Vector2 newMapPos = rectTransform.anchoredPosition / 120;
		SetMapPos(newMapPos);

		m_deathMapPos = newMapPos;
        m_deathAnchorPos = rectTransform.anchoredPosition;
		m_isKillByTornado = true;
        m_bHasCarAccident = true;
        m_starToFly = false;
        m_deathFactor = 0.0f;
        capsuleCollider2D.enabled = false;
		m_helpPanel.SetActive (false);
		m_helpText.SetActive (false);

        m_tornadoCauseDeath = tornado;

        if ( dataBinding != null )
        {
            dataBinding.DieByTornado = true;
        }

        SFXManager.instance.PlaySound( "EH_" + m_humanID );
        LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_EAT_HUMAN, null, BonusType.Tsunami);
    }

    /// <summary>
    /// Sets both the tornado and accident flags, so the body is not pinned to the ghost but still
    /// dies at the ghost's position. This also blocks any later car kill.
    /// </summary>
    public void KillByGhost( RectTransform ghost )
    {
        if ( m_bAlive == false )
        {
            return;
        }

        m_deathMapPos = mapPos;
        m_deathAnchorPos = rectTransform.anchoredPosition;
        m_bAlive = false;
        m_starToFly = false;
        m_deathFactor = 0.0f;
		m_isKillByTornado = true;
        m_bHasCarAccident = true;

        capsuleCollider2D.enabled = false;
		m_helpPanel.SetActive (false);
		m_helpText.SetActive (false);

		// kill by ghost
        m_tornadoCauseDeath = ghost;

        if ( dataBinding != null )
        {
            dataBinding.DieByGhost = true;
        }

        SFXManager.instance.PlaySound( TypeSound.Kill_Human_By_Ghost );
        LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_EAT_HUMAN, null, BonusType.Dragon);
    }

    public void KillByGhostAndFlipCar(RectTransform ghost)
    {
        if ( m_bHasCarAccident == true )
        {
            return;
        }
        
		transform.parent = transform.parent.parent;
		Vector2 newMapPos = rectTransform.anchoredPosition / 120;
		SetMapPos(newMapPos);

        m_deathMapPos = newMapPos;
        m_deathAnchorPos = rectTransform.anchoredPosition;
        m_isKillByTornado = true;
        m_bHasCarAccident = true;
        m_starToFly = false;
        m_deathFactor = 0.0f;
        capsuleCollider2D.enabled = false;
        m_helpPanel.SetActive(false);
        m_helpText.SetActive(false);

        m_tornadoCauseDeath = ghost;

        if ( dataBinding != null )
        {
            dataBinding.DieByGhost = true;
        }

        SFXManager.instance.PlaySound( TypeSound.Kill_Human_By_Ghost );
        LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_EAT_HUMAN, null, BonusType.Dragon);
    }

    /// <summary>
    /// Set by OnFire, cleared in Setup, and read only by Kill.
    /// </summary>
    bool m_isOnFire = false;

    public void OnFire()
    {
        m_isOnFire = true;
    }

	RectTransform playerAttacking;

    /// <summary>
    /// The order matters: tornado pinning wins, vehicle humans skip the base step, and dead on-foot
    /// humans drift instead of running the activation checks.
    /// </summary>
    public override void OnGameStep( float dtTime )
    {
		if (m_isKillByTornado && !m_bHasCarAccident ) {
			m_deathFactor += dtTime;

			
			rectTransform.anchoredPosition = m_tornadoCauseDeath.anchoredPosition;
			return;
		}

        if ( IsVehicleHuman == true )
        {
            if ( m_bHasCarAccident == true )
            {
                m_deathFactor += dtTime;

                // With a move speed of 2, distance is 2 * 120 * 0.5 = 120, so after 0.5
                // accumulated seconds the body sits 60 px left of its death anchor.
                float distance = Gameplay.Instance.GetCurrenMoveXSpeed() * 120 * 0.5f;

                float curDistance = m_deathFactor * distance;

                rectTransform.anchoredPosition = m_deathAnchorPos + Vector2.left * curDistance;
            }
            else
            {
                transform.localPosition = m_vehiclePos;
            }
            
            return;
        }
        base.OnGameStep( dtTime );

        if ( m_bAlive == false )
        {
            m_deathFactor += dtTime;

            // Half the vehicle crash rate: speed 2 gives 60 px per accumulated second.
            float distance = Gameplay.Instance.GetCurrenMoveXSpeed() * 120 * 0.25f;

            float curDistance = m_deathFactor * distance;

            rectTransform.anchoredPosition = m_deathAnchorPos + Vector2.left * curDistance;

            return;
        }

        // Deactivation happens before the animator check, and that check tests activeSelf, so a
        // culled human is not re-enabled in the same step.
        if ( m_mapPos.x < -8 )
        {
            gameObject.SetActive(false);
        }

        if( m_mapPos.x < 8  && gameObject.activeSelf && dataBinding.ani.enabled == false )
        {
            dataBinding.ani.enabled = true;
        }
    }

    /// <summary>
    /// Freezes the position of dead humans and crashed vehicle humans, leaving movement to the
    /// drift code in OnGameStep.
    /// </summary>
    public override void SetMapPos (Vector2 mapPos)
    {
        if ( m_bAlive == false || ( m_bHasCarAccident == true && IsVehicleHuman == true ) )
        {
            return;
        }

        base.SetMapPos( mapPos );
        
    }

    /// <summary>
    /// Spine completion callback form of the public OnDieDone. An anchored position of (360, -120)
    /// becomes map position (3, -1) before zombie gain is signalled.
    /// </summary>
    void OnDieDone( TrackEntry trackEntry )
    {
        Vector2 mapPos = rectTransform.anchoredPosition / 120;

		if( m_isKillByTornado )
		{
			mapPos = m_tornadoCauseDeath.anchoredPosition / 120;
		}

        Gameplay.Instance.SignalGainZombie( mapPos );

        gameObject.SetActive( false );

    }

    public void OnDieDone()
    {
        Vector2 mapPos = rectTransform.anchoredPosition / 120;

        if (m_isKillByTornado)
        {
            mapPos = m_tornadoCauseDeath.anchoredPosition / 120;
        }

        Gameplay.Instance.SignalGainZombie(mapPos);

        gameObject.SetActive(false);
    }



    /// <summary>
    /// Resets the rotation and stops the Rotate child; no animation is played.
    /// </summary>
    public override void PlayDefaultAnim( bool bForce = false )
    {
        if ( rotateController != null )
        {
            transform.localEulerAngles = new Vector3(0.0f,0.0f,0.0f);
            rotateController.doRotate = false;
        }
    }

    

    /// <summary>
    /// Does nothing, so callers get no animation and onCompleteCallBack is never invoked.
    /// </summary>
    public override void PlayAnim( string animName, bool bLoop = false, Spine.AnimationState.TrackEntryDelegate onCompleteCallBack = null )
    {
        
    }

    public void ActiveAnimation()
    {
        if (dataBinding != null)
        {
            dataBinding.ani.enabled = true;
        }
    }


	bool m_starToFly = false;


}
