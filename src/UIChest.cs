/*
 * Runs a reward chest dialog that draws a weighted random buff prize, plays an opening animation
 * and grants the prize when it is claimed. Start turns the weight table into running totals, and
 * InitGiftPack needs those totals when it resets the chest and picks a prize index. InitGiftPack
 * stores that index in randomPrizeIdx. ClaimBoost reads it to add to the player's consumeObjects
 * count and to pick the sprite it animates. A plain claim adds one. A doubled claim adds two, but
 * only if the rewarded ad reports success. ClaimBoost then fires callbackToMisManager once and
 * clears it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIChest : Singleton<UIChest> {

    public Sprite[] buffSprites;
    [SerializeField]
    Image buffSprite;
    [SerializeField]
    Image buffRewardSprite1;
    [SerializeField]
    Image buffRewardSprite2;

    [SerializeField]
    Button btnOpen;
    [SerializeField]
    Button btnClaim;
    [SerializeField]
    Button btnClaimX2;
    DoozyUI.UIElement uiChest;

    [SerializeField]
    GameObject chest_open;
    Animator aniChest;
    public bool isOpen;
    
    private int randomPrizeIdx;
    /// <summary>
    /// Weights per prize index, in the same order as the buffSprites and consumeObjects indices
    /// that randomPrizeIdx selects.
    /// </summary>
    private int[] RatioPrizeList = { 
        (int)BUFF_RATIO.PACK_OF_CIVILLIAN,
        (int)BUFF_RATIO.DOUBLE_ZOMBIE,
        (int)BUFF_RATIO.BONUS_PLUS_SECOND,
        (int)BUFF_RATIO.COINS_BOMB,
        (int)BUFF_RATIO.COINS_CAR};
    /// <summary>
    /// Running totals of RatioPrizeList, filled in Start. With the current weights they are 20, 40,
    /// 60, 80, 100.
    /// </summary>
    private int[] RatioPrizeSum = new int[5];
    public Action callbackToMisManager;
    
    /// <summary>
    /// Every member is 20, so each of the five prizes has a 1 in 5 chance. Changing a value changes
    /// only that prize's share.
    /// </summary>
    enum BUFF_RATIO {
        PACK_OF_CIVILLIAN = 20,
        DOUBLE_ZOMBIE = 20,
        BONUS_PLUS_SECOND = 20,
        COINS_BOMB = 20,
        COINS_CAR = 20
    }


    void Awake() {
    }

    /// <summary>
    /// Looks up children by fixed names, so a renamed child makes Find return null and the
    /// GetComponent call throws. buffSprite is not set here and must come from the inspector.
    /// </summary>
    void InitUI() {
        uiChest = GetComponent<DoozyUI.UIElement>();

        buffRewardSprite1 = transform.Find("buff1").GetComponent<Image>();
        buffRewardSprite2 = transform.Find("buff2").GetComponent<Image>();
        


        var shopbtns = transform.Find("BotBar").Find("TopBotBar");
        btnOpen       = shopbtns.Find("btnOpen").GetComponent<Button> ();
        btnClaim      = shopbtns.Find("btnClaim").GetComponent<Button> ();
        btnClaimX2    = shopbtns.Find("btnClaim_x2").GetComponent<Button> ();



        chest_open    = transform.Find("chest_open").gameObject;

        aniChest      = chest_open.GetComponent<Animator>();

        buffSprite.gameObject.SetActive(false);

    }

    void Start() {
        RatioPrizeSum[0] = RatioPrizeList[0];
        for(int idx=1;idx<5;idx++)RatioPrizeSum[idx] = RatioPrizeSum[idx-1] + RatioPrizeList[idx];        

    }
    
    // Update is called once per frame
    void Update() {

    }

    public void InitGiftPack() {
        aniChest      = chest_open.GetComponent<Animator>();
        isOpen        = false;
        aniChest.SetBool("Open", false);
        chest_open.SetActive(true);
        DoozyUI.UIManager.ShowUiElement("Chest_open", "MontersRun", true);
        buffRewardSprite1.gameObject.SetActive(false);
        buffRewardSprite2.gameObject.SetActive(false);

        // The draw runs from 1 to the sum of all weights.
        int rndNumber = Gamelogic.Extensions.GLRandom.Range(1, RatioPrizeSum[4] + 1);
        int rndPrizeIdx = 0;
        // Stops at the first running total that is at least the draw. For a draw of 47 it passes
        // 20 and 40 and stops at 60, giving index 2. The top draw, 100, stops at the last index,
        // so the loop stays in bounds.
        for(rndPrizeIdx=0;rndNumber > RatioPrizeSum[rndPrizeIdx];rndPrizeIdx++);
        
        buffSprite.gameObject.SetActive(false);
        buffSprite.sprite = buffSprites[rndPrizeIdx];
        buffRewardSprite1.sprite = buffSprites[rndPrizeIdx];
        buffRewardSprite2.sprite = buffSprites[rndPrizeIdx];

        // Both reward sprites start where the buff sprite sits, so ClaimBoost's moves begin there.
        buffRewardSprite1.rectTransform.anchoredPosition = buffSprite.rectTransform.anchoredPosition;
        buffRewardSprite2.rectTransform.anchoredPosition = buffSprite.rectTransform.anchoredPosition;

        randomPrizeIdx        = rndPrizeIdx;

        btnOpen.gameObject.SetActive(true);
        btnClaim.gameObject.SetActive(false);
        btnClaimX2.gameObject.SetActive(false);
    }


    public void ClaimBoost(bool x2) {
        // The claim buttons are hidden first, so neither can be pressed again while the ad or the
        // tween runs.
        isOpen = false;
        btnClaim.gameObject.SetActive(false);
        btnClaimX2.gameObject.SetActive(false);
        if (x2) {
            DoozyUI.UIManager.PlaySound("sfxPurchase");
            Simple_Utility_Template.Singleton_Template<AdsManager>.Instance.ShowRewardedAds((bool reward) => {
                // No reward: the open chest offers both claims again.
                if (!reward) {
                    isOpen = true;
                    btnClaim.gameObject.SetActive(true);
                    btnClaimX2.gameObject.SetActive(true);
                    return;
                }
                // show two rewards
                LocalPlayerProfile.Instance.gameData.consumeObjects[this.randomPrizeIdx] += 2;
                MainMenuView.Instance.uiBuff.InitBUff();
                
                buffRewardSprite1.gameObject.SetActive(true);
                buffRewardSprite2.gameObject.SetActive(true);

                // With a sprite width of 100, each copy ends 200 lower and 150 to one side: the
                // first moves left and the second moves right.
                Vector2 buffPos1 = buffRewardSprite1.rectTransform.anchoredPosition;
                float spriteWidth = buffRewardSprite1.rectTransform.sizeDelta.x;
                float marginX = 50;

                Vector2 spriteMove1 = new Vector2(buffPos1.x, buffPos1.y);
                spriteMove1.y -= 200;
                spriteMove1.x -= (spriteWidth + marginX);

                DoozyUI.UIManager.HideUiElement("Chest_open", "MontersRun");
                // Only the first tween closes the dialog when it finishes. Both tweens last 1
                // second.
                LeanTween.move(buffRewardSprite1.rectTransform, spriteMove1, 1f).setOnComplete(() => {
                    Singleton<DialogManager>.Instance.HideDialog(GetComponent<DoozyUI.UIElement> (), true);
                });

                Vector2 spriteMove2 = new Vector2(buffPos1.x, buffPos1.y);
                spriteMove2.y -= 200;
                spriteMove2.x += (spriteWidth + marginX);

                LeanTween.move(buffRewardSprite2.rectTransform, spriteMove2, 1f);
            });

        } else {
            DoozyUI.UIManager.PlaySound("sfxClaim");
            LocalPlayerProfile.Instance.gameData.consumeObjects[this.randomPrizeIdx] ++;
            DoozyUI.UIManager.HideUiElement("Chest_open", "MontersRun");
            buffRewardSprite1.gameObject.SetActive(true);
            Vector2 buffPos1 = buffRewardSprite1.rectTransform.anchoredPosition;
            buffPos1.y -= 200;
            LeanTween.move(buffRewardSprite1.rectTransform, buffPos1, 1f).setOnComplete(() => {
                Singleton<DialogManager>.Instance.HideDialog(GetComponent<DoozyUI.UIElement> (), true);
            });
        }
        // Runs as soon as ShowRewardedAds returns and does not wait for the ad's result.
        Singleton<BackBtnManager>.Instance.canBackBtn = true;
        MainMenuView mainMenuView = Singleton<ViewManager>.Instance.FindView (ViewIndex.MainMenu).GetComponent<MainMenuView> ();
        mainMenuView.uiBuff.InitBUff ();
        // The callback is cleared before it is invoked, so it fires at most once per assignment,
        // even if it sets a new callback.
        Action done = callbackToMisManager;
        callbackToMisManager = null;
        if (done != null) {
            done();
        }
    
    }

    /// <summary>
    /// Sets isOpen, which the failed-ad path in ClaimBoost also restores.
    /// </summary>
    public void OpenState() {
        DoozyUI.UIManager.PlaySound("sfxOpenChest");
        aniChest.SetBool("Open", true);
        isOpen = true;
    }
}
