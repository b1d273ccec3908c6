// Stands in for Simple IAP System's IAPManager and catalogue classes; the catalogue is read from Resources/SIS/IAPCatalogue.json.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace SIS
{
    [Serializable]
    public class IAPCurrency
    {
        public string name;
        public int amount;
    }

    [Serializable]
    public class IAPObject
    {
        public string id;
        public string title;
        public string description;
        public Sprite icon;
        // Empty for virtual products; real-money products show it as their price.
        public string realPrice;
        public bool consumable;
        public List<IAPCurrency> virtualPrice = new List<IAPCurrency>();
    }

    [Serializable]
    public class IAPGroup
    {
        public string id;
        public string name;
        public List<IAPObject> items = new List<IAPObject>();
    }

    public class IAPManager
    {
        public const string CatalogueResource = "SIS/IAPCatalogue";
        // The store's answer for real-money purchases; only a test sets it.
        public static bool TestPaid;
        public static event Action<string> purchaseSucceededEvent;

        static IAPManager s_instance;
        public List<IAPGroup> IAPs = new List<IAPGroup>();
        readonly Dictionary<string, string> m_nextUpgrade = new Dictionary<string, string>();
        /// <summary>
        /// Purchases are kept only in this object's memory, while SIS records them through its
        /// DBManager so that they are kept between sessions.
        /// </summary>
        readonly HashSet<string> m_purchased = new HashSet<string>();

        /// <summary>
        /// SIS returns the IAPManager component placed in the scene, while this builds a plain
        /// object on the first call and builds it again as long as its catalogue is empty, as it is
        /// when the resource was not found.
        /// </summary>
        public static IAPManager GetInstance()
        {
            if (s_instance == null || s_instance.IAPs.Count == 0)
                s_instance = new IAPManager();
            return s_instance;
        }

        IAPManager()
        {
            TextAsset file = Resources.Load<TextAsset>(CatalogueResource);
            if (file == null)
            {
                Debug.LogError("[SIS] catalogue not found: " + CatalogueResource);
                return;
            }
            JObject root = JObject.Parse(file.text);
            var currencies = root["currencies"].ToObject<string[]>();
            foreach (JObject g in root["groups"])
            {
                var group = new IAPGroup { id = (string)g["id"], name = (string)g["name"] };
                foreach (JObject i in g["items"])
                {
                    var obj = new IAPObject
                    {
                        id = (string)i["id"], title = (string)i["title"], description = (string)i["description"],
                        realPrice = (string)i["realPrice"] ?? "", consumable = (bool?)i["consumable"] ?? false
                    };
                    string icon = (string)i["icon"];
                    if (icon != null && icon.StartsWith("res:"))
                        obj.icon = Resources.Load<Sprite>(icon.Substring(4));
                    if (i["price"] != null)
                    {
                        int[] amounts = i["price"].ToObject<int[]>();
                        for (int c = 0; c < amounts.Length; c++)
                            obj.virtualPrice.Add(new IAPCurrency { name = currencies[c], amount = amounts[c] });
                    }
                    if (i["next"] != null)
                        m_nextUpgrade[obj.id] = (string)i["next"];
                    group.items.Add(obj);
                }
                IAPs.Add(group);
            }
        }

        public static IAPObject GetIAPObject(string id)
        {
            foreach (IAPGroup group in GetInstance().IAPs)
            {
                IAPObject obj = group.items.Find(x => x.id == id);
                if (obj != null)
                    return obj;
            }
            return null;
        }

        // The ids that upgrade this product, in order (its chain after itself).
        public static List<string> GetIAPUpgrades(string id)
        {
            var list = new List<string>();
            var next = GetInstance().m_nextUpgrade;
            while (next.TryGetValue(id, out id) && !list.Contains(id))
                list.Add(id);
            return list;
        }

        // The first stage of the chain not yet purchased, or the last stage when all are.
        public static string GetNextUpgrade(string id)
        {
            IAPManager m = GetInstance();
            while (m.m_purchased.Contains(id) && m.m_nextUpgrade.TryGetValue(id, out string next))
                id = next;
            return id;
        }

        // Real-money purchases go to the store, which answers "not paid" unless TestPaid is set.
        public static void PurchaseProduct(string id)
        {
            IAPManager m = GetInstance();
            if (id == "restore")
            {
                Debug.Log("[SIS] restore transactions");
                if (!TestPaid)
                {
                    Result(id, false, "nothing to restore: not paid");
                    return;
                }
                foreach (IAPGroup group in m.IAPs)
                    foreach (IAPObject item in group.items)
                        if (!item.consumable && !string.IsNullOrEmpty(item.realPrice))
                            m.Succeed(item.id);
                return;
            }
            IAPObject obj = GetIAPObject(id);
            // A virtual product is refused here, while SIS buys it with virtual currency when the
            // player's funds cover virtualPrice; no store is contacted for any product.
            if (obj == null)
                Result(id, false, "product not found");
            else if (string.IsNullOrEmpty(obj.realPrice))
                Result(id, false, "not a real-money product");
            else if (!TestPaid)
                Result(id, false, "purchase cancelled: not paid");
            else
                m.Succeed(id);
        }

        void Succeed(string id)
        {
            m_purchased.Add(id);
            Result(id, true, "paid");
        }

        static void Result(string id, bool paid, string message)
        {
            Debug.Log("[SIS] purchase " + id + ": " + message);
            if (paid)
                purchaseSucceededEvent?.Invoke(id);
        }
    }
}
