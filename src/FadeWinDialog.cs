/*
 * Plays the level-won sequence. ResetDialog shrinks the stars and chests to zero. RunAnim pops one
 * star per reached target, then grows the gold chest if all three were reached and the old chest
 * otherwise. OpenChest opens the chest and swaps this dialog for the reward dialog. Through the
 * reward callback, SwitchMainMenu then banks the gold collected this run, saves, resets gameplay
 * and switches to the main menu.
 */
using UnityEngine;
using DG.Tweening;
public class FadeWinDialog : MonoBehaviour
{
    public GameObject fade;
    /// <summary>
    /// Number of mission targets reached; RunAnim shows this many stars, up to three.
    /// </summary>
    public int currentTarget;
    public TMPro.TextMeshProUGUI titleTarget;
    public GameObject[] star;
    public GameObject goldChest;
    public GameObject oldChest;
    public GameObject openChest;
    public Animator chestGift;
    public Animator chestOldGift;
    public MissionInfo missionPass;

    public void ResetDialog()
    {
        chestGift.SetBool("Open", false);
        chestOldGift.SetBool("Open", false);
        for (int i = 0; i < star.Length; i++)
        {
            star[i].transform.localScale = Vector3.zero;
        }
        goldChest.transform.localScale = Vector3.zero;
        oldChest.transform.localScale = Vector3.zero;
        openChest.SetActive(false);
    }

    public void RunAnim()
    {
        int i = 0;
        // With currentTarget 2, target is 1: stars 0 and 1 play, i reaches 2, and the old chest
        // grows. With 3 the gold chest grows, and with 1 only star 0 plays before the old chest.
        // With 0 or less nothing plays.
        int target = currentTarget - 1;


        if(i <= target)
        {
            // Each star starts only after the previous star's tweens finish, so the stars play one
            // after another.
            AnimStar(star[i], 1, delegate() {
                i += 1;
                if (i <= target)
                {
                    AnimStar(star[1], 2, delegate()
                    {
                        i += 1;
                        if (i <= target)
                        {
                            AnimStar(star[2], 3, delegate ()
                            {
                                LeanTween.scale(goldChest, new Vector3(0.6f, 0.6f, 1f), 1f).setEaseInOutBack().setOnComplete(delegate ()
                                {
                                    // openChest appears only after the chest has finished scaling
                                    // in.
                                    openChest.SetActive(true);
                                });
                            });
                        } else
                        {
                            LeanTween.scale(oldChest, new Vector3(0.6f, 0.6f, 1f), 1f).setEaseInOutBack().setOnComplete(delegate ()
                            {
                                openChest.SetActive(true);
                            });
                        }
                            
                    });
                } else
                {
                    LeanTween.scale(oldChest, new Vector3(0.6f, 0.6f, 1f), 1f).setEaseInOutBack().setOnComplete(delegate ()
                    {
                        openChest.SetActive(true);
                    });
                }
            });
        }
    }

    public void OpenChest()
    {
        DoozyUI.UIManager.PlaySound("sfxOpenChest");
        // Both chest animators are opened because either chest may be the one on screen.
        chestGift.SetBool("Open", true);
        chestOldGift.SetBool("Open", true);
        MainMenuView mainMenu = ViewManager.Instance.FindView(ViewIndex.MainMenu).GetComponent<MainMenuView>();
        mainMenu.UpdateChest();
        // The fade and reward dialog come 0.85 seconds after the open animation starts.
        LeanTween.delayedCall(0.85f, delegate ()
        {
            fade.SetActive(true);
            DialogManager.Instance.ShowDialog(DialogIndex.Reward, delegate ()
            {
                LeanTween.delayedCall(0.11f, delegate ()
                {
                    DoozyUI.UIElement dialog = DialogManager.Instance.FindDialog(DialogIndex.FadeWin);
                    // Resetting before hiding means the next win starts with the stars and chests
                    // at zero scale.
                    ResetDialog();
                    DialogManager.Instance.HideDialog(dialog);
                    DoozyUI.UIElement reward = DialogManager.Instance.FindDialog(DialogIndex.Reward);
                    UITokenReward tokenReward = reward.GetComponent<UITokenReward>();
                    
                    tokenReward.InitReward(missionPass);

                    // Removing first keeps SwitchMainMenu subscribed only once across wins.
                    tokenReward.callback -= SwitchMainMenu;
                    tokenReward.callback += SwitchMainMenu;

                    fade.SetActive(false);
                });

            }, false);
        });
    }

    void SwitchMainMenu()
    {
        MainMenuView.Instance.StatusStarFrame(true);
        // The run's collected gold is added to the saved total before saving and before the game
        // is reset.
        LocalPlayerProfile.Instance.gameData.gold += LocalPlayerProfile.Instance.gameResultData.GoldCollected;
        LocalPlayerProfile.Instance.SaveCommonData(false);
        Gameplay.Instance.ResetGame();
        MusicManager.instance.RunSoundBG();
        ViewManager.Instance.SwitchView(ViewIndex.MainMenu);
    }

    void AnimStar(GameObject target, int indexStar, System.Action callback = null)
    {
        target.transform.localScale = Vector3.zero;
        target.SetActive(true);

        switch (indexStar)
        {
            case 1:
                SFXManager.instance.PlaySound(TypeSound.Sound_Star);
                break;
            case 2:
                SFXManager.instance.PlaySound(TypeSound.Sound_Star1);
                break;
            case 3:
                SFXManager.instance.PlaySound(TypeSound.Sound_Star2);
                break;
        }


        // Each star overshoots to twice its size in 0.25 s, settles back to normal size in another
        // 0.25 s, and then calls back.
        LeanTween.scale(target, Vector3.one * 2.0f, 0.25f).setEaseOutBack().setOnComplete(delegate () {
            LeanTween.scale(target, Vector3.one, 0.25f).setEaseInOutBack().setOnComplete(delegate () {
                if(callback != null)
                {
                    callback();
                }
            });
        });
        
    }
}
