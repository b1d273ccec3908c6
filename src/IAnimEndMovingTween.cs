/*
 * Contract for an animation run on a transform over a time, with a completion flag and an optional
 * callback.
 */
using System;
using UnityEngine;

public interface IAnimEndMovingTween
{
	void DoAnim(Transform targetObject, float time, bool isDoEndCallBackInstantly = false, Action callBack = null);
}
