/*
 * Drives a zombie-dropping flyer. It moves right at 4 map units per second while left of x = 0.
 * From there it looks straight down for ground. On wide enough ground it releases m_zomPerSpawn
 * zombies and waits about one second before the next drop. After m_spawnCount drops it deactivates
 * itself.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class UFOObject : BaseObject
{
    int m_zomPerSpawn;
    int m_spawnCount;
    float m_timeFactor;
    // Use this for initialization
    void Start()
    {
    }
    public void Setup(int zomPerSpawn, int spawnCount, bool bInvisible = true)
    {
        gameObject.SetActive(true);
        m_zomPerSpawn = zomPerSpawn;
        m_spawnCount = spawnCount;
        // Starting the timer at 1 lets the first ground check happen on the very first step past x
        // = 0.
        m_timeFactor = 1;
    }
    void Move(float dtTime)
    {
        Vector2 l_MapPos = mapPos;
        l_MapPos.x += dtTime * 4f;
        SetMapPos(l_MapPos);
    }

    public override void OnGameStep(float dtTime)
    {
        if (m_mapPos.x < 0)
        {
            Move(dtTime);
        }
        else
        {
            // After a drop the timer restarts at 0, so about one second of dtTime must pass before
            // the next drop.
            if(m_timeFactor < 1)
            {
                m_timeFactor += dtTime;
                return;
            }
            RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector3.down, 1000,LayerMask.GetMask("Ground"));
            GroundObject groundObj = null;
            if (hit.collider != null)
            {
                groundObj = hit.collider.gameObject.GetComponent<GroundObject>();
                if(groundObj != null)
                {
                    // Ground narrower than the truncated move speed plus one is rejected. For
                    // example, at speed 3.7 the limit is 3 + 1 = 4, so a width of 3 makes the UFO
                    // keep moving.
                    if(groundObj.mapSize.x < (int)Gameplay.Instance.GetCurrenMoveXSpeed() + 1)
                    {
                        groundObj = null;
                    }
                }
            }
            if (groundObj)
            {
                m_spawnCount--;
                for (int i = 0; i < m_zomPerSpawn; i++)
                {
                    Gameplay.Instance.SignalGainZombie(m_mapPos);
                }
                if (m_spawnCount<=0)
                {
                    gameObject.SetActive(false);
                }
                else
                {
                    m_timeFactor = 0;
                }
            }
            else
            {
                Move(dtTime);

            }
        }
    }

    public override void PlayAnim(string animName, bool bLoop = false, Spine.AnimationState.TrackEntryDelegate onCompleteCallBack = null)
    {
    }
}
