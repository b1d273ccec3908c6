/*
 * Shows one preview monster at a time from the MonsterReviewObject children and dresses all of
 * them in the same hat. Awake collects the children and activates a single one. ChangeMonster
 * steps through them in a loop, and ShowMonsterInUpgradeShop picks one at random and can pass its
 * Animator to a DataBindingMonster on the same object. Hat sprites come from LoaderManager's front
 * and rear arrays, indexed by hat id.
 */
using UnityEngine;

public class MonsterReviewManager : Singleton<MonsterReviewManager> {

    [SerializeField]
    MonsterReviewObject[] monsters;
    int indexCurMonster;

    public bool isLandscape;

    int hatIdWearing;

    [SerializeField]
    bool assignDbMonster;

    public int HatIdWearing
    {
        get
        {
            return hatIdWearing;
        }

        set
        {
            hatIdWearing = value;
        }
    }

    void Awake ()
    {
        // The array is replaced at runtime, so Inspector assignments are overwritten by the
        // children found here.
        monsters = GetComponentsInChildren<MonsterReviewObject>();
        // Starts on the second monster, or the first when there is only one.
        indexCurMonster = 1;
        if (indexCurMonster >= monsters.Length) indexCurMonster = 0;
        NotHaveHat();
        for (int i = 0; i < monsters.Length; i++)
        {
            if (i == indexCurMonster)
            {
                monsters[i].gameObject.SetActive(true);
            }
            else
            {
                monsters[i].gameObject.SetActive(false);
            }
        }
    }

    public void ReviewHatOfMonster(int idHat)
    {
        // A negative id means no hat, and every hat is switched off. Any other id must be valid in
        // both HatFronts and HatRears.
        if (idHat >= 0)
        {
            for (int i = 0; i < monsters.Length; i++)
            {
                monsters[i].SetActiveHat(true);
                monsters[i].SetSpriteHat(LoaderManager.Instance.HatFronts[idHat], LoaderManager.Instance.HatRears[idHat]);
            }
        }
        else
        {
            NotHaveHat();
        }
        
    }

    public void NotHaveHat()
    {
        for (int i = 0; i < monsters.Length; i++)
        {
            monsters[i].SetActiveHat(false);
        }
    }

    public void ChangeMonster()
    {
        // The index wraps to 0 after the last monster; with three monsters it goes 1, 2, 0, 1.
        indexCurMonster++;

        if(indexCurMonster >= monsters.Length)
        {
            indexCurMonster = 0;
        }

        for (int i = 0; i < monsters.Length; i++)
        {
            if(i==indexCurMonster)
            {
                monsters[i].gameObject.SetActive(true);
            }
            else
            {
                monsters[i].gameObject.SetActive(false);
            }
        }
    }

    public void ShowMonsterInUpgradeShop()
    {
        // Integer Random.Range excludes the upper bound, so the index falls in 0..Length-1.
        int randMonsterIndex = Random.Range(0, monsters.Length);
        for (int i = 0; i < monsters.Length; i++)
        {
            if (i == randMonsterIndex)
            {
                monsters[i].gameObject.SetActive(true);
                if (assignDbMonster)
                {
                    GetComponent<DataBindingMonster>().ani = monsters[i].GetComponent<Animator>();
                }
            }
            else
            {
                monsters[i].gameObject.SetActive(false);
            }
        }
    }
}
