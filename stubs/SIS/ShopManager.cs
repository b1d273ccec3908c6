// Stands in for Simple IAP System's ShopManager, ShopContainer, IAPContainer and IAPItem (the shop's item views).
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace SIS
{
    [Serializable]
    public class ShopContainer
    {
        public string id;   // the IAPGroup id
        public GameObject prefab;
        public IAPContainer parent;
    }

    public class IAPContainer : MonoBehaviour
    {
    }

    public class ShopManager : MonoBehaviour
    {
        static ShopManager s_instance;
        public List<ShopContainer> containers = new List<ShopContainer>();
        public Dictionary<string, IAPItem> IAPItems = new Dictionary<string, IAPItem>();

        public static ShopManager GetInstance()
        {
            return s_instance;
        }

        void Awake()
        {
            s_instance = this;
        }

        // Builds an item view (named after its product) for each product of every group whose container has a prefab and a parent.
        public void Init()
        {
            s_instance = this;
            foreach (IAPGroup group in IAPManager.GetInstance().IAPs)
            {
                ShopContainer c = GetContainer(group.id);
                if (c == null || c.prefab == null || c.parent == null)
                    continue;
                foreach (IAPObject obj in group.items)
                {
                    if (IAPItems.ContainsKey(obj.id))
                        continue;
                    GameObject go = Instantiate(c.prefab);
                    go.name = obj.id;
                    go.transform.SetParent(c.parent.transform, false);
                    IAPItem item = go.GetComponent<IAPItem>();
                    if (item == null)
                        continue;
                    IAPItems.Add(obj.id, item);
                    item.Init(obj);
                }
            }
        }

        public static IAPItem GetIAPItem(string id)
        {
            IAPItem item = null;
            if (s_instance != null)
                s_instance.IAPItems.TryGetValue(id, out item);
            return item;
        }

        public ShopContainer GetContainer(string id)
        {
            return containers.Find(c => c.id == id);
        }
    }

    public class IAPItem : MonoBehaviour
    {
        string m_productId;
        public Text title;
        public Text description;
        // Real-money products show one price; virtual ones one per currency.
        public Text[] price = new Text[0];
        public GameObject buyButton;

        public void Init(IAPObject obj)
        {
            m_productId = obj.id;
            if (title != null)
                title.text = obj.title;
            if (description != null)
                description.text = obj.description;
            for (int i = 0; i < price.Length; i++)
            {
                if (!string.IsNullOrEmpty(obj.realPrice))
                    price[i].text = i == 0 ? obj.realPrice : "";
                else if (i < obj.virtualPrice.Count)
                    price[i].text = obj.virtualPrice[i].amount.ToString("N0", CultureInfo.InvariantCulture);
            }
        }

        // The buy button's handler (wired to buyButton's onClick in the item prefab).
        public void Purchase()
        {
            IAPManager.PurchaseProduct(m_productId);
        }
    }
}
