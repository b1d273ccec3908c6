/*
 * Receives animation events for a vehicle. It hides the parent when the flip ends and replays the
 * explosion effect. It also switches the moving-car SortingGroup between the "BonusObject" layer
 * at order 10 and "Default" at order 2, enabling the group as needed or disabling it.
 */
using UnityEngine;

/// <summary>
///     Lớp này gọi từ hàm trong clip và gọi hàm của lớp VehicleObject để xử lý trạng thái của đối tượng và animation
/// </summary>
public class EventVehicle : MonoBehaviour
{
    public GameObject explosion;
    private VehicleObject m_Vehicle;
    public UnityEngine.Rendering.SortingGroup sgMovingCar;

    private void Start()
    {
        m_Vehicle = GetComponentInParent<VehicleObject>();
    }

    public void FlipDone()
    {
        // Deactivates the parent GameObject, not only this one.
        transform.parent.gameObject.SetActive(false);
    }

    public void Explosion()
    {
        // Deactivating first means SetActive(true) enables the effect again even when it is
        // already active.
        if (explosion.activeSelf) explosion.SetActive(false);
        explosion.SetActive(true);
    }

    public void SetOrderOnBonus()
    {
        sgMovingCar.sortingLayerName = "BonusObject";
        sgMovingCar.sortingOrder = 10;
    }
    public void SetOrderBelowBonus()
    {
        sgMovingCar.sortingLayerName = "Default";
        sgMovingCar.sortingOrder = 2;
    }
    public void EnableSortingAndOrderOnBonus()
    {
        // The group is enabled before the layer changes so the new order applies.
        if (!sgMovingCar.enabled)
            sgMovingCar.enabled = true;
        SetOrderOnBonus();
    }

    public void EnableSortingAndBelowOnBonus()
    {
        if (!sgMovingCar.enabled)
            sgMovingCar.enabled = true;
        SetOrderBelowBonus();
    }

    public void DisableSortingOrder()
    {
        if (sgMovingCar.enabled)
            sgMovingCar.enabled = false;
    }
}
