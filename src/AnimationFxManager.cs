/*
 * Plays one-shot effects at a world position, using either a Spine skeleton animation or an
 * Animator state. Each public Create method takes the next pooled copy of its prototype from
 * CFX_SpawnSystem and hands its component to the matching PlayFx overload. That overload parents
 * the copy under the Gameplay instance, resets its scale and starts the named animation. It then
 * deactivates the object when the animation ends, through the Spine Complete event or a LeanTween
 * delayed call timed to the state length.
 */
using DG.Tweening;
using Simple_Utility_Template;
using Spine.Unity;

using UnityEngine;

public class AnimationFxManager : Singleton_Template<AnimationFxManager> {
    public GameObject skeletonFxPrototype;
    public GameObject animationFxPrototype;
    private void Start() {
    }

    /// <summary>
    /// The skeleton comes from a pool, so it is reset to its setup pose first; this keeps bones and
    /// slots left by a previous use from carrying over into the new play.
    /// </summary>
    private void PlayFx(SkeletonAnimation skeletonFx, string animName, Vector3 position) {
        skeletonFx.skeleton.SetToSetupPose();
        skeletonFx.skeleton.SetToSetupPose();
        skeletonFx.transform.position = position;
        // Position is set before reparenting, and SetParent keeps the world position by default,
        // so the effect stays at the given point; localScale is reset afterwards so the new
        // parent's scale does not shrink or stretch it.
        skeletonFx.transform.SetParent(Gameplay.Instance.transform);
        skeletonFx.transform.localScale = Vector3.one;
        // The animation runs once on track 0, and the Complete handler hides the object when it
        // finishes.
        skeletonFx.AnimationState.SetAnimation(0, animName, loop: false).Complete += (Spine.AnimationState.TrackEntryDelegate)delegate {
                                                                                      skeletonFx.gameObject.SetActive(false);
                                                                                  };
    }

    private void PlayFx(Animator animator, string animName, Vector3 position) {
        animator.transform.SetParent(Gameplay.Instance.transform);
        animator.transform.position = position;
        animator.transform.localScale = Vector3.one;
        animator.Play(animName);
        // Play takes effect at the animator's next update; updating it now by no time makes the
        // state info below describe animName's clip, so the effect hides when that clip ends.
        animator.Update(0);
        // The hide delay is the current layer-0 state length in seconds; for example, a 0.8 s clip
        // hides the object 0.8 s after this call.
        LeanTween.delayedCall(animator.GetCurrentAnimatorStateInfo(0).length, (System.Action)delegate {
                                                                                  animator.gameObject.SetActive(false);
                                                                              });
    }

    /// <summary>
    /// skeletonFxPrototype must carry a SkeletonAnimation, and animName must exist in its skeleton
    /// data; otherwise PlayFx has nothing valid to play.
    /// </summary>
    public void CreateNewSkeletonFx(string animName, Vector3 position) {
        GameObject fxObject = CFX_SpawnSystem.GetNextObject(skeletonFxPrototype, true);
        SkeletonAnimation skeletonAnimation = fxObject.GetComponent<SkeletonAnimation>();
        PlayFx(skeletonAnimation, animName, position);
    }

    public void CreateNewAnimationFx(string anim, Vector3 position) {
        GameObject fxObject = CFX_SpawnSystem.GetNextObject(animationFxPrototype, true);
        Animator animator = fxObject.GetComponent<Animator>();
        PlayFx(animator, anim, position);
    }
}
