/*
 * Declares an empty MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;
using DG.Tweening;

public class LightRotate : MonoBehaviour
{
}
