/*
 * Keeps one pool of reusable objects per prefab in objectsToPool: pool 0 holds the boost lines
 * (ObjectType.FloatingText, each carrying a LineRenderer), pool 1 the contribution bubbles
 * (ContributeBubbleUI) and pool 2 the floor texture counters (FloorTextureChangeUI).
 * GetPooledObject hands back an inactive object of that pool and leaves it inactive; the caller
 * activates it and hands it back with SetActive(false). When every object of a pool is in use,
 * the pool grows by one copy of its prefab.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPooler : MonoBehaviour
{
    public enum ObjectType
    {
        FloatingText = 0,
    }

    public static ObjectPooler SharedInstance;

    // One prefab per pool, in pool index order.
    public GameObject[] objectsToPool;
    // How many copies each pool makes up front.
    public int amountToPool = 5;

    private List<GameObject>[] _pools;

    private void Awake()
    {
        SharedInstance = this;
        _pools = new List<GameObject>[objectsToPool == null ? 0 : objectsToPool.Length];
        for (int i = 0; i < _pools.Length; i++)
        {
            _pools[i] = new List<GameObject>();
            for (int j = 0; j < amountToPool; j++)
            {
                CreatePooledObject(i);
            }
        }
    }

    private void OnDestroy()
    {
        if (SharedInstance == this)
        {
            SharedInstance = null;
        }
    }

    public GameObject GetPooledObject(ObjectType type)
    {
        return GetPooledObject((int)type);
    }

    public GameObject GetPooledObject(int index)
    {
        var pool = _pools[index];
        for (int i = pool.Count - 1; i >= 0; i--)
        {
            // An object destroyed with its new parent (a bubble moved under the canvas) leaves the pool.
            if (!pool[i])
            {
                pool.RemoveAt(i);
            }
        }

        foreach (var obj in pool)
        {
            if (!obj.activeSelf)
            {
                return obj;
            }
        }

        return CreatePooledObject(index);
    }

    private GameObject CreatePooledObject(int index)
    {
        var obj = Instantiate(objectsToPool[index], transform);
        obj.SetActive(false);
        _pools[index].Add(obj);
        return obj;
    }
}
