/*
 * Empty MonoBehaviour with blank Start and Update methods.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
	void Start()
	{

	}

	void Update()
	{
	}
}
