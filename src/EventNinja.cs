using UnityEngine;

/// <summary>
///     Lớp này gọi từ hàm trong clip và gọi hàm của lớp NinjaObject để xử lý trạng thái của đối tượng và animation
/// </summary>
public class EventNinja : MonoBehaviour
{
    private NinjaObject ninjaObject;
    public UnityEngine.Rendering.SortingGroup sortingGroup;

    private void Start()
    {
        ninjaObject = GetComponentInParent<NinjaObject>();
        sortingGroup = GetComponentInParent<UnityEngine.Rendering.SortingGroup>();
    }

    /// <summary>
    /// Called as an animation event at the end of the die clip; ninjaObject is only set in Start,
    /// so this relies on Start having run first.
    /// </summary>
    public void DieDone()
    {
        ninjaObject.OnDieDone();
    }

    /// <summary>
    /// A Human contact only raises a flag; a Car contact cuts the car only when it is on the left
    /// side and the Ninja bonus level is at least 2.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Human"))
            ninjaObject.dataBindingNinja.CollideHuman = true;
        if (collision.CompareTag("Car"))
        {
            // so sanh vi tri, neu trong left side thi se cat con mmo (neu co bonus), khong thi ko lam gi
            var isInLeftSide = false;

            var baseObject = collision.gameObject.GetComponent<BaseObject>();
            if (baseObject != null)
                isInLeftSide = ninjaObject.IsInLeftSide(baseObject);
            // Both conditions are needed: the left side alone, or the bonus alone, leaves the
            // car untouched.
            if (isInLeftSide && Gameplay.Instance.GetBonusLevel(BonusType.Ninja) >= 2)
            {
                // Assumes every collider with BaseObject on the left side also carries
                // VehicleObject; otherwise car is null here.
                var car = collision.gameObject.GetComponent<VehicleObject>();
                if (ninjaObject.dataBindingNinja != null) ninjaObject.dataBindingNinja.CollideCar = true;
                // cat nhau xe
                car.CutToPiecesByNinja(ninjaObject.rectTransform);
            }
        }
    }

    #region Speed Human

    public void NormalSpeed()
    {
        if (ninjaObject != null) ninjaObject.dataBindingNinja.SpeedNormal();
    }

    #endregion

    /// <summary>
    /// Called from the appear clip; aligned objects (alignIdx not 0) are drawn at order 8 while
    /// they appear.
    /// </summary>
    public void InitAppear()
    {
        if (ninjaObject != null && ninjaObject.alignIdx != 0) sortingGroup.sortingOrder = 8;
    }

    /// <summary>
    /// Final order: alignIdx 0 stays at 8, a worn hat gives 7 so the hat sits above plain objects
    /// at 6.
    /// </summary>
    public void AppearFinish()
    {
        if (ninjaObject != null)
        {
            if (ninjaObject.alignIdx == 0)
                sortingGroup.sortingOrder = 8;
            else if (ninjaObject.WearingHatId != string.Empty)
                sortingGroup.sortingOrder = 7;
            else
                sortingGroup.sortingOrder = 6;
        }
    }
}
