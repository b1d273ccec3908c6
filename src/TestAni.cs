/*
 * Moves this RectTransform from posHide toward posShow over half a second with LeanTween, then
 * scales it to five times its size; HideAni snaps it back to posHide at unit scale.
 */
using UnityEngine;

public class TestAni : MonoBehaviour {

    public RectTransform posShow;
    public RectTransform posHide;

    public void RunAni()
    {
        this.gameObject.GetComponent<RectTransform>().position = posHide.position;
        LeanTween.move(this.gameObject.GetComponent<RectTransform>(), posShow.localPosition, .5f).setOnComplete(() => {

            LeanTween.scale(this.gameObject.GetComponent<RectTransform>(), Vector3.one * 5f, .5f).setEaseOutExpo().setOnComplete(()=> { 



            });
        });
    }

    public void HideAni()
    {
        this.gameObject.GetComponent<RectTransform>().position = posHide.position;
        this.gameObject.GetComponent<RectTransform>().localScale = Vector3.one;
    }

    static System.Action agi;
}
