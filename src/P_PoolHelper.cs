/*
 * Fills and empties the Pool array of a P_ObjectPool, apart from its stack-based Get and Release.
 * InitPool deactivates Location's GameObject and then instantiates count copies of Prefab under
 * Location. BackToPool reparents array entries to Location, and Clear destroys them.
 */
using UnityEngine;

public static class P_PoolHelper
{
    /// <summary>
    /// 初始化对象池和预制体
    /// </summary>
    public static void InitPool(P_ObjectPool aPool, int count)
    {
        aPool.Pool = new GameObject[count];
        // With Location inactive, every instance parented under it is inactive in the hierarchy
        // until moved elsewhere.
        aPool.Location.gameObject.SetActive(false);

        for (int i = 0; i < count; i++)
        {
            var obj = GameObject.Instantiate(aPool.Prefab);
            aPool.Pool[i] = obj;
            obj.transform.SetParent(aPool.Location);
        }
    }

    /// <summary>
    /// 初始化对象池和预制体
    /// </summary>
    public static void InitPool(P_ObjectPool aPool, GameObject prefab, int count)
    {
        // Replaces Prefab before instantiating, so the pool's later Get calls also use this
        // prefab.
        aPool.Prefab = prefab;
        aPool.Pool = new GameObject[count];
        aPool.Location.gameObject.SetActive(false);
        for (int i = 0; i < count; i++)
        {
            var obj = GameObject.Instantiate(aPool.Prefab);
            aPool.Pool[i] = obj;
            obj.transform.SetParent(aPool.Location);
        }
    }

    /// <summary>
    /// 物体回池
    /// </summary>
    public static void BackToPool(P_ObjectPool aPool)
    {

        for (int i = 0; i < aPool.Count; i++)
        {
            aPool.Pool[i].transform.SetParent(aPool.Location);
        }
    }

    public static void BackToPool(P_ObjectPool aPool, int index)
    {

        if (index >= 0 && index < aPool.Count)
        {
            aPool.Pool[index].transform.SetParent(aPool.Location);
        }
        else
        {
            GameDebug.Log("Test", "the index is out of objpool length!");
        }

    }

    /// <summary>
    /// 清除对象池和其物体
    /// </summary>
    public static void Clear(P_ObjectPool aPool)
    {
        // Checked first because Count reads Pool.Length; afterwards Count cannot be read until
        // InitPool runs again.
        if (aPool.Pool != null)
        {
            for (int i = 0; i < aPool.Count; i++)
            {
                GameObject.DestroyImmediate(aPool.Pool[i]);
            }
            aPool.Pool = null;
        }
    }
}
