using UnityEngine;

/// <summary>
/// Marks the root of one row of the upgrade market; the slot view holder keeps a reference to it.
/// </summary>
public class MarketUpgradeEntry : MonoBehaviour
{
}
