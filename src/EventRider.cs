/*
 * Receives animation events and trigger contacts for the RiderZObject found among its parents. It
 * forwards death events and collisions to that object, and sets the parent SortingGroup order
 * while the appear animation plays.
 */
using UnityEngine;

/// <summary>
///     Lớp này gọi từ hàm trong clip và gọi hàm của lớp RiderZObject để xử lý trạng thái của đối tượng và animation
/// </summary>
public class EventRider : MonoBehaviour
{
    private RiderZObject riderZ;
    public UnityEngine.Rendering.SortingGroup sortingGroup;

    private void Start()
    {
        riderZ = GetComponentInParent<RiderZObject>();
        sortingGroup = GetComponentInParent<UnityEngine.Rendering.SortingGroup>();
    }

    public void DieBomb()
    {
        riderZ.KillByBomb();
    }

    public void DieMovingCar()
    {
        riderZ.KillByMovingCar();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Human or car contacts set Collide only while the "Rider_Collide" clip is not already
        // playing, so contacts during that clip are ignored.
        if (collision.CompareTag("Human") || collision.CompareTag("Car"))
            if (riderZ.dataBindingRider.GetCurrentNameAnimationClip() != "Rider_Collide")
                riderZ.dataBindingRider.Collide = true;
    }

    #region Speed Human

    public void NormalSpeed()
    {
        // riderZ is null until Start runs, and this check skips the call then.
        if (riderZ != null) riderZ.dataBindingRider.SpeedNormal();
    }

    #endregion

    public void InitAppear()
    {
        // Raises the order to 8 while appearing, except for alignIdx 0, which AppearFinish
        // handles.
        if (riderZ != null && riderZ.alignIdx != 0) sortingGroup.sortingOrder = 8;
    }

    public void AppearFinish()
    {
        if (riderZ != null)
        {
            // alignIdx 0 stays at 8. Otherwise the order is 7 when the hat id differs from
            // string.Empty and 6 when it is empty; a null id counts as a hat.
            if (riderZ.alignIdx == 0)
                sortingGroup.sortingOrder = 8;
            else if (riderZ.WearingHatId != string.Empty)
                sortingGroup.sortingOrder = 7;
            else
                sortingGroup.sortingOrder = 6;
        }
    }
}
