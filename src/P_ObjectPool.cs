/*
 * Base component for reusing instances of Prefab. allPoolList records every instance the pool
 * created, and availableStack holds the inactive ones ready for reuse. Get pops from the stack or
 * instantiates when it is empty, and Release pushes an instance back, deactivates it and reparents
 * it under Location. The destroy methods remove instances from both collections. Pool and Count
 * are a separate array that P_PoolHelper fills; the stack-based methods never add to it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public abstract class P_ObjectPool : MonoBehaviour
{
    /// <summary>
    /// 可重复使用物品的数量
    /// </summary>
    public int Count
    {
        get
        {
            // Reports the length of the P_PoolHelper array, not the number of instances in
            // allPoolList, and throws when Pool is null.
            return Pool.Length;
        }
    }

    /// <summary>
    /// 预制物品
    /// </summary>
    public GameObject Prefab;

    /// <summary>
    /// 管理物品的地点
    /// </summary>
    [HideInInspector]
    public GameObject[] Pool;

    /// <summary>
    /// 指定游戏物体
    /// </summary>
    public Transform Location;

    /// <summary>
    /// 可用对象池栈
    /// </summary>
    private Stack<GameObject> availableStack = new Stack<GameObject>();
    
    /// <summary>
    /// 所有对象列表
    /// </summary>
    private List<GameObject> allPoolList = new List<GameObject>();

    /// <summary>
    /// Forgets all tracked instances without destroying them and drops the Pool array.
    /// </summary>
    public void Init()
    {
        availableStack.Clear();
        allPoolList.Clear();
        Pool = null;
    }

    /// <summary>
    /// 预加载指定数量的物体
    /// </summary>
    public void Preload(int count)
    {
        Init();

        GameObject[] objects = new GameObject[count];
        //创建指定数量的物体
        for (int i = 0; i < count; i++)
        {
            objects[i] = CreateNew();
            objects[i].transform.localScale = Vector3.one;
        }
        //将创建的物体放入对象池中
        for (int i = 0; i < count; i++)
        {
            // All instances are created before any is released, so Release finds each one in
            // allPoolList and the stack ends with count inactive instances.
            Release(objects[i]);
        }
    }

    /// <summary>
    /// 从池中获取对象
    /// </summary>
    public GameObject Get()
    {
        GameObject result;
        if (availableStack.Count == 0)
        {
            // Unlike CreateNew and the other Get overload, this path does not move a fresh
            // instance under Location or rescale it.
            result = GameObject.Instantiate(Prefab);
            allPoolList.Add(result);
        }
        else
        {
            result = availableStack.Pop();
        }

        result.SetActive(true);

        return result;
    }

    /// <summary>
    /// 从池中获取对象
    /// </summary>
    public GameObject Get(Transform parent, Vector3 localPosition)
    {
        GameObject result;
        if (availableStack.Count == 0)
        {
            result = CreateNew();
        }
        else
        {
            result = availableStack.Pop();
        }
        result.transform.SetParent(parent);
        result.transform.localScale = Vector3.one;
        result.transform.localPosition = localPosition;
        result.SetActive(true);
        return result;
    }

    /// <summary>
    /// 创建新的物体
    /// </summary>
    private GameObject CreateNew()
    {
        GameObject result = GameObject.Instantiate(Prefab);
        allPoolList.Add(result);
        SetToDefault(result);

        return result;
    }

    /// <summary>
    /// 释放指定对象-指定物体放回对象池
    /// </summary>
    public void Release(GameObject obj)
    {
        if (obj == null)
        {
            GameDebug.LogError("pool", "Can't Release Null Obj!");
            return;
        }
        // Objects the pool did not create are rejected, so the stack holds only its own instances.
        if (!allPoolList.Contains(obj))
        {
            GameDebug.LogError("pool", "Obj Not Belong To Pool!");
            return;
        }

        // A repeated release only logs a warning, so the same instance is never pushed twice.
        if (!availableStack.Contains(obj))
        {
            availableStack.Push(obj);
            obj.SetActive(false);
            SetToDefault(obj);
        }
        else
        {
            GameDebug.LogWarning("pool", "{0} Has In AvailableStack, Maybe release twice?");
        }
    }

    /// <summary>
    /// 设置物体到标准位置
    /// </summary>
    private void SetToDefault(GameObject obj)
    {
        obj.transform.SetParent(Location);
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// 全部放回池中
    /// </summary>
    public void ReleaseAll()
    {
        // Instances already available trigger one warning each from Release, and destroyed entries
        // are skipped by the null check.
        for (int i = 0; i < allPoolList.Count; i++)
        {
            GameObject ob = allPoolList[i];
            if (ob != null)
            {
                Release(ob);
            }
        }
    }

    /// <summary>
    /// 强制销毁指定的物体
    /// </summary>
    public void Destroy(GameObject go)
    {
        int index = allPoolList.IndexOf(go);

        if (index < 0)
        {
            GameDebug.LogError("pool", "Not Exists!");
            return;
        }

        allPoolList.Remove(go);
        if (availableStack.Contains(go))
        {
            // Enumerating a stack yields the top first. Where drops go, Reverse turns the order
            // bottom first, and the constructor pushes in that order, so the rest keep their
            // order. For example, A, B, C with C on top becomes A, C with C on top after removing
            // B.
            availableStack = new Stack<GameObject>(availableStack.Where(o => o != go).Reverse());
        }
        // DestroyImmediate, so the object is gone before this method returns.
        GameObject.DestroyImmediate(go);
    }

    /// <summary>
    /// 销毁对象池所有物体
    /// </summary>
    public void DestroyAll()
    {
        for (int i = 0; i < allPoolList.Count; i++)
        {
            GameObject.DestroyImmediate(allPoolList[i]);
        }

        availableStack.Clear();
        allPoolList.Clear();
    }

    /// <summary>
    /// 清除
    /// </summary>
    public void Clear()
    {
        DestroyAll();

        availableStack.Clear();
        allPoolList.Clear();
    }

    public int GetActiveCount()
    {
        // Instances handed out and not yet released; for example, 10 created with 3 available
        // gives 7.
        return allPoolList.Count - availableStack.Count;
    }

    public int GetAvailableCount()
    {
        return availableStack.Count;
    }

    public void Print()
    {
        GameDebug.Log("pool", "AllCount : " + allPoolList.Count + "  |  ActiveCount : " + GetActiveCount() + "  |  AvailableCount : " + GetAvailableCount());
        GameDebug.Log("pool", "allList : " + GetCollectionStr(allPoolList));
        GameDebug.Log("pool", "stackList : " + GetCollectionStr(availableStack));
    }

    private string GetCollectionStr(IEnumerable<GameObject> collection)
    {
        List<string> list = new List<string>();
        foreach (var go in collection)
        {
            list.Add(go.name);
        }
        return string.Join(",", list.ToArray());
    }

}
