using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The pool of the run's objects. Prefabs come from Resources/Preloads, named after their type,
/// skins as Type_N (e.g. VehicleObject_3). An instance is in use while it is active; an object
/// goes back to the pool by deactivating itself (scrolled out, killed, collected), and ClearAll
/// deactivates every instance. Spawned objects come back active: new ones at the scene root,
/// reused ones under their last parent; the caller parents them (Gameplay.SpawnGameObject puts
/// them under the object holder).
/// </summary>
public static class GameObjectPreloader
{
    public const string PRELOAD_DIR = "Preloads";
    // Coins kept ready per coin group; the group shapes are scene data.
    private const int COINS_PER_GROUP = 12;

    private static Dictionary<string, GameObject> s_prefabs;
    private static Dictionary<string, List<BaseObject>> s_pools = new Dictionary<string, List<BaseObject>>();

    public static bool AllObjectsLoaded { get; private set; }

    /// <summary>
    /// Loads the prefab assets once; the loading is immediate.
    /// </summary>
    public static void Fetch()
    {
        if (s_prefabs != null)
            return;
        s_prefabs = new Dictionary<string, GameObject>();
        foreach (GameObject prefab in Resources.LoadAll<GameObject>(PRELOAD_DIR))
            s_prefabs[prefab.name] = prefab;
        AllObjectsLoaded = true;
    }

    public static BaseObject SpawnGameObject(string typeName)
    {
        Fetch();
        if (!s_prefabs.ContainsKey(typeName))
        {
            LoggerUtils.LogErrorFormat("no prefab [{0}] in {1}", typeName, PRELOAD_DIR);
            return null;
        }
        BaseObject obj = FindFree(GetPool(typeName));
        if (obj == null)
            obj = Create(typeName);
        obj.gameObject.SetActive(true);
        return obj;
    }

    /// <summary>
    /// A free instance of any skin of the type, picked at random, or a new one of a random skin.
    /// </summary>
    public static BaseObject SpawnGameObjectWithAnySkin(string typeName)
    {
        Fetch();
        List<string> skins = SkinNames(typeName);
        if (skins.Count == 0)
        {
            LoggerUtils.LogErrorFormat("no prefab [{0}] in {1}", typeName, PRELOAD_DIR);
            return null;
        }
        List<BaseObject> free = new List<BaseObject>();
        foreach (string skin in skins)
        {
            foreach (BaseObject o in GetPool(skin))
            {
                if (!o.gameObject.activeSelf)
                    free.Add(o);
            }
        }
        BaseObject obj = free.Count > 0 ? free[Random.Range(0, free.Count)] : Create(skins[Random.Range(0, skins.Count)]);
        obj.gameObject.SetActive(true);
        return obj;
    }

    public static void QueryActivated<T>(ref List<T> objects) where T : BaseObject
    {
        objects.Clear();
        foreach (List<BaseObject> pool in s_pools.Values)
        {
            pool.RemoveAll(o => o == null);
            foreach (BaseObject o in pool)
            {
                T t = o as T;
                if (t != null && o.gameObject.activeInHierarchy)
                    objects.Add(t);
            }
        }
    }

    /// <summary>
    /// Every object in use, and apart from that the ground blocks among them (tag "Ground").
    /// </summary>
    public static void QueryAllActivated(ref List<BaseObject> objects, ref List<BaseObject> groundObjects)
    {
        QueryActivated(ref objects);
        groundObjects.Clear();
        foreach (BaseObject o in objects)
        {
            if (o.CompareTag("Ground"))
                groundObjects.Add(o);
        }
    }

    /// <summary>
    /// Makes sure the pool holds enough instances for a zone: its ground, holes, people (with the
    /// passengers of its vehicles), vehicles, bombs, moving cars, coins and bonuses, and the horde.
    /// New instances wait inactive.
    /// </summary>
    public static void PreloadLevel(LevelConfig levelConfig, int zombieCount)
    {
        Fetch();
        Dictionary<string, int> needs = new Dictionary<string, int>();
        needs["ZombieObject"] = zombieCount;
        foreach (PlacementObjectInfo info in levelConfig.PlacementObjects)
        {
            switch (info.ObjectType)
            {
                case ObjectType.Ground:
                    AddNeed(needs, info.MapY >= 0 ? "GroundObject" : "GroundBufferObject", 1);
                    break;
                case ObjectType.Hole:
                    AddNeed(needs, "HoleObject", 1);
                    break;
                case ObjectType.Human:
                    AddNeed(needs, "HumanObject", info.Count);
                    break;
                case ObjectType.Vehicle:
                    // Count is the skin id by now; prefab names are one-based.
                    AddNeed(needs, "VehicleObject_" + (info.Count + 1), 1);
                    if (info.Count >= 0 && info.Count < GameDefines.VEHICLE_PEOPLE_SIT_MAP.Length)
                        AddNeed(needs, "HumanObject", GameDefines.VEHICLE_PEOPLE_SIT_MAP[info.Count].Count);
                    break;
                case ObjectType.Bomb:
                    AddNeed(needs, "BombObject", info.Count);
                    break;
                case ObjectType.CarRace:
                case ObjectType.PlaneRace:
                    AddNeed(needs, "MovingCar", 1);
                    break;
                case ObjectType.Diamond:
                    AddNeed(needs, "DiamondObject", COINS_PER_GROUP);
                    break;
                case ObjectType.Bonus:
                    AddNeed(needs, "BonusObject", 1);
                    break;
            }
        }

        foreach (KeyValuePair<string, int> need in needs)
        {
            List<string> skins = SkinNames(need.Key);
            if (skins.Count == 0)
                continue;
            int have = 0;
            foreach (string skin in skins)
                have += GetPool(skin).Count;
            for (int i = have; i < need.Value; i++)
                Create(skins[i % skins.Count]).gameObject.SetActive(false);
        }
    }

    public static void ClearAll()
    {
        foreach (List<BaseObject> pool in s_pools.Values)
        {
            pool.RemoveAll(o => o == null);
            foreach (BaseObject o in pool)
            {
                if (o.gameObject.activeSelf)
                    o.gameObject.SetActive(false);
            }
        }
    }

    private static void AddNeed(Dictionary<string, int> needs, string name, int count)
    {
        int have;
        needs.TryGetValue(name, out have);
        needs[name] = have + count;
    }

    private static List<BaseObject> GetPool(string name)
    {
        List<BaseObject> pool;
        if (!s_pools.TryGetValue(name, out pool))
        {
            pool = new List<BaseObject>();
            s_pools[name] = pool;
        }
        // Instances destroyed with their scene leave the pool.
        pool.RemoveAll(o => o == null);
        return pool;
    }

    private static BaseObject FindFree(List<BaseObject> pool)
    {
        foreach (BaseObject o in pool)
        {
            if (!o.gameObject.activeSelf)
                return o;
        }
        return null;
    }

    private static BaseObject Create(string name)
    {
        GameObject go = Object.Instantiate(s_prefabs[name]);
        go.name = name;
        BaseObject obj = go.GetComponent<BaseObject>();
        GetPool(name).Add(obj);
        return obj;
    }

    /// <summary>
    /// The prefab named typeName and its skins typeName_N.
    /// </summary>
    private static List<string> SkinNames(string typeName)
    {
        List<string> names = new List<string>();
        foreach (string name in s_prefabs.Keys)
        {
            if (name == typeName || (name.StartsWith(typeName + "_") && int.TryParse(name.Substring(typeName.Length + 1), out _)))
                names.Add(name);
        }
        names.Sort(string.CompareOrdinal);
        return names;
    }
}
