/*
 * Static helpers that collect components from a GameObject array, from a transform's descendants,
 * and from a transform upward through its parents.
 */
using UnityEngine;
using System.Collections.Generic;

public class P_ArrayHelper : MonoBehaviour
{

    public static T[] GetTypeArray<T>(GameObject[] temps)
    {
        T[] array = new T[temps.Length];
        for (int i = 0; i < temps.Length; i++)
        {
            // Each slot matches its input index, so a GameObject without T leaves its slot without
            // a component.
            array[i] = temps[i].GetComponent<T>();
        }
        return array;
    }


    /// <summary>
    /// 根据类型，把root子物体的指定组件算法list列表
    /// </summary>
    public static void FindInChild<T>(Transform root, List<T> list)
    {
        // Depth-first walk over all descendants, not root itself; results are appended and the
        // list is not cleared.
        for (int i = 0; i < root.childCount; i++)
        {
            T t = root.GetChild(i).GetComponent<T>();
            if (t != null)
            {
                list.Add(t);
            }
            FindInChild<T>(root.GetChild(i).transform, list);
        }
    }


    /// <summary>
    /// 寻找向上第一个有类型物体
    /// </summary>
    public static T FindInParent<T>(Transform root) where T : Component
    {
        T t = null;
        while (root != null)
        {
            t = root.GetComponent<T>();

            if (t != null)
            {
                break;
            }
            // The search includes root itself and returns null once it passes the topmost parent.
            root = root.parent;
        }

        return t;
    }
}
