// Stands in for Cartoon FX's CFX_SpawnSystem: a pool of instances per prefab, reusing inactive ones.
using System.Collections.Generic;
using UnityEngine;

public class CFX_SpawnSystem : MonoBehaviour
{
    static readonly Dictionary<GameObject, List<GameObject>> s_pools = new Dictionary<GameObject, List<GameObject>>();

    // An inactive (or new) instance of prefab, then activated when asked.
    public static GameObject GetNextObject(GameObject prefab, bool activate = true)
    {
        if (!s_pools.TryGetValue(prefab, out List<GameObject> pool))
            s_pools[prefab] = pool = new List<GameObject>();
        pool.RemoveAll(o => o == null);
        GameObject obj = pool.Find(o => !o.activeSelf);
        if (obj == null)
        {
            obj = Instantiate(prefab);
            pool.Add(obj);
        }
        obj.SetActive(activate);
        return obj;
    }
}
