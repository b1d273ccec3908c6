/*
 * Keeps a label in step with the player's gold or gem balance and pulses it when the value
 * changes. Start shows the current balance, and OnEnable and Update poll it every frame through
 * CheckMoney. On a difference, the label grows to 1.3 scale over 0.25 s, then the stored value and
 * the text are updated and the label shrinks back. isDoingMoneyAnim stops polling during the grow
 * phase, so changes made then are shown when the phase ends.
 */
using TMPro;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SocialPlatforms;
using System.Globalization;
public class UIUserMoneyWatcher : MonoBehaviour
{
    public enum Currency
    {
        GOLD,
        /// <summary>
        /// TOKEN reads gameData.gem.
        /// </summary>
        TOKEN
    }

    public Currency watchForCurrency;
    private bool isDoingMoneyAnim = false;


    /// <summary>
    /// Unity calls OnEnable before Start, so the first poll differs from this sentinel and already
    /// starts a pulse.
    /// </summary>
    private int prevUserMoney = int.MinValue;
   
    [SerializeField]
    private TextMeshProUGUI lblMoney;
    [SerializeField]

    private ParticleSystem modifiedMoneyEfx;
    void Start()
    {
        if (watchForCurrency == Currency.GOLD)
            prevUserMoney = LocalPlayerProfile.Instance.gameData.gold;
        else prevUserMoney = LocalPlayerProfile.Instance.gameData.gem;

        // The label uses en-US grouping, so 1500 is shown as "1,500".
        lblMoney.text = prevUserMoney.ToString("N0", new CultureInfo("en-US"));
    }

    void OnEnable()
    {
        CheckMoney();
    }
    void Update()
    {
        CheckMoney();
    }

    void CheckMoney()
    {
        if (isDoingMoneyAnim)
            return;
        if (watchForCurrency == Currency.GOLD)
        {
            if (prevUserMoney != LocalPlayerProfile.Instance.gameData.gold)
                DoingMoneyAnim();
        }
        else
        {
            if (prevUserMoney != LocalPlayerProfile.Instance.gameData.gem)
                DoingMoneyAnim();
        }

    }

    private void DoingMoneyAnim()
    {
       
        if (isDoingMoneyAnim)
            return;
        isDoingMoneyAnim = true;
        if (watchForCurrency == Currency.GOLD)
        {
            // The balance is read again when the grow phase ends, so the label shows the latest
            // value, not the one that triggered the pulse.
            lblMoney.transform.DOScale(1.3f, 0.25f).OnComplete(() => {
                prevUserMoney = LocalPlayerProfile.Instance.gameData.gold;
                lblMoney.text = (prevUserMoney).ToString("N0", new CultureInfo("en-US"));

                lblMoney.transform.DOScale(1f, 0.25f);
                // The flag is cleared while the shrink tween is still running, so a new pulse may
                // start during it.
                isDoingMoneyAnim = false;
            });
        }
        else
        {
            lblMoney.transform.DOScale(1.3f, 0.25f).OnComplete(() => {
                prevUserMoney = LocalPlayerProfile.Instance.gameData.gem;
                lblMoney.text = prevUserMoney.ToString("N0", new CultureInfo("en-US"));

                lblMoney.transform.DOSmoothRewind();
                lblMoney.transform.DOScale(1f, 0.25f);
                isDoingMoneyAnim = false;

            });
        }
    }
}
