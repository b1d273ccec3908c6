/*
 * Its own Start and Update do nothing.
 */
using Spine.Unity;
using UnityEngine;
using DG.Tweening;

public class GiantZLaze : BaseObject
{
    void Start()
    {

    }
	
    void Update()
    {
    }


}
