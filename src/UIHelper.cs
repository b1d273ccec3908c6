/*
 * Creates itself on first use as a persistent singleton and builds UI objects from prefabs or from
 * cloned list entries. The Instance getter makes a new GameObject, keeps it across scene loads and
 * adds this component to it. New<T> loads a prefab whose path comes from the type's full name,
 * clones it under a parent and resets its scale and position. The two ResizeListEntries overloads
 * grow a list by cloning a template, then show the first size entries and hide the rest. No entry
 * is ever destroyed, so a list only grows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIHelper : MonoBehaviour
{
    private static UIHelper s_instance = null;

    public static UIHelper Instance
    {
        get
        {
            // Unity's overloaded == also treats a destroyed component as null, so a destroyed
            // helper is replaced on the next access.
            if (s_instance == null)
            {
                GameObject go = new GameObject("UIHelper");
                DontDestroyOnLoad(go);
                s_instance = go.AddComponent<UIHelper>();
            }
            return s_instance;
        }
    }

    void Start()
    {
    }

    public T New<T>(Transform parentHolder) where T : MonoBehaviour
    {
        string typeClass = typeof(T).FullName;
        // The path is "prefabs/" plus the full type name, namespace included. For example, a type
        // "A.B" loads "prefabs/A.B". A missing asset returns null, which is logged and passed back
        // to the caller.
        GameObject go = Resources.Load(string.Format("prefabs/{0}", typeClass), typeof(GameObject)) as GameObject;
        if (go == null)
        {
            Debug.LogError("khong tin thay file prefab: " + string.Format("prefabs/{0}", typeClass));
            return null;
        }
        // The loaded asset is cloned, so the asset itself is never parented or moved.
        go = Instantiate(go);

        go.gameObject.SetActive(true);

        // T is looked up only on the root object of the clone.
        T instance = go.GetComponent<T>();
        // Passing false keeps the local values, which are then reset so the clone sits at the
        // parent's origin at unit scale.
        instance.transform.SetParent(parentHolder, false);
        instance.transform.localScale = Vector3.one;
        // UI objects are zeroed relative to their anchors; other objects are zeroed by local
        // position.
        RectTransform rectTransform = instance.GetComponent<RectTransform>();
        if (rectTransform != null)
            rectTransform.anchoredPosition3D = Vector3.zero;
        else
            instance.transform.localPosition = Vector3.zero;

        return instance;
    }

    public void ResizeListEntries<T>(List<T> entries, T sample, Transform parent, int size) where T : MonoBehaviour
    {

        // For example, with 3 entries and size 5, entryDiff is 2 and two clones are added. With
        // size 2, nothing is added and entry 2 is hidden.
        int entryDiff = size - entries.Count;
        if (entryDiff > 0)
        {
            for (int i = 0; i < entryDiff; i++)
            {
                T entry = Instantiate(sample, parent);
                entries.Add(entry);
            }
        }

        // Surplus entries are only deactivated and kept for reuse by a later larger size.
        for (int i = size; i < entries.Count; i++)
        {
            entries[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < size; i++)
        {
            entries[i].gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// Resize list entries to new size.
    /// </summary>
    public void ResizeListEntries<T>(List<T> entries, int size) where T : MonoBehaviour
    {

        int entryDiff = size - entries.Count;

        if (entryDiff > 0)
        {
            // Growing clones the first entry under its own parent, so the list must already hold
            // at least one entry whenever size exceeds its count.
            T sample = entries[0];
            for (int i = 0; i < entryDiff; i++)
            {
                T entry = Instantiate(sample, sample.transform.parent);
                entries.Add(entry);
            }
        }

        for (int i = size; i < entries.Count; i++)
        {
            entries[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < size; i++)
        {
            entries[i].gameObject.SetActive(true);
        }
    }

    void Update()
    {

    }

}
