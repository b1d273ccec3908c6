/*
 * On start, spawns 100 copies of the first monster prefab as children of this object; the other
 * two prefab fields are not used here.
 */
using UnityEngine;

public class Create100Unit : MonoBehaviour
{
	public GameObject monster1;
	public GameObject monster2;
	public GameObject monster3;

	void Start()
	{
		for (int i = 0; i < 100; i++)
		{
			GameObject unit = Instantiate(monster1, Vector3.one, Quaternion.identity);
			// Passing false keeps local values, so every copy ends up at local position (1,1,1)
			// under this object.
			unit.transform.SetParent(transform, false);

		}

	}

	void Update()
	{
	}
}
