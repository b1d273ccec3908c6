/*
 * Picks a random way to split a run of ground five units wide into pieces, then turns on one child
 * object for each piece and lines them up left to right. Each child's width is the last character
 * of its name. Awake collects the children and hides them all. ShowSplitGround hides them again,
 * draws a row of splitWidths, turns on matching inactive children in row order, and places each
 * piece by adding the previous piece's width times 120 to its x.
 */
using System;
using System.Collections.Generic;
using Gamelogic.Extensions;
using UnityEngine;

public class Ground5Split : MonoBehaviour
{
	/// <summary>
	/// Each row is one way to split the width 5; its non-zero entries are the piece widths in
	/// left-to-right order, and every row sums to 5. Zeros mark unused slots and are skipped.
	/// </summary>
	private int[,] splitWidths = new int[,]
	{
		{
			5,
			0,
			0,
			0,
			0
		},
		{
			4,
			1,
			0,
			0,
			0
		},
		{
			3,
			2,
			0,
			0,
			0
		},
		{
			3,
			1,
			1,
			0,
			0
		},
		{
			2,
			1,
			2,
			0,
			0
		}
	};

	/// <summary>
	/// Refilled from the children in Awake, in child order. Each child's name must end in a width
	/// digit 1 to 5.
	/// </summary>
	public List<Transform> objGround = new List<Transform>();

	private List<Transform> curGrounds = new List<Transform>();

	private void Awake()
	{
		objGround.Clear();

		for (int i = this.transform.childCount, j = 0; j < i; j++)
		{
			Transform child = this.transform.GetChild(j);
			objGround.Add(child);
		}

		ResetObj();
	}

	public void ShowSplitGround()
	{
		ResetObj();
		int splitRow = 0;
		curGrounds.Clear();
		splitRow = SplitRandomGround();

		for (int i = 0; i < 5; i++)
		{
			if (splitWidths[splitRow, i] != 0)
			{
				for (int j = 0; j < objGround.Count; j++)
				{
					int length = objGround[j].name.Length;
					// Compares the last character of the name with the piece width as text. The
					// first inactive child with that width is used, so two pieces of width 2 need
					// two different width-2 children.
					string childWidth = objGround[j].name.Substring(length - 1);
					string pieceWidth = splitWidths[splitRow, i].ToString();

					if (childWidth == pieceWidth && !objGround[j].gameObject.activeSelf)
					{
						objGround[j].gameObject.SetActive(true);
						curGrounds.Add(objGround[j]);
						break;
					}
				}
			}
		}

		// The first piece sits at this object's position, with its local y set to 0 so every piece
		// shares one baseline.
		int length2 = curGrounds[0].name.Length;
		Vector2 v2 = Vector2.zero;
		curGrounds[0].transform.position = this.transform.position;
		v2 = curGrounds[0].transform.localPosition;
		v2.y = 0;
		curGrounds[0].transform.localPosition = v2;

		for (int k = 1; k < curGrounds.Count; k++)
		{
			length2 = curGrounds[k - 1].name.Length;
			string prevWidth = curGrounds[k - 1].name.Substring(length2 - 1);

			// Each unit of width is 120 along x. For row {3, 2}, the second piece starts 360 to
			// the right of the first.
			switch (prevWidth)
			{
				case "5":
					v2 = curGrounds[k - 1].transform.localPosition;
					v2.x += 600f;
					v2.y = 0;
					curGrounds[k].transform.localPosition = v2;
					break;
				case "4":
					v2 = curGrounds[k - 1].transform.localPosition;
					v2.x += 480f;
					v2.y = 0;
					curGrounds[k].transform.localPosition = v2;
					break;
				case "3":
					v2 = curGrounds[k - 1].transform.localPosition;
					v2.x += 360f;
					v2.y = 0;
					curGrounds[k].transform.localPosition = v2;
					break;
				case "2":
					v2 = curGrounds[k - 1].transform.localPosition;
					v2.x += 240f;
					v2.y = 0;
					curGrounds[k].transform.localPosition = v2;
					break;
				case "1":
					v2 = curGrounds[k - 1].transform.localPosition;
					v2.x += 120f;
					v2.y = 0;
					curGrounds[k].transform.localPosition = v2;
					break;
			}
		}
	}

	private void ResetObj()
	{
		for (int i = 0; i < objGround.Count; i++)
		{
			objGround[i].gameObject.SetActive(false);
		}
	}

	private int SplitRandomGround()
	{
		int result = 0;
		// Lower rolls pick earlier rows. Rolls under 40 give the single width-5 piece, and each
		// later band of 15 picks the next row.
		int roll = GLRandom.Range(1, 100);

		if (roll < 40)
		{
			result = 0;
		}
		else if (roll < 55)
		{
			result = 1;
		}
		else if (roll < 70)
		{
			result = 2;
		}
		else if (roll < 85)
		{
			result = 3;
		}
		else
		{
			result = 4;
		}

		return result;
	}
}
