/*
 * Contract for move animations. Each overload takes a UI RectTransform or a GameObject and moves
 * it either to a fixed position or to another object, over a given time, with an optional
 * completion callback.
 */
using System;
using UnityEngine;

public interface IAnimMovingTween
{
	void DoUIMoveAnim(RectTransform movingUIObject, Vector2 targetAnchorPosition, float moveTime, Action callBack = null);

	void DoMoveAnim(GameObject img, Vector3 targetPosition, float moveTime, Action callBack = null);

	void DoUIMoveAnim(RectTransform movingUIObject, RectTransform targetUIObject, float moveTime, Action callBack = null);

	void DoMoveAnim(GameObject img, Transform targetObject, float moveTime, Action callBack = null);
}
