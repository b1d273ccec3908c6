/*
 * Contract for animating a UI element to an anchored position, or a GameObject to a world
 * position, over a time.
 */
using System;
using UnityEngine;
public interface IAnimTween
{
	void DoUIAnim(Vector2 anchorPosition, RectTransform uiObject, float time, Action callBack=null);

	void DoAnim(Vector3 worldAnimPos, GameObject gameObject, float time, Action callBack=null);
}
