/*
 * Lifts an object above its layer by giving it a Canvas with overrideSorting on and a sortingOrder
 * equal to the layer value plus tag, e.g. Layers.Dialog with tag 5 gives 605. The canvas's
 * previous settings are saved only on the first lift per transform, so repeated lifts still
 * restore the original order. BackToPreOrder restores them and forgets the entry; any Canvas or
 * GraphicRaycaster added stays on the object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// 把界面中的对象临时提到某一层之上（在对象上用Canvas覆盖排序），并可恢复原来的排序。
    /// </summary>
    public class LayerManager
    {
        class PreOrder
        {
            public bool overrideSorting;
            public int sortingOrder;
        }

        Dictionary<Transform, PreOrder> preOrders = new Dictionary<Transform, PreOrder>();

        public void PopupToLayer(Transform trans, Layers layer, int tag, bool needRaycast, bool raycastEnable)
        {
            Canvas canvas = trans.GetComponent<Canvas>();
            if (canvas == null)
            {
                canvas = trans.gameObject.AddComponent<Canvas>();
            }
            if (!preOrders.ContainsKey(trans))
            {
                PreOrder pre = new PreOrder();
                pre.overrideSorting = canvas.overrideSorting;
                pre.sortingOrder = canvas.sortingOrder;
                preOrders[trans] = pre;
            }
            canvas.overrideSorting = true;
            canvas.sortingOrder = (int)layer + tag;

            // A nested Canvas needs its own GraphicRaycaster for clicks to reach its children;
            // raycastEnable decides whether it takes input.
            if (needRaycast)
            {
                GraphicRaycaster raycaster = trans.GetComponent<GraphicRaycaster>();
                if (raycaster == null)
                {
                    raycaster = trans.gameObject.AddComponent<GraphicRaycaster>();
                }
                raycaster.enabled = raycastEnable;
            }
        }

        public void BackToPreOrder(Transform trans)
        {
            PreOrder pre;
            // Transforms that were never lifted, or were already restored, are ignored.
            if (preOrders.TryGetValue(trans, out pre))
            {
                Canvas canvas = trans.GetComponent<Canvas>();
                canvas.overrideSorting = pre.overrideSorting;
                canvas.sortingOrder = pre.sortingOrder;
                preOrders.Remove(trans);
            }
        }
    }
}
