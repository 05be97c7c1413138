/*
 * Recycles game objects by prefab name: make reuses a returned copy, reactivating it and running
 * its Poolable reset, or instantiates the prefab loaded from Resources; unMake deactivates a copy
 * that make created and stacks it for reuse.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Object pool keyed by prefab name: make hands out a returned object of that prefab, or a new
/// copy loaded through Resources; unMake deactivates an object and keeps it for reuse.
/// </summary>
public class PoolManager
{
    static Dictionary<string, Stack<GameObject>> freeObjects = new Dictionary<string, Stack<GameObject>>();
    static Dictionary<GameObject, string> prefabNameOf = new Dictionary<GameObject, string>();

    public static GameObject make(string inName)
    {
        Stack<GameObject> free;
        if (freeObjects.TryGetValue(inName, out free))
        {
            while (free.Count > 0)
            {
                GameObject reused = free.Pop();
                // Entries destroyed while pooled compare equal to null in Unity and are dropped
                // here, so the loop moves on to the next one.
                if (reused != null)
                {
                    reused.SetActive(true);
                    Poolable p = reused.GetComponent<Poolable>();
                    if (p != null)
                        p.resetPoolable();
                    return reused;
                }
            }
        }

        Object prefab = Resources.Load(inName, typeof(GameObject));
        if (prefab == null)
        {
            Debug.LogError("PoolManager.make: no prefab named " + inName);
            return null;
        }

        GameObject made = (GameObject)Object.Instantiate(prefab);
        // Recording the name is what lets unMake pool this copy later; objects without an entry
        // are destroyed instead.
        prefabNameOf[made] = inName;
        return made;
    }

    public static void unMake(GameObject inObject)
    {
        if (inObject == null)
            return;

        string prefabName;
        if (!prefabNameOf.TryGetValue(inObject, out prefabName))
        {
            Object.Destroy(inObject);
            return;
        }

        inObject.SetActive(false);
        if (!freeObjects.ContainsKey(prefabName))
            freeObjects[prefabName] = new Stack<GameObject>();
        // Guards against a double unMake, which would otherwise hand the same object out twice.
        if (!freeObjects[prefabName].Contains(inObject))
            freeObjects[prefabName].Push(inObject);
    }
}
