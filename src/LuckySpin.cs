/*
 * Runs a paid lucky-wheel spin. It charges the spin cost in gold, picks a prize by weighted random
 * choice, and rotates the wheel with LeanTween to that prize's sector. When the rotation ends it
 * opens a chest or reward dialog. A spinning flag and BackBtnManager.canBackBtn block repeat
 * spins, closing and help while the wheel turns. Prize weights come from PRIZE_RATIO and are
 * turned into running totals in Start.
 */
using Gamelogic.Extensions;
using UnityEngine;
using UnityEngine.UI;
using DoozyUI;
using DanielLochner.Assets.SimpleScrollSnap;

public class LuckySpin : MonoBehaviour
{
    /// <summary>
    /// Relative weights of the eight wheel prizes, in order; they add up to 97.
    /// </summary>
    private enum PRIZE_RATIO
    {
        FIRST = 5 , 
        SECOND = 7 , 
        THIRD = 10 , 
        FOUTH = 20 , 
        FIVETH = 40 , 
        SIXTH = 10 , 
        SEVENTH = 3 , 
        EIGHTH = 2 ,  
    }

    FortuneContent fortuneContent;

    int[] RatioPrizeList = new int[8]{(int)PRIZE_RATIO.FIRST , (int)PRIZE_RATIO.SECOND , (int)PRIZE_RATIO.THIRD , (int)PRIZE_RATIO.FOUTH , (int)PRIZE_RATIO.FIVETH , (int)PRIZE_RATIO.SIXTH , (int)PRIZE_RATIO.SEVENTH , (int)PRIZE_RATIO.EIGHTH };
    int[] RatioPrizeSum = new int[8];
    const int totalPrize = 8;
    int totalRatio;


    bool spinning;

    // Start is called before the first frame update
    void Start()
    {
        fortuneContent = GetComponent<FortuneContent>();
        spinning = false;

        // Running totals are 5, 12, 22, 42, 82, 92, 95, 97. Spin reads them, so Start must have
        // run first.
        RatioPrizeSum[0] = RatioPrizeList[0];
        for(int i=1;i<totalPrize;i++)
        {
            RatioPrizeSum[i] = RatioPrizeSum[i-1] + RatioPrizeList[i];
        }
    }

    public void Spin(UIButton btnSpin , Sprite btnActive , Sprite btnInactive , GameObject circleHandle , GameObject circleSynchro)
    {
        UIManager.PlaySound (TypeSoundUI.sfxPurchase.ToString ());
        if(LocalPlayerProfile.Instance.gameData.gold < fortuneContent.cost)
        {
            Singleton<DialogManager>.Instance.ShowDialog(DialogIndex.Trigger_IAP,null,false);
            return;
        }
        if(spinning) return;
        Singleton<BackBtnManager>.Instance.canBackBtn = false;
        SFXManager.instance.PlaySound(TypeSound.Spin_Button);
        // Gold is deducted and saved at once, before the animation starts.
        LocalPlayerProfile.Instance.gameData.gold -= fortuneContent.cost;
        LocalPlayerProfile.Instance.SaveCommonData();
        btnSpin.GetComponent<Image>().sprite = btnInactive;
        btnSpin.DisableButton();
        btnSpin.StopNormalLoop();
       
    
        
        int randomValue = GLRandom.Range(1 , RatioPrizeSum[totalPrize-1] + 1);
        int prizeIndex = 0;
        // Stops at the first running total not below the draw. A draw of 30 passes 5, 12 and 22
        // and lands on 42, which is prize index 3.
        while(randomValue > RatioPrizeSum[prizeIndex])
        {
            prizeIndex++;
        }


        int prizeIndexTemp = prizeIndex + 2;
        // Each sector is 360/8 = 45 degrees, and the integer arithmetic is exact here. Index 3
        // gives (5 - 8) * 45 - 71.25 = -206.25; index 0 gives -341.25.
        float prizeAngle = (prizeIndexTemp-totalPrize)*360/(totalPrize) - 71.25f;
        int randomCircle = GLRandom.Range(5 , 5);
        // With randomCircle 5, index 3 gives 1800 - 206.25 = 1593.75, and the next line adds
        // another 1800 to make 3393.75.
        float toAngle = randomCircle*360 + prizeAngle;

        toAngle = 360 * randomCircle + toAngle;

        spinning = true;
        // The completion callback unlocks the button and back navigation, then opens the prize
        // dialog. Index 0 opens the chest dialog instead of a token reward.
        LeanTween.rotateZ(circleHandle , toAngle , 3.5f).setEaseOutCirc().setOnComplete(()=>{
            btnSpin.GetComponent<Image>().sprite = btnActive;
            btnSpin.EnableButton();
            btnSpin.ResetAnimations();
            spinning = false;
            if(prizeIndex==0)
            {
                Singleton<DialogManager>.Instance.ShowDialog(DialogIndex.Chest,null,false);
            }
            else
            {
                Singleton<DialogManager>.Instance.ShowDialog(DialogIndex.Reward,null,false);
                UITokenReward.Instance.InitReward(fortuneContent.fortuneRewards[prizeIndex]);
            }
            Singleton<BackBtnManager>.Instance.canBackBtn = true;
        }).setSpeed(1000);
        // Statistics are recorded as soon as the spin starts, not when the wheel stops.
        LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.LUCKY_SPIN_WHEEL);
        LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.LUCKY_RECIEVE_REWARD, prizeIndex);
    }
    public void PlaySoundBG()
    {
        // Does nothing while a spin holds canBackBtn false. Otherwise it closes the Trigger_Token
        // dialog if it is shown, hides this dialog and resumes background music.
        if(Singleton<BackBtnManager>.Instance.canBackBtn)
        {
            bool triggerTokenIsShow = UIManager.GetUiElements("Trigger_Token" , "MontersRun")[0].isVisible;
            if(triggerTokenIsShow)
            {
                Singleton<DialogManager>.Instance.HideDialog(Singleton<DialogManager>.Instance.FindDialog(DialogIndex.Trigger_Token));
            }
            Singleton<DialogManager>.Instance.HideDialog(GetComponent<UIElement>());
            MusicManager.instance.RunSoundBG();
        }

    }
    
    public void ShowHelp()
    {
        if(Singleton<BackBtnManager>.Instance.canBackBtn)
            Singleton<DialogManager>.Instance.ShowDialog(DialogIndex.Help,null,false);
    }
}
