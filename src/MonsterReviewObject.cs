/*
 * Holds the front and rear hat renderers of one preview monster and toggles or re-skins them
 * together; both calls do nothing unless both renderers are assigned.
 */
using UnityEngine;

public class MonsterReviewObject : MonoBehaviour
{

    [SerializeField]
    SpriteRenderer hatFront;
    [SerializeField]
    SpriteRenderer hatRear;

    public void SetActiveHat(bool isStatus)
    {
        if (hatFront != null && hatRear != null)
        {
            hatFront.gameObject.SetActive(isStatus);
            hatRear.gameObject.SetActive(isStatus);
        }
    }

    public void SetSpriteHat(Sprite hatFrontSpr, Sprite hatRearSpr)
    {
        if (hatFront != null && hatRear != null)
        {
            hatFront.sprite = hatFrontSpr;
            hatRear.sprite = hatRearSpr;
        }
    }
}
