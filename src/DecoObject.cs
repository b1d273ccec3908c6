/*
 * Scrolls a UI decoration left from its starting anchored position while the game is playing, at
 * the current horizontal move speed times a factor set by its layer. It snaps back to the start
 * whenever play stops, and it deactivates once it has moved past its own width beyond the left
 * edge.
 */
using UnityEngine;

public class DecoObject : MonoBehaviour
{
    public enum LAYER
    {
        LAYER_1 = 0,
        LAYER_2 = 1,
        LAYER_3 = 2
    }

    RectTransform rectTransform;
    Vector2 startPosition;

    [SerializeField]
    LAYER layerType;

    float eslapedTime;
    float speedOffset;

    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        startPosition = rectTransform.anchoredPosition;
        switch (layerType)
        {
            case LAYER.LAYER_1:
                speedOffset = 0.08f;
                break;
            case LAYER.LAYER_2:
                speedOffset = 0.1f;
                break;
            case LAYER.LAYER_3:
                speedOffset = 0.115f;
                break;
            default:
                break;
        }
    }

    void FixedUpdate()
    {
        if (!Gameplay.Instance.IsPlaying)
        {
            eslapedTime = 0.0f;
            return;
        }
        eslapedTime += Time.deltaTime;
        // Each layer's factor is scaled by 120, so at a move speed of 1, LAYER_2 moves 12 units
        // per second. Distance is total elapsed time times the current speed, so a change in speed
        // rescales the whole offset, not just the motion from then on.
        float speedMoving = Gameplay.Instance.GetCurrenMoveXSpeed() * speedOffset * 120.0f;
        float distanceToMove = eslapedTime * speedMoving;

        rectTransform.anchoredPosition = startPosition + Vector2.left * distanceToMove;

        // For example, a decoration 100 wide deactivates once its x drops below -108.
        if (rectTransform.anchoredPosition.x < -rectTransform.sizeDelta.x - 8.0f)
        {
            gameObject.SetActive(false);
        }
    }
}
