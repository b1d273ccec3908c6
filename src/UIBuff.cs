/*
 * Before a run, lists the consumable buffs the player owns and lets them pick some to use.
 * InitBUff shows the panel when Gameplay allows it, collects each buff with a count above zero,
 * and fills the layout whose index is that count minus one. EnterGameWithBuff consumes every buff
 * picked in that layout, switches to the in-game view and starts play.
 */
using System.Collections.Generic;
using Lean;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIBuff : MonoBehaviour
{
    private UIBuffLayout[] layoutList;

    [SerializeField]
    private Sprite[] buffSprites;

    private UIBuffLayout activeBuffLayout;
    private Button btnPlay;
    public GameObject thisObject;

    private void Awake()
    {
        layoutList = transform.GetComponentsInChildren<UIBuffLayout>();
        thisObject = gameObject;
    }

    /*
     *  0: Human
     *  1: x2 Monsters
     *  2: Bonus + 10s
     *  3: Coins Bomb
     *  4: Coins Car
     */
    public void InitBUff()
    {
        if (Gameplay.Instance.CheckBuffAndEnterGame())
            thisObject.SetActive(true);
        else
            thisObject.SetActive(false);

        List<int> ownedBuffs = new List<int>();
        List<Sprite> ownedSprites = new List<Sprite>();
        for (int i = 0; i < LocalPlayerProfile.CONSUME_COUNT; i++)
        {
            int buffCount = LocalPlayerProfile.Instance.gameData.consumeObjects[i];
            if(buffCount > 0)
            {
                ownedBuffs.Add(i);
                ownedSprites.Add(buffSprites[i]);
            }
        }
        
        // Layout j holds j + 1 slots, so owning buffs 0 and 3 gives 1 and selects layoutList[1].
        // With no buffs owned this is -1: every layout is hidden and activeBuffLayout keeps its
        // previous value.
        int layoutNeeded = ownedBuffs.Count - 1;

        for (int j = 0; j < layoutList.Length; j++)
        {
            if (j == layoutNeeded)
            {
                layoutList[j].gameObject.SetActive(true);
                activeBuffLayout = layoutList[j];
                layoutList[j].InitItem(ownedBuffs, ownedSprites);
            }
            else
            {
                layoutList[j].gameObject.SetActive(false);
            }
        }
    }

    public void EnterGameWithBuff()
    {
        // InitBUff must have chosen a layout first, or activeBuffLayout is null.
        foreach (int i in activeBuffLayout.SelectedBuff)
        {
            Gameplay.Instance.OnUseComsumeObject(i);
        }
        Singleton<ViewManager>.Instance.SwitchView(ViewIndex.InGame);
        Gameplay.Instance.PlayGame();
    }
}
