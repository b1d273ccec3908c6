/*
 * Colors a stack of background sprites from a palette and crossfades between palette entries.
 * Start gives layer 0 colorsTheme[0] and every other layer colorsTheme[1], so the palette needs at
 * least two entries.
 */
using UnityEngine;

public class ThemeValue : MonoBehaviour
{
	[SerializeField] private SpriteRenderer[] bgLayer;

	public Color32[] colorsTheme;
	private int curColor = 0;
	public float timeRunAnim;

	void Start()
	{
		for (int i = 0; i < bgLayer.Length; i++)
		{
			if (i == 0)
			{
				bgLayer[i].color = colorsTheme[curColor];
			}
			else
			{
				bgLayer[i].color = colorsTheme[curColor + 1];
			}
		}
	}

	/// <summary>
	/// A layer that is fully transparent advances curColor, wrapping to 0 at the end, and tweens to
	/// that color at full alpha. Visible layers tween to alpha 0 using colorsTheme[curColor] as it
	/// stands when the loop reaches them. Example: with three colors and curColor 2, the
	/// transparent layer wraps to color 0.
	/// </summary>
	public void ChangeColorTheme()
	{
		Color32 value = bgLayer[0].color;
		Color32 value1 = bgLayer[1].color;

		for (int i = 0; i < bgLayer.Length; i++)
		{
			if (((Color32)bgLayer[i].color).a == 0)
			{
				curColor = curColor + 1;
				if (curColor >= colorsTheme.Length)
				{
					curColor = 0;

				}

				Color32 color = colorsTheme[curColor];
				color.a = 255;
				LeanTween.color(bgLayer[i].gameObject, color, timeRunAnim);
			}
			else
			{
				Color32 color = colorsTheme[curColor];
				color.a = 0;
				LeanTween.color(bgLayer[i].gameObject, color, timeRunAnim);
			}
		}
	}
}
