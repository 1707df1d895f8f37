/*
 * Holds a name-keyed registry of prefabs built from the inspector list cItems and hands them out
 * either as shared prefab references or as fresh instantiated copies. Awake makes the first
 * instance the static main and fills the registry, so lookups through main only work after that.
 * Position and rotation overloads build on the plain GetItem, placing the new copy after it is
 * created.
 */
using System.Collections.Generic;
using UnityEngine;

public class ContentAssistant : MonoBehaviour
{
    public static ContentAssistant main;
    /// <summary>
    /// Each entry is registered under its GameObject's name.
    /// </summary>
    public List<ContentAssistantItem> cItems;
    [System.Serializable]
    public struct ContentAssistantItem
    {
        public GameObject item;
        public string category;
        public ContentAssistantItem(GameObject _item, string _category)
        {
            item = _item;
            category = _category;
        }
    }

    Dictionary<string, GameObject> content = new Dictionary<string, GameObject>();
    GameObject zObj;
    Transform stack;

    void Awake()
    {
        // Only the first instance fills the registry; every instance still gets its own Stack
        // child.
        if (!main)
            Initialize();
        stack = new GameObject().transform;
        stack.name = "Stack";
        stack.parent = transform;
    }

    /// <summary>
    /// Initialize this instance.
    /// </summary>
    public void Initialize()
    {
        main = this;
        // Dictionary.Add throws on a repeated name, so two items sharing a name stop
        // initialization.
        content.Clear();
        foreach (ContentAssistantItem c in cItems)
        {
            content.Add(c.item.name, c.item);
        }
    }

    public T GetItem<T>(string key) where T : Component
    {
        GameObject go = GetItem(key);
        if (go)
        {
            return go.GetComponent<T>();
        }
        return default(T);
    }

    public T GetPrefab<T>(string key) where T : Component
    {
        GameObject go = GetPrefab(key);
        if (go)
        {
            return go.GetComponent<T>();
        }
        return default(T);
    }

    /// <summary>
    /// Returns a new instance on every call, unlike GetPrefab, which returns the stored asset
    /// itself.
    /// </summary>
    public GameObject GetItem(string key)
    {
        if (content.ContainsKey(key))
            return Instantiate(content[key]);
        return null;
    }

    public GameObject GetPrefab(string key)
    {
        if (content.ContainsKey(key))
            return content[key];
        return null;
    }

    public T GetItem<T>(string key, Vector3 position) where T : Component
    {
        // Requires a registered key: an unknown key gives null here, which the position line
        // cannot use.
        zObj = GetItem(key);
        zObj.transform.position = position;
        return zObj.GetComponent<T>();
    }

    public GameObject GetItem(string key, Vector3 position)
    {
        zObj = GetItem(key);
        zObj.transform.position = position;
        return zObj;
    }

    public GameObject GetItem(string key, Vector3 position, Quaternion rotation)
    {
        zObj = GetItem(key, position);
        zObj.transform.rotation = rotation;
        return zObj;
    }
}
