/*
 * Restores a Midas character's playback speed and sets its sorting order during appearance, using
 * the parent GoldZObject and SortingGroup found in Start.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class EventMidas : MonoBehaviour
{
    public DataBindingMidas dbMidas;
    public GoldZObject goldZ;

    public SortingGroup sortingGroup;

    void Start()
    {
        sortingGroup = GetComponentInParent<SortingGroup>();
        goldZ = GetComponentInParent<GoldZObject>();
    }

    public void SpeedNormal()
    {
        if (goldZ != null)
        {
            dbMidas.SpeedNormal();
        }
    }

    public void InitAppear()
    {
        // Objects not at alignIdx 0 are raised to 8 while appearing, and AppearFinish then settles
        // the order on 8, 7 or 6.
        if (goldZ != null && goldZ.alignIdx != 0)
        {
            sortingGroup.sortingOrder = 8;
        }
    }

    public void AppearFinish()
    {
        if (goldZ != null)
        {
            if (goldZ.alignIdx == 0)
            {
                sortingGroup.sortingOrder = 8;
            }
            else if (goldZ.WearingHatId != string.Empty)
            {
                sortingGroup.sortingOrder = 7;
            }
            else
            {
                sortingGroup.sortingOrder = 6;
            }
        }
    }
}
