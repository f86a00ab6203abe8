/*
 * Helpers for placing UI objects. One creates a GameObject with a RectTransform under a parent;
 * the other reparents an object and resets its local position and scale.
 */
using UnityEngine;

namespace RalbeVex.Utils
{
    public static class AY_GameObjectUtils
    {
        //在parent下新建一个带RectTransform的UI对象
        public static GameObject CreateUIObject(string name, GameObject parent)
        {
            GameObject go = new GameObject(name);
            go.AddComponent<RectTransform>();
            SetParentAndAlign(go, parent);
            return go;
        }

        //把child放到parent下，位置归零，缩放为1
        public static void SetParentAndAlign(GameObject child, GameObject parent)
        {
            // SetParent keeps the world pose by default, so the next two lines reset the local
            // position and scale; rotation is left as it was.
            child.transform.SetParent(parent.transform);
            child.transform.localPosition = Vector3.zero;
            child.transform.localScale = Vector3.one;
        }
    }
}
