/*
 * Relays death completion, the speed reset and appear-time sorting for a monster to its parent
 * ZombieObject and SortingGroup, both found in Start.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class EventMonster : MonoBehaviour
{
    public ZombieObject zombieObject;

    public bool isNotRun;
    public bool isMonsterInShop;

    public SortingGroup sortingGroup;

    void Start()
    {
        zombieObject = GetComponentInParent<ZombieObject>();
        sortingGroup = GetComponentInParent<SortingGroup>();
    }

    public void OnDieDone()
    {
        // Forwards to the parent, so zombieObject must have been found in Start.
        zombieObject.DieDone();
    }

    public void SpeedNormal()
    {
        // Either isNotRun or a null binding skips the reset.
        if (!isNotRun && zombieObject.dataBinding != null)
        {
            zombieObject.dataBinding.SpeedNormal();
        }
    }

    public void InitAppear()
    {
        if (!isMonsterInShop && zombieObject.alignIdx != 0)
        {
            sortingGroup.sortingOrder = 8;
        }
    }

    public void AppearFinish()
    {
        // A shop monster keeps its order; otherwise alignIdx 0 gets 8, a monster with a hat gets
        // 7, and the rest get 6.
        if (!isMonsterInShop)
        {
            if (zombieObject.alignIdx == 0)
            {
                sortingGroup.sortingOrder = 8;
            }
            else if (zombieObject.WearingHatId != string.Empty)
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
