using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A named pool of copies of one prefab. Copies are kept inactive until handed out; one whose
/// object is active is in use.
/// </summary>
[Serializable]
public class Pool
{
    public string name;
    public GameObject prefab;
    public int count;

    private readonly List<GameObject> objects = new List<GameObject>();
    private Transform parent;

    public Pool() { }

    public Pool(string name, GameObject prefab, int count)
    {
        this.name = name;
        this.prefab = prefab;
        this.count = count;
    }

    internal void Fill(Transform parent)
    {
        this.parent = parent;
        while (objects.Count < count)
        {
            AddObject();
        }
    }

    /// <summary>
    /// Returns an inactive copy for the caller to place and activate; the pool grows by one when
    /// all copies are in use.
    /// </summary>
    public GameObject GetPooledObject()
    {
        // Copies destroyed along with the objects they were placed under are forgotten.
        objects.RemoveAll(o => o == null);
        foreach (GameObject obj in objects)
        {
            if (!obj.activeSelf) return obj;
        }
        return AddObject();
    }

    private GameObject AddObject()
    {
        GameObject obj = UnityEngine.Object.Instantiate(prefab, parent);
        obj.SetActive(false);
        objects.Add(obj);
        return obj;
    }
}

/// <summary>
/// Holds the scene's pools by name: those set up in the scene are filled on Awake, others are
/// added at run time with AddNewPool.
/// </summary>
public class PoolManager : MonoBehaviour
{
    public static PoolManager instance;

    public List<Pool> pools = new List<Pool>();

    void Awake()
    {
        instance = this;
        foreach (Pool pool in pools)
        {
            pool.Fill(transform);
        }
    }

    public static Pool GetPoolByName(string name)
    {
        Pool pool = instance.pools.Find(p => p.name == name);
        if (pool == null)
        {
            Debug.LogError("No pool named " + name);
        }
        return pool;
    }

    /// <summary>
    /// Adds a pool of count copies of prefab, in place of any pool of the same name.
    /// </summary>
    public static void AddNewPool(string name, GameObject prefab, int count)
    {
        Pool pool = new Pool(name, prefab, count);
        instance.pools.RemoveAll(p => p.name == name);
        instance.pools.Add(pool);
        pool.Fill(instance.transform);
    }
}
