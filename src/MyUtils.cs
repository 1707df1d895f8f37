using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class MyUtils
{
    /// <summary>
    /// Changes layer of all object with children
    /// </summary>
    public static void ChangeLayersRecursively(this Transform trans, string name)
    {
        trans.gameObject.layer = LayerMask.NameToLayer(name);
        foreach (Transform child in trans)
        {
            child.ChangeLayersRecursively(name);
        }
    }

    /// <summary>
    /// Depth-first search that checks a child, then its subtree, before the next sibling. The
    /// target itself is never checked. Returns null if nothing matches.
    /// </summary>
    public static T FindComponentInChildRecursively<T>(this Transform target) where T : Component
    {
        foreach (Transform t in target)
        {
            if (t.GetComponent<T>())
            {
                return t.GetComponent<T>();
            }
            else
            {
                T found = FindComponentInChildRecursively<T>(t);
                if (found)
                    return found;
            }
        }

        return null;
    }
    /// <summary>
    /// Appends every matching descendant in depth-first order without clearing retVal. The target
    /// itself is excluded.
    /// </summary>
    public static void FindComponentInChildAllRecursively<T>(this Transform target, ref List<T> retVal) where T : Component
    {
        foreach (Transform t in target)
        {
            if (t.GetComponent<T>())
            {
                retVal.Add(t.GetComponent<T>());
            }

            FindComponentInChildAllRecursively<T>(t, ref retVal);
        }
    }

    /// <summary>
    /// Checks the target first, then walks up the parents. Returns null past the root.
    /// </summary>
    public static T FindComponentInParentRecursively<T>(this Transform target) where T : Component
    {
        if (target == null)
            return null;

        if (target.GetComponent<T>())
        {
            return target.GetComponent<T>();
        }
        else
        {
            return FindComponentInParentRecursively<T>(target.parent);
        }
    }

    /// <summary>
    /// Appends the target and each ancestor that has T to retVal, nearest first.
    /// </summary>
    public static void FindComponentInParentAllRecursively<T>(this Transform target, ref List<T> retVal) where T : Component
    {
        if (target == null)
            return;


        if (target.GetComponent<T>())
        {
            retVal.Add(target.GetComponent<T>());
        }

        FindComponentInParentAllRecursively<T>(target.parent, ref retVal);

    }


    public static T GetRandom<T>(this ICollection<T> collection)
    {
        if (collection == null)
            return default(T);

        // generate a random index within the size of the count of the collection
        int index = UnityEngine.Random.Range(0, collection.Count);

        // loop through the entire collection with a foreach
        foreach (T element in collection)
        {
            // every time we loop to the next element, we decrement our random index counter
            // when the random index counter reaches 0, we'll be at the nth element
            if (index == 0)
                return element;

            --index;
        }

        // else just return the default! (only happens if the collection is empty)
        return default(T);
    }


    /// <summary>
    /// Finishes only once condition has stayed true on consecutive frames for more than delay seconds.
    /// Any false result restarts the count.
    /// </summary>
    public static IEnumerator WaitFor(System.Func<bool> condition, float delay)
    {
        float time = 0;

        while (time <= delay)
        {
            if (condition.Invoke())
            {
                time = time + Time.deltaTime;
            }
            else
            {
                time = 0;
            }
            yield return 0;
        }
    }
}
