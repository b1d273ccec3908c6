/*
 * A scrolling map marker that shows a text value, is sized in map units at 120 pixels per unit,
 * and deactivates once the base step has moved it past map x -24.
 */
using UnityEngine;
using TMPro;

public class MilestoneObject : BaseObject
{
    [SerializeField]
    private TextMeshProUGUI m_valueText;

    public string valueText
    {
        get
        {
            return m_valueText.text;
        }
        set
        {
            m_valueText.text = value;
        }
    }

    protected Vector2 m_mapSize;

    public Vector2 mapSize
    {
        get
        {
            return m_mapSize;
        }
    }

    /// <summary>
    /// A size of (2, 1) gives a sizeDelta of (240, 120) and a sprite scale of (2, 1).
    /// </summary>
    public void SetSize(Vector2 size)
    {
        m_mapSize = size;
        rectTransform.sizeDelta = size * 120.0f;


        spriteRenderer.transform.localScale  = size;
    }

    private bool m_hasReachTunnel = false;

    private void Start()
    {
        m_hasReachTunnel = false;
    }

    /// <summary>
    /// Clears the flag that Start clears, for objects that are reactivated, since Start does not
    /// run again.
    /// </summary>
    public void ResetTrigger()
    {
        m_hasReachTunnel = false;
    }

    public override void OnGameStep( float dtTime ) 
    {
        base.OnGameStep(dtTime);

        // The cull point is further left than a human's -8.
        if (m_mapPos.x < -24)
        {
            gameObject.SetActive(false);
        }
    }

}
