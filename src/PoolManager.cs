/*
 * Recycles terrain pieces by kind so deactivated objects can be reused instead of instantiated
 * again. The kinds are platforms, bushes, grass, dirt patches and small carrots. GetPoolableObject
 * pops the most recently pooled object, resets it if its kind needs that, and reactivates it. If
 * the pool is empty, it instantiates the kind's prefab under MountainGenerator's terrain container
 * instead. PoolObject deactivates an object, pushes it, and caches a small carrot's controller for
 * that later reset. The constructor calls Reset, which reads prefabs from
 * MountainGenerator.Instance, so that instance must exist first.
 */
using System.Collections.Generic;
using UnityEngine;

class PoolManager
{
    /// <summary>
    /// Set by the constructor, so the most recently constructed manager is the one exposed here.
    /// </summary>
    public static PoolManager instance;

    List<GameObject> platformPool;
    List<GameObject> bushPool;
    List<GameObject> grass1Pool;
    List<GameObject> grass2Pool;
    List<GameObject> smallDirtPatchPool;
    List<GameObject> bigDirtPatchPool;

    List<GameObject> smallCarrotPool;

    /// <summary>
    /// Maps each id to one of the list fields above. They are the same list objects, so clearing a
    /// field empties the matching pool here too.
    /// </summary>
    Dictionary<PoolableObjectId, List<GameObject>> poolDictionary;
    Dictionary<PoolableObjectId, GameObject> prefabDictionary;
    /// <summary>
    /// Maps a pooled small carrot's root object to the SmallCarrotController found two child levels
    /// below it. An entry is added the first time an object is pooled.
    /// </summary>
    Dictionary<GameObject, MonoBehaviour> cachedComponents;


    public PoolManager()
    {
        instance = this;

        platformPool = new List<GameObject>();
        bushPool = new List<GameObject>();
        grass1Pool = new List<GameObject>();
        grass2Pool = new List<GameObject>();
        smallDirtPatchPool = new List<GameObject>();
        bigDirtPatchPool = new List<GameObject>();
        smallCarrotPool = new List<GameObject>();

        poolDictionary = new Dictionary<PoolableObjectId, List<GameObject>>();
        poolDictionary[PoolableObjectId.Platform] = platformPool;
        poolDictionary[PoolableObjectId.Bush] = bushPool;
        poolDictionary[PoolableObjectId.Grass1] = grass1Pool;
        poolDictionary[PoolableObjectId.Grass2] = grass2Pool;
        poolDictionary[PoolableObjectId.SmallDirtPatch] = smallDirtPatchPool;
        poolDictionary[PoolableObjectId.BigDirtPatch] = bigDirtPatchPool;
        poolDictionary[PoolableObjectId.SmallCarrot] = smallCarrotPool;

        prefabDictionary = new Dictionary<PoolableObjectId, GameObject>();
        cachedComponents = new Dictionary<GameObject, MonoBehaviour>();
        Reset();
    }

    public void Reset()
    {
        platformPool.Clear();
        bushPool.Clear();
        grass1Pool.Clear();
        grass2Pool.Clear();
        smallDirtPatchPool.Clear();
        bigDirtPatchPool.Clear();

        smallCarrotPool.Clear();

        cachedComponents.Clear();

        // Prefabs are re-read on every Reset, so they follow whatever MountainGenerator.Instance
        // holds at that moment.
        prefabDictionary[PoolableObjectId.Platform] = MountainGenerator.Instance.platformPrefab;
        prefabDictionary[PoolableObjectId.Bush] = MountainGenerator.Instance.bushPrefab;
        prefabDictionary[PoolableObjectId.Grass1] = MountainGenerator.Instance.grass1Prefab;
        prefabDictionary[PoolableObjectId.Grass2] = MountainGenerator.Instance.grass2Prefab;
        prefabDictionary[PoolableObjectId.SmallDirtPatch] = MountainGenerator.Instance.smallDirtPatchPrefab;
        prefabDictionary[PoolableObjectId.BigDirtPatch] = MountainGenerator.Instance.bigDirtPatchPrefab;
        prefabDictionary[PoolableObjectId.SmallCarrot] = MountainGenerator.Instance.smallCarrotPrefab;

    }

    public GameObject GetPoolableObject(PoolableObjectId poolableObjectId)
    {
        List<GameObject> pool = poolDictionary[poolableObjectId];
        if (pool.Count > 0)
        {
            // Takes the last element so that removing it does not shift the rest of the list.
            GameObject gameObject = pool[pool.Count - 1];
            pool.RemoveAt(pool.Count - 1);
            
            ResetPooledObjectIfNecessary(gameObject, poolableObjectId);

            gameObject.SetActive(true);
            return gameObject;
        }
        else
        {
            // A freshly instantiated object skips the reset path and has no cache entry until it
            // is first pooled.
            return GameObject.Instantiate(prefabDictionary[poolableObjectId], MountainGenerator.Instance.terrainContainer.transform);
        }
    }

    void ResetPooledObjectIfNecessary(GameObject pooledObject, PoolableObjectId poolableObjectId)
    {
        switch (poolableObjectId)
        {
            case PoolableObjectId.SmallCarrot:
                

                // The cache entry exists because an object only enters a pool through PoolObject,
                // which adds it. The carrot's visual child, two levels down, is then reactivated
                // and recentred for reuse.
                SmallCarrotController smallCarrotController = (SmallCarrotController)cachedComponents[pooledObject];
                smallCarrotController.Reset();

                Transform carrotTransform = pooledObject.transform.GetChild(0).GetChild(0);

                carrotTransform.gameObject.SetActive(true);
                carrotTransform.localPosition = Vector3.zero;
                break;
        }
    }

    public void PoolObject(GameObject gameObject, PoolableObjectId poolableObjectId)
    {
        // Deactivated before it is stored, so no pooled object stays visible. GetPoolableObject
        // reactivates it.
        gameObject.SetActive(false);
        poolDictionary[poolableObjectId].Add(gameObject);

        CacheComponentsIfNecessary(gameObject, poolableObjectId);
    }

    void CacheComponentsIfNecessary(GameObject pooledObject, PoolableObjectId poolableObjectId)
    {
        switch (poolableObjectId)
        {
            case PoolableObjectId.SmallCarrot:
                // An object pooled repeatedly is cached only once, since Dictionary.Add throws on
                // a duplicate key.
                if (!cachedComponents.ContainsKey(pooledObject))
                {
                    cachedComponents.Add(pooledObject, pooledObject.transform.GetChild(0).GetChild(0).GetComponent<SmallCarrotController>());
                }
                break;
        }
    }
}
