/*
 * Reacts to a King Kong character's collisions and appearance steps, using the parent
 * QuarterbackObject and SortingGroup found in Start. Hits with humans, cars, moving objects or
 * bombs start the collide animation. The appear callbacks set the draw order from the object's
 * alignment and hat.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class EventKingKong : MonoBehaviour
{
    private QuarterbackObject quarterbackObject;

    public SortingGroup sortingGroup;

    void Start()
    {
        quarterbackObject = GetComponentInParent<QuarterbackObject>();
        sortingGroup = GetComponentInParent<SortingGroup>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Human") || collision.CompareTag("Car") || collision.CompareTag("Moving") ||
            collision.CompareTag("Bomb"))
        {
            // Only alignIdx 0 reacts, and the clip-name check keeps the trigger from restarting
            // while the collide clip plays.
            if (quarterbackObject.alignIdx == 0 && quarterbackObject.dataBindingKingkong != null && quarterbackObject.dataBindingKingkong.GetCurrentNameAnimationClip() != "KingKong_Collide")
            {
                quarterbackObject.dataBindingKingkong.Collide = true;
            }

        }
    }

    public void NormalSpeed()
    {
        if (quarterbackObject != null)
        {
            quarterbackObject.dataBindingKingkong.SpeedNormal();
        }
    }

    public void InitAppear()
    {
        if (quarterbackObject != null && quarterbackObject.alignIdx != 0)
        {
            sortingGroup.sortingOrder = 8;
        }
    }

    /// <summary>
    /// The final order is 8 at alignIdx 0, 7 when the hat id is anything other than empty, and 6
    /// otherwise.
    /// </summary>
    public void AppearFinish()
    {
        if (quarterbackObject != null)
        {
            if (quarterbackObject.alignIdx == 0)
            {
                sortingGroup.sortingOrder = 8;
            }
            else if (quarterbackObject.WearingHatId != string.Empty)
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
