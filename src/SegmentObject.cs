/*
 * Sizes a level segment in map units and keeps its pixel rect, box collider and child sprite tiles
 * in step, at 120 pixels per map unit. Once the segment scrolls far enough left, it is
 * deactivated.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class SegmentObject : BaseObject
{
    protected Vector2 m_mapSize;

    private List<SpriteRenderer> m_tileList;
    private BoxCollider2D m_boxCollider2D;

    public List<SpriteRenderer> TileList
    {
        get
        {
            if (m_tileList == null)
            {
                // Filled on the first read only, so sprites added as children afterwards are not
                // included.
                m_tileList = new List<SpriteRenderer>(GetComponentsInChildren<SpriteRenderer>());
            }
            return m_tileList;
        }
    }

    public BoxCollider2D boxCollider2D
    {
        get
        {
            if (m_boxCollider2D == null)
            {
                m_boxCollider2D = gameObject.GetComponent<BoxCollider2D>();
            }
            return m_boxCollider2D;
        }
    }

    private void Start()
    {
    }


    public Vector2 mapSize
    {
        get
        {
            return m_mapSize;
        }
    }

    public void SetSize(Vector2 size)
    {

        m_mapSize = size;

        rectTransform.sizeDelta = size * 120f;
        boxCollider2D.size = rectTransform.sizeDelta;
        // The box spans right and downward from the rect origin. Example: size (10, 2) gives
        // sizeDelta (1200, 240) and offset (600, -120).
        boxCollider2D.offset = new Vector2(rectTransform.sizeDelta.x / 2, -rectTransform.sizeDelta.y / 2);

        // Tiles share the width evenly, laid left to right: four tiles over 1200 are 300 wide
        // each, at x 0, 300, 600 and 900. With no tiles, the loop does nothing.
        float width = rectTransform.sizeDelta.x / TileList.Count;
        for (int i = 0; i < TileList.Count; ++i)
        {
            TileList[i].size = new Vector2(width, rectTransform.sizeDelta.y);
			TileList[i].transform.localPosition = new Vector3(width * i, 0, 0);
		}
    }

    public virtual void Setup()
    {


    }

    public override void OnGameStep(float dtTime)
    {
        base.OnGameStep(dtTime);

        // The segment is hidden once x falls below minus its width minus 8; with width 10, that is
        // below -18.
        if (m_mapPos.x < -m_mapSize.x - 8f)
        {
            gameObject.SetActive(false);
        }
    }
}
