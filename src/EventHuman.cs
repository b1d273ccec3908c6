/*
 * Runs at the end of a human's animations: it hides the optional ghost effect, tells the parent
 * HumanObject that the death is done, and moves its sorting group between the bonus layer and the
 * default layer.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class EventHuman : MonoBehaviour
{
    public HumanObject humanObject;
    public GameObject ghostEffect;
    public SortingGroup sgHuman;

    void Awake()
    {
        humanObject = transform.parent.GetComponent<HumanObject>();
    }

    public void OnCompleteAni()
    {
        if (ghostEffect != null)
        {
            ghostEffect.SetActive(false);
        }
        humanObject.OnDieDone();

        // Resets only when the order is not already 2, which is the value SetOrderBelowBonus
        // writes.
        if (sgHuman.sortingOrder != 2)
        {
            SetOrderBelowBonus();
        }
    }

    public void RunGhostEffect()
    {
        if (ghostEffect != null)
        {
            ghostEffect.SetActive(true);
        }

    }

    public void SetOrderOnBonus()
    {
        sgHuman.sortingLayerName = "BonusObject";
        sgHuman.sortingOrder = 10;
    }
    public void SetOrderBelowBonus()
    {
        sgHuman.sortingLayerName = "Default";
        sgHuman.sortingOrder = 2;
    }

}
