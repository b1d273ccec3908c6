/*
 * Binds the daily gift popup. On wake it collects the slot children of its panel, links each
 * slot's views and claim button to the gift at the same position in the inspector list, and shows
 * each gift's value. CheckGiftAvailable then marks each gift received, claimable or locked from
 * the saved gift index. ClaimGift opens the reward dialog for the gift at that index, putting a
 * rewarded ad in front of every gift but the first.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyGiftDialog : MonoBehaviour {
    public System.Collections.Generic.List<DailyGiftObj> lstDailyGift;
    UnityEngine.UI.Button backBtn;
    System.Collections.Generic.List<UnityEngine.Transform> slotGift = new System.Collections.Generic.List<UnityEngine.Transform>();
    void Awake()
    {
        Transform content = transform.Find("panel");
        backBtn = content.Find("Frame").Find("btn_cancel").GetComponent<Button>();
        backBtn.onClick.RemoveAllListeners();
        backBtn.onClick.AddListener(BackBtn);

        for(int i = 0; i < content.childCount; i++)
        {
            Transform slot = content.GetChild(i);
            // Dropping the last character turns a child named slot_3 into slot_, so it is
            // collected; other children are skipped, and slots keep their child order.
            string slotName = slot.name.Substring(0, slot.name.Length - 1);
            if(slotName == "slot_")
            {
                slotGift.Add(slot);
            }
        }
        // Slot i is paired with lstDailyGift[i], so the list needs at least as many entries as
        // there are slot children.
        for(int i = 0; i < slotGift.Count; i++)
        {
            lstDailyGift[i].claimBtn = slotGift[i].Find("btn_claim").gameObject;
            lstDailyGift[i].receivedBtn = slotGift[i].Find("panel_received").gameObject;
            lstDailyGift[i].nonClaimBtn = slotGift[i].Find("panel_non_claim").gameObject;
            lstDailyGift[i].reward.text = "+" + lstDailyGift[i].giftValue;

            Button claimBtn = lstDailyGift[i].claimBtn.GetComponent<Button>();
            // Every claim button calls the same ClaimGift, which reads the saved index, so the
            // button pressed does not choose the gift.
            claimBtn.onClick.AddListener(() =>
            {
                ClaimGift();
            });
        }
    }

    public void CheckGiftAvailable()
    {
        // With index 2, gifts 0 and 1 show as received, gift 2 as claimable and every later gift
        // as not yet claimable.
        int indexGift = LocalPlayerProfile.Instance.gameData.IndexDailyGift;
        for(int i = 0; i < lstDailyGift.Count; i++)
        {
            if(i == indexGift)
            {
                lstDailyGift[i].ClaimActive();
            }
            if(i > indexGift)
            {
                lstDailyGift[i].NonClaimActive();
            }
            if(i < indexGift)
            {
                lstDailyGift[i].ReceivedActive();
            }
        }
    }

    void BackBtn()
    {
        DoozyUI.UIManager.PlaySound("sfxClose");
        DialogManager.Instance.HideDialog(DailyGiftManager.Instance.uiDailygift);
    }

    public void ClaimGift()
    {
        DoozyUI.UIManager.PlaySound(TypeSoundUI.sfxClaim.ToString());
        if (LocalPlayerProfile.Instance.gameData.IndexDailyGift > 0)
        {
			// The reward is shown only when the ad reports it.
			AdsManager.Instance.ShowRewardedAds(delegate(bool reward){
                if (!reward)
                    return;
                int index = LocalPlayerProfile.Instance.gameData.IndexDailyGift;
                DailyGiftObj gift = lstDailyGift[index];
                // Removing before adding keeps the manager's handler subscribed only once, however
                // many gifts are claimed.
                UITokenReward.Instance.callback -= DailyGiftManager.Instance.HandleGetGift;
                UITokenReward.Instance.callback += DailyGiftManager.Instance.HandleGetGift;
                DialogManager.Instance.ShowDialog(DialogIndex.Reward, delegate()
                {
                    UITokenReward.Instance.InitReward(gift);
                });
            });
        }
        else
        {
            // The first gift, at index 0, goes straight to the reward dialog with no ad.
            int index = LocalPlayerProfile.Instance.gameData.IndexDailyGift;
            DailyGiftObj gift = lstDailyGift[index];
            UITokenReward.Instance.callback -= DailyGiftManager.Instance.HandleGetGift;
            UITokenReward.Instance.callback += DailyGiftManager.Instance.HandleGetGift;
            DialogManager.Instance.ShowDialog(DialogIndex.Reward, delegate()
            {
                UITokenReward.Instance.InitReward(gift);
            });
        }
    }    
}
