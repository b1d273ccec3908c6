/*
 * Shows a Spine UI zombie walking with one hat. ChangeAnimation picks a random zombie ID and loops
 * the animation "Move_<ID>" on track 0. It then makes only the hat slot "Hat_<ID>" visible with
 * the attachment named by WearingHatId, and sets the alpha of the other eleven hat slots to zero.
 * Start resets the ID to 1 and the hat to empty, so values set before Start are overwritten, and
 * ChangeAnimation needs the graphic that Start fetches.
 */
using Gamelogic.Extensions;
using Spine;
using Spine.Unity;
using UnityEngine;

public class UIZombieHatAvatar : MonoBehaviour
{
    SkeletonGraphic zombieGraphic;
    int m_zoombieID;
    string m_wearingHatId;

    public int ZombieId
    {
        get { return m_zoombieID; }
        set { m_zoombieID = value; }
    }
    public string WearingHatId
    {
        get { return m_wearingHatId; }
        set { m_wearingHatId = value; }
    }
    private void Start()
    {
        zombieGraphic = GetComponent<SkeletonGraphic>();
        m_zoombieID = 1;
        m_wearingHatId = string.Empty;
    }
    private void Update()
    {

    }
    public void ChangeAnimation()
    {
        // Example: a roll of 5 becomes 6 and is rerolled to 0–3, then +1. The ID lies in 1–12 and
        // is never 6.
        m_zoombieID = GLRandom.Range(0, 12);
        m_zoombieID++;
        if (m_zoombieID == 6)
        {
            m_zoombieID = GLRandom.Range(0, 4);
            m_zoombieID++;
        }
        // Track 0 is replaced and loops.
        zombieGraphic.AnimationState.SetAnimation(0, "Move_" + m_zoombieID, true);
        for (int i = 0; i < 12; i++)
        {
            if (i == m_zoombieID - 1)
            {
                string slotID = "Hat_" + (i + 1).ToString();
                LoggerUtils.Log("Zombie ID: " + m_zoombieID);
                LoggerUtils.Log("Hat ID: " + slotID);
                Slot slot = zombieGraphic.Skeleton.FindSlot(slotID);
                // A hat ID of fewer than two characters, including the empty default, hides the
                // hat slot instead of showing it.
                if (slot != null && m_wearingHatId.Length > 1)
                {
                    // The slot is made opaque, and the attachment is then looked up by slot name
                    // and hat ID.
                    slot.A = 1;
                    Attachment attachment = zombieGraphic.Skeleton.GetAttachment(slotID, m_wearingHatId);
                    slot.Attachment = attachment;
                }
                else if (slot != null)
                {
                    slot.A = 0;
                }
            }
            else
            {
                string slotID = "Hat_" + (i + 1).ToString();
                Slot slot = zombieGraphic.Skeleton.FindSlot(slotID);
                // Slots the skeleton lacks are skipped.
                if (slot != null)
                {
                    slot.A = 0;
                }
            }
        }
    }
}
