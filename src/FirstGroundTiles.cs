using UnityEngine;

/// <summary>
/// The ground the horde stands on before a run. On the menu its tiles scroll left in a loop, like
/// ScrollingBGTile; once the run starts the tiles are laid back in place and the whole strip moves
/// with the world, so the generated zone joins its right edge.
/// </summary>
public class FirstGroundTiles : MonoBehaviour
{
    [SerializeField]
    private float m_speedOffset = 1f;

    private RectTransform m_rect;
    private RectTransform[] m_tiles;
    private Vector2[] m_tileStarts;
    private Vector2 m_startPos;
    private float m_totalWidth;
    private bool m_scrolling;
    private bool m_followWorld;

    // Taken at the first reset, once the scene has placed the strip.
    private void Init()
    {
        if (m_rect != null)
            return;
        m_rect = GetComponent<RectTransform>();
        m_startPos = m_rect.anchoredPosition;
        m_tiles = new RectTransform[transform.childCount];
        m_tileStarts = new Vector2[m_tiles.Length];
        m_totalWidth = 0f;
        for (int i = 0; i < m_tiles.Length; i++)
        {
            m_tiles[i] = transform.GetChild(i).GetComponent<RectTransform>();
            m_tileStarts[i] = m_tiles[i].anchoredPosition;
            m_totalWidth += m_tiles[i].sizeDelta.x;
        }
    }

    private void LayTiles()
    {
        for (int i = 0; i < m_tiles.Length; i++)
            m_tiles[i].anchoredPosition = m_tileStarts[i];
    }

    public void ResetScroll()
    {
        Init();
        m_rect.anchoredPosition = m_startPos;
        LayTiles();
        m_scrolling = true;
        m_followWorld = false;
    }

    public void StopScroll()
    {
        Init();
        LayTiles();
        m_scrolling = false;
        m_followWorld = true;
    }

    void Update()
    {
        if (m_followWorld)
        {
            // One map unit is 120 anchored pixels; mapWeight is how far the world has scrolled.
            m_rect.anchoredPosition = m_startPos + Vector2.left * Gameplay.Instance.mapWeight * 120f;
            return;
        }
        if (!m_scrolling || m_totalWidth <= 0f)
            return;

        float dx = Gameplay.Instance.GetCurrenMoveXSpeed() * 120f * m_speedOffset * Time.deltaTime;
        for (int i = 0; i < m_tiles.Length; i++)
        {
            Vector2 pos = m_tiles[i].anchoredPosition;
            pos.x -= dx;
            // A tile gone past the left end of the strip goes round to its right end.
            if (pos.x + m_tiles[i].sizeDelta.x <= 0f)
                pos.x += m_totalWidth;
            m_tiles[i].anchoredPosition = pos;
        }
    }
}
