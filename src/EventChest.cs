/*
 * Swaps the chest UI from its open button to the two claim buttons and the item icon when
 * OpenChest runs, and nothing here switches it back.
 */
using UnityEngine;

public class EventChest : MonoBehaviour
{
    public GameObject btnOpen;
    public GameObject btnClaimX2;
    public GameObject btnClaim;
    public GameObject iconItem;

    public void OpenChest()
    {
        btnOpen.SetActive(false);
        btnClaimX2.SetActive(true);
        btnClaim.SetActive(true);
        iconItem.SetActive(true);
    }
}
