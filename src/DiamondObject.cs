/*
 * A collectible coin that moves with the map until it is picked up, either by touching an object
 * tagged Player or Tsunami or by being drawn in through AbsorbByPlayer. Both paths set HasGone
 * first and credit Gameplay with the coin. When SignalGroup reports true for the coin's group,
 * they also add a perfect bonus. Both then run DOTween animations that end by deactivating the
 * object. Touch pickups are scaled by the active boost, while absorbed ones are not. Floating
 * texts are pooled prefabs obtained through CFX_SpawnSystem.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using Simple_Utility_Template;

public class DiamondObject : BaseObject
{
    public GameObject bubleText;
    public GameObject perfectText;
    public GameObject glow;

    int m_groupId;
    /// <summary>
    /// Set once by whichever pickup path runs first. The other path, the trigger handler and
    /// SetMapPos all return early while it is true, so a coin is credited once.
    /// </summary>
    bool m_hasGone;

    public int groupId
    {
        get { return m_groupId; }
        set
        {
            m_groupId = value;
        }
    }
    public bool HasGone
    {
        get
        {
            return m_hasGone;
        }
        set
        {
            m_hasGone = value;
        }
    }

    void Start()
    {
        HasGone = false;
    }
    public void InitAnim()
    {
    }

    public override void OnGameStep(float dtTime)
    {
        base.OnGameStep(dtTime);

        // m_mapPos is in map units, so the coin deactivates once it is more than 8 map units left
        // of the origin.
        if (m_mapPos.x < -8)
        {
            gameObject.SetActive(false);
        }

    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (HasGone)
        {
            return;
        }

        if (collision.CompareTag("Player") || collision.CompareTag("Tsunami"))
        {
            if (!HasGone)
            {
                // Setting this before any crediting means a second trigger contact arriving during
                // the same pickup returns at the top.
                HasGone = true;
                int coin_multiplied = 1;
                // The active boost's value multiplies both the base coin and the perfect bonus.
                // With a boost of 3 and a perfect bonus of 2, this pickup credits 3 and then 6.
                if (Singleton<BoostControl>.Instance.currentBoost != null)
                {
                    coin_multiplied = Singleton<BoostControl>.Instance.currentBoost.boost;
                }
                else
                {
                    coin_multiplied = 1;
                }
                Gameplay.Instance.GainDiamon(coin_multiplied, groupId);
                AnimationFxManager.Instance.CreateNewAnimationFx("lightGold", this.transform.position);
                DoAnim();
                ShowPlusOneBubleText();
                // The perfect bonus is credited with group -1 rather than this coin's groupId.
                if (Gameplay.Instance.SignalGroup(groupId))
                {
                    int extraCoinFromPerfect = Gameplay.Instance.GetExtraPerfectCoin();
                    if (extraCoinFromPerfect > 0)
                    {
                        Gameplay.Instance.GainDiamon(extraCoinFromPerfect * coin_multiplied, -1);
                    }
                    ShowPerfectBubbleText();
                }

                BonusType bonusType = collision.GetComponent<BasePlayerObject>().Type;
                LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_COLLECT_COIN, null, bonusType);
                Singleton<MissionTargetManager>.Instance.TriggerMission(MissionTrigger.COLL_COIN, coin_multiplied);
                Singleton<MissionTargetManager>.Instance.TriggerMission(MissionTrigger.COLL_COIN_BONUS, coin_multiplied);
                Singleton<MissionTargetManager>.Instance.TriggerMission(MissionTrigger.COLL_COIN_ANY_BONUS, coin_multiplied);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Returns whether or not play is running; nothing else happens per frame.
        if (!Gameplay.Instance.IsPlaying)
            return;
    }

    /// <summary>
    /// Once the coin has gone, map-driven positioning stops so the pickup tweens alone control it.
    /// Before that, the glow tracks whether a boost is active on every position update.
    /// </summary>
    public override void SetMapPos(Vector2 mapPos)
    {
        if (HasGone)
        {
            return;
        }

        if (Singleton<BoostControl>.Instance.currentBoost != null)
        {
            glow.SetActive(true);
        }
        else
        {
            glow.SetActive(false);
        }
        base.SetMapPos(mapPos);
    }

    /// <summary>
    /// The coin flies 123 right and 102 up while scaling to 2 over 0.5 s with InOutBack easing. It
    /// then shrinks back and returns to its captured start position over 0.4 s, deactivating about
    /// 0.9 s after pickup.
    /// </summary>
    void DoAnim()
    {
        //fly to direction
        Vector2 curPos = rectTransform.anchoredPosition;
        Vector2 flyPos = new Vector2(curPos.x + 123f, curPos.y + 102f);
        rectTransform.DOAnchorPos(flyPos, 0.5f);
        transform.DOScale(new Vector3(2f, 2f, 2f), 0.5f).SetEase(Ease.InOutBack).onComplete = () =>
        {
            //flyback to original position
            transform.DOScale(new Vector3(1f, 1f, 1f), 0.4f);
            rectTransform.DOAnchorPos(curPos, 0.4f).onComplete = () =>
            {
                gameObject.SetActive(false);
            };
        };
    }

    /// <summary>
    /// Credits a flat 1 coin and an unmultiplied perfect bonus. It then moves to the player's world
    /// position and scales up over 0.5 s and back down over 0.2 s. The +1 text appears only after
    /// deactivation, with boosted false, so it reads +1.
    /// </summary>
    public void AbsorbByPlayer(RectTransform playerPos)
    {
        if (HasGone)
        {
            return;
        }
        HasGone = true;

        Gameplay.Instance.GainDiamon(1, groupId);

        AnimationFxManager.Instance.CreateNewAnimationFx("lightGold", this.transform.position);

        if (Gameplay.Instance.SignalGroup(groupId))
        {
            int extraCoinFromPerfect = Gameplay.Instance.GetExtraPerfectCoin();
            if (extraCoinFromPerfect > 0)
            {
                Gameplay.Instance.GainDiamon(extraCoinFromPerfect, -1);
            }
            ShowPerfectBubbleText();
        }

        //fly to player
        Vector3 playerWorldPos = playerPos.transform.position;
        transform.DOMove(playerWorldPos, 0.5f);

        transform.DOScale(new Vector3(2f, 2f, 2f), 0.5f).SetEase(Ease.InOutBack).onComplete = () =>
        {
            transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f).onComplete = () =>
            {
                gameObject.SetActive(false);
                ShowPlusOneBubleText(false);
            };
        };
    }

    /// <summary>
    /// The bubble is reparented to the coin's parent so it keeps animating after the coin
    /// deactivates. It starts 100 below the coin and moves 240 left and 20 up over 0.5 s. It then
    /// drifts another 120 left and 50 down while shrinking to 0.1, and is deactivated when that
    /// move ends.
    /// </summary>
    void ShowPlusOneBubleText(bool boosted = true)
    {
        GameObject buble = CFX_SpawnSystem.GetNextObject(bubleText, true);
        CoinTextEffect bubbleEffect = buble.GetComponent<CoinTextEffect>();
        Vector2 flyPos = rectTransform.anchoredPosition;
        flyPos.y -= 100;
        buble.transform.SetParent(transform.parent);
        bubbleEffect.rectTransform.anchoredPosition = flyPos;
        buble.transform.localScale = new Vector3(1f, 1f, 1f);
        int coin_multiplied = 1;
        if (boosted && Singleton<BoostControl>.Instance.currentBoost != null)
        {
            coin_multiplied = Singleton<BoostControl>.Instance.currentBoost.boost;
        }
        else
        {
            coin_multiplied = 1;
        }
        // Shows the current boost multiplier, recomputed here, so a boost ending between
        // collection and display changes the number shown; a coin the magnet absorbed, which is
        // never multiplied, shows 1.
        bubbleEffect.textMesh.text = "+" + coin_multiplied;
        SFXManager.instance.PlaySound(TypeSound.GainCoin);
        Vector2 textFlyPos = flyPos;
        textFlyPos.x -= 240;
        textFlyPos.y += 20f;

        bubbleEffect.rectTransform.DOAnchorPos(textFlyPos, 0.5f, true).onComplete = () =>
        {
            Vector2 finalPos = textFlyPos;
            finalPos.x -= 120f;
            finalPos.y -= 50;
            bubbleEffect.rectTransform.DOAnchorPos(finalPos, 0.5f, true).onComplete = () =>
            {
                buble.gameObject.SetActive(false);
            };
            bubbleEffect.rectTransform.DOScale(0.1f, 0.3f);
        };
        bubbleEffect.rectTransform.DOScale(1.0f, 0.5f);
    }

    /// <summary>
    /// Each call also counts one perfect toward the COLL_COIN_PERFECT mission. The text starts at
    /// the coin, slides 60 right over 0.5 s, then 60 back and 10 down before deactivating.
    /// </summary>
    void ShowPerfectBubbleText()
    {

        GameObject buble = CFX_SpawnSystem.GetNextObject(perfectText, true);
        RectTransform bubbleTransform = buble.GetComponent<RectTransform>();
        Vector2 flyPos = rectTransform.anchoredPosition;
        buble.transform.parent = transform.parent;
        // overrideSorting gives the reparented text its own canvas draw order instead of
        // inheriting its parent's.
        buble.GetComponent<Canvas>().overrideSorting = true;
        bubbleTransform.anchoredPosition = flyPos;
        buble.transform.localScale = new Vector3(1f, 1f, 1f);
        Vector2 textFlyPos = flyPos;
        textFlyPos.x += 60;
        SFXManager.instance.PlaySound(TypeSound.GainCoinPerfect);
        Singleton<MissionTargetManager>.Instance.TriggerMission(MissionTrigger.COLL_COIN_PERFECT, 1);
        bubbleTransform.DOAnchorPos(textFlyPos, 0.5f, true).onComplete = () =>
        {
            Vector2 finalPos = textFlyPos;
            finalPos.x -= 60f;
            finalPos.y -= 10;
            bubbleTransform.DOAnchorPos(finalPos, 0.5f, true).onComplete = () =>
         {
             buble.gameObject.SetActive(false);
         };
        };
    }

}
