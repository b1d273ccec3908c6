/*
 * Base class whose virtual members, most of them empty here, subclasses override to set up, clear,
 * jump, step and react to kill and gain signals. The only shared state is m_pendingTap. SignalJump
 * raises it, while ReleaseJump and Setup clear it, and subclass ProcessJump overrides read it.
 */
using UnityEngine;

public class BaseController : MonoBehaviour {
  protected bool  m_pendingTap;

  void Start() {
  }

  public virtual void Setup(int initZombieCount, Vector2 initMapPos) {
    m_pendingTap = false;
  }

  public virtual void Clear() {
  }

  public void SignalJump() {
    
    m_pendingTap = true;
    
  }

  public void ReleaseJump() {
    if(m_pendingTap)
    {
      m_pendingTap = false;
    }
  }

  public virtual float ChopX(float dtTime) {
    return 0;
  }

  public virtual int CountZombie() {
    return 0;
  }

  /// <summary>
  /// By default every unit reports the whole count, whichever unit is asked about.
  /// </summary>
  public virtual int GetZomForce(BasePlayerObject zom) {
    return CountZombie();
  }

  public virtual void FreeZombie() {
  }

  public virtual void ProcessJump(int dtTimeStep) {
  }

  public virtual void ProcessWinMission(float dtTimeStep) {
  }

  public virtual void SignalStuck(int stuckStep) {
  }

  public virtual void SignalGainZombie(Vector2 mapPos) {
  }

  /// <summary>
  /// The default only hides the unit; DragonController overrides this so that it also empties the
  /// unit's slot.
  /// </summary>
  public virtual void SignalKillZombie(BasePlayerObject zomObject) {
    zomObject.gameObject.SetActive(false);
  }

  public virtual BasePlayerObject GetHeadZombie() {
    return null;
  }

  public virtual void OnGameStep(float dtTime) {
  }
}
