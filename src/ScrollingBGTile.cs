/*
 * Scrolls a row of UI tiles to the left at a speed taken from Gameplay's horizontal move speed,
 * recycling tiles so the strip never runs out. Start places the tiles edge to edge. Each Update
 * moves only the first tile, from a remembered start position by elapsed time times speed, and
 * then chains the other tiles after it. When the front tile has fully left, it goes to the back of
 * the list and timing restarts from the new front tile.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ScrollingBGTile : MonoBehaviour
{
    [SerializeField]
    private RectTransform[] scrollBG;
    private List<RectTransform> scrollTiles = new List<RectTransform>();
    private float esplapedTime;

	public float speedOffset;
	private float lastSpeed;

    private bool hasInit;
	private int lastIndex;

	Vector2 startPos;

	Vector2 targetTunnelPos;
	bool hasChangeSpeed = false;

    void Start()
    {
        int length = scrollBG.Length;
        // With no tiles assigned in the inspector, every direct child is used, in hierarchy order.
        if (length == 0)
        {
            int childCount = transform.childCount;
            scrollBG = new RectTransform[childCount];
            for (int i = 0; i < childCount; i++)
            {
                scrollBG[i] = transform.GetChild(i).GetComponent<RectTransform>();
            }
        }
        length = scrollBG.Length;
        float posIndex = 0;
		lastIndex = length - 1;
        for (int i = 0; i < length; i++)
        {
			scrollTiles.Add(scrollBG[i]);
            float width = scrollBG[i].sizeDelta.x;
            var p = scrollBG[i].anchoredPosition;
			// Tiles are laid left to right by their widths: widths 100, 200 and 150 give x of 0,
			// 100 and 300.
			scrollBG[i].anchoredPosition = new Vector2(posIndex, p.y);
            posIndex += width;
        }
		startPos = scrollTiles[0].anchoredPosition;
		
		
        esplapedTime = 0;
        hasInit = true;
    }
    void Update()
    {
        if (!hasInit)
            return;

		// The move speed is scaled by 120 and by this layer's speedOffset, so layers can scroll at
		// different rates.
		float speed = Gameplay.Instance.GetCurrenMoveXSpeed() * 120 * speedOffset;
        // After the game ends the tiles stay still, and the start point and timer are rebased
        // every frame so the strip does not jump later.
        if (Gameplay.Instance.BEnded) {
            hasChangeSpeed = true;
			lastSpeed = speed;
			startPos = scrollTiles[0].anchoredPosition;
			esplapedTime = 0;
            return;
        }

        var firstTile = scrollTiles[0];
        esplapedTime += Time.deltaTime;

        // Position is start plus time times speed, so a speed change must rebase both, or the
        // tiles would jump.
        if (speed != lastSpeed) {
            hasChangeSpeed = true;

            lastSpeed =speed;
            startPos = scrollTiles[0].anchoredPosition;
			esplapedTime = 0;
        }

		float scrollDistance = esplapedTime * speed;

		Vector2 newAnchorPos = startPos + Vector2.left * scrollDistance;
		
		firstTile.anchoredPosition = newAnchorPos;

		var length = scrollBG.Length;
        for (int i = 1; i < length; i++)
        {
			var curTile = scrollTiles[i];
			var preTile = scrollTiles[i - 1];

			var curAnchopPos = curTile.anchoredPosition;
			// Each later tile is placed against the right edge of the one before it, so no gap
			// opens even with mixed widths.
			curAnchopPos.x = preTile.anchoredPosition.x + preTile.sizeDelta.x;
			curTile.anchoredPosition = curAnchopPos;
               
        }
		// Once the front tile's right edge reaches x 0 (within 0.01), it moves to the back. It is
		// repositioned by the chaining on the next frame.
		if (firstTile.anchoredPosition.x + firstTile.sizeDelta.x <= 0.01f)
		{
			scrollTiles.Remove (firstTile);
			scrollTiles.Add (firstTile);

			esplapedTime = 0;
			startPos =  scrollTiles[0].anchoredPosition;
		}


    }

    void FixedUpdate()
    {
    }
}
