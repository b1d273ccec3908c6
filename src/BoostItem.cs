/*
 * Counts one boost down in seconds. CountDownRun lowers time by 1 about once a second and writes
 * the result as minutes:seconds into the in-game and main-menu labels. pauseCountDown freezes the
 * count, and clearing isRunBoost ends the loop. At zero the item hides its UI, clears isRunBoost
 * and invokes the callback once.
 */
using TMPro;
using UnityEngine;
using System.Collections;
using Simple_Utility_Template;

public class BoostItem : MonoBehaviour
{
    public int boost = 0 ;
    public int timeMax;
    public int time;
    bool pauseCountDown = false;
    [SerializeField]
    public TextMeshProUGUI timeCountDown;
    [SerializeField]
    public TextMeshProUGUI timeMainMenu;
    [SerializeField]
    public GameObject boostUI;
    public bool isRunBoost;

    public void ResetBoost()
    {
        time = timeMax;
        pauseCountDown = false;
        // The string form matches the string-based StartCoroutine in CountDown.
        StopCoroutine("CountDownRun");
    }

    public void ShowBoost()
    {
        // Leaves the item paused; CountDown unpauses it.
        pauseCountDown = true;
        timeCountDown.text = FormatTime();
    }

    public void CountDown(System.Action callback)
    {
        pauseCountDown = false;
        StopCoroutine("CountDownRun");
        StartCoroutine("CountDownRun", callback);
    }

    IEnumerator CountDownRun(System.Action callback)
    {
        while (isRunBoost)
        {
            if (time > 0 && !pauseCountDown)
            {
                time = time - 1;
                timeCountDown.text = FormatTime();
                timeMainMenu.text = FormatTime();
            }
            else
            {
                if (time <= 0)
                {
                    boostUI.SetActive(false);
                    timeMainMenu.transform.parent.gameObject.SetActive(false);
                    isRunBoost = false;
                    if (callback != null)
                        callback();
                }
                // A paused or finished pass waits one frame and then the same second as a counting
                // pass.
                yield return null;
            }
            yield return new WaitForSeconds(1);
        }
    }

    public string FormatTime()
    {
        // time / 60 is integer division. Example: 125 gives "02" and 125 % 60 gives "05", so the
        // result is "02:05"; minutes are not capped at 59.
        string timeMinute = Mathf.Floor(time / 60).ToString("00");
        string timeSecond = (time % 60).ToString("00");
        return timeMinute + ":" + timeSecond;
    }

    public void PauseBoost(bool isPause)
    {
        pauseCountDown = isPause;
    }
}
