/*
 * Drives the tsunami bonus. Cars, humans and moving cars it touches are given its rect and flipped
 * or killed tornado-style, while bombs are exploded and counted. Its game step does not call base;
 * it only turns a culled Spine animation back on once the object comes within x 9. Animations go
 * through a PlayAnim that will not restart an unfinished clip whose name contains the requested
 * one.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
using DG.Tweening;

public class TsunamiObject : BasePlayerObject
{
    bool isScaleUp = false;
    bool isDoingTransform = false;
    Vector3 spineInitWorldPos = Vector3.zero;
    Vector2 targetScaleUp = Vector2.zero;
    Vector2 targetScaleDown = Vector2.zero;

    private void Start()
    {
        var pos = rectTransform.anchoredPosition;
        targetScaleDown = pos;
        targetScaleUp = pos;
        // The scale-up target sits 120 anchored units above the start position.
        targetScaleUp.y += 120;

        Type = BonusType.Tsunami;
    }

    public override void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Car")
        {
            VehicleObject carObject = coll.gameObject.GetComponent<VehicleObject>();
            carObject.FlipByTornado(rectTransform);
        }
        else if (coll.gameObject.tag == "Human")
        {
            HumanObject humanObject = coll.gameObject.GetComponent<HumanObject>();
            humanObject.KillByTornado(rectTransform);
        }
        else if (coll.gameObject.tag == "Moving")
        {
            MovingCar carObject = coll.gameObject.GetComponent<MovingCar>();
            carObject.FlipByTornado(rectTransform);
        }
        else if (coll.gameObject.tag == "Bomb")
        {
            BombObject bomb = coll.gameObject.GetComponent<BombObject>();
            bomb.Explosion();

            Simple_Utility_Template.Singleton_Template<LocalStatisticsTracker>.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_DESTROY_BOMB, 0, BonusType.Tsunami);
        }
    }

    public override void OnGameStep(float dtTime)
    {
        if (ActiveAnimationCulling)
        {
            if (skeletonAnimation != null && skeletonAnimation.enabled == false)
            {
                // A culled skeleton is re-enabled, and its object shown again, once map x comes
                // within 9.
                if (m_mapPos.x <= 9f)
                {
                    skeletonAnimation.enabled = true;
                    skeletonAnimation.gameObject.SetActive(true);

                    OnVisibleAnimation();
                }
            }
        }
    }

    void DoScaleDown()
    {
        // Plays "Down" once, then the completion callback switches to a looping "Idle_1".
        PlayAnim("Down", false, OnScaleDownDone);
    }

    public void DoScaleUp()
    {
        PlayAnim("Idle", true);
    }

    void OnScaleUpDone(TrackEntry track)
    {
        PlayAnim("Idle_2", true);
    }

    void OnScaleDownDone(TrackEntry track)
    {
        PlayAnim("Idle_1", true);
    }

    public override void PlayDefaultAnim(bool bForce = false)
    {
        if (skeletonAnimation == null)
            return;

        skeletonAnimation.AnimationState.SetAnimation(0, "Idle_1", true);
    }

    public override void PlayAnim(string animName, bool bLoop = false, Spine.AnimationState.TrackEntryDelegate onCompleteCallBack = null)
    {
        if (skeletonAnimation == null)
            return;

        // The name check uses Contains, not equality: asking for "Idle" while an unfinished
        // "Idle_2" runs does nothing.
        if (skeletonAnimation.AnimationName.Contains(animName) && skeletonAnimation.AnimationState.GetCurrent(0).IsComplete == false)
            return;
        
        // All tracks are cleared first, so only track 0 plays the new clip.
        skeletonAnimation.AnimationState.ClearTracks();

        var track = skeletonAnimation.AnimationState.SetAnimation(0, animName, bLoop);

        if (onCompleteCallBack != null)
        {
            // The callback is attached only to this track entry, so it fires on this clip's
            // completions.
            track.Complete += onCompleteCallBack;
        }
    }
}
