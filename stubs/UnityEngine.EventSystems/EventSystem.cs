// Stand-in for UnityEngine.EventSystems.EventSystem and BaseRaycaster: raycasts over every raycaster, topmost first.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static EventSystem s_Current;

        // Made on first use when the scene has none.
        public static EventSystem current
        {
            get
            {
                // Unity never creates one; its current is null until one is enabled.
                if (s_Current == null)
                    s_Current = FindObjectOfType<EventSystem>() ?? new GameObject("EventSystem").AddComponent<EventSystem>();
                return s_Current;
            }
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (BaseRaycaster raycaster in FindObjectsOfType<BaseRaycaster>())
                if (raycaster.isActiveAndEnabled)
                    raycaster.Raycast(eventData, raycastResults);
            // Unity also sorts by camera, sorting layer and distance.
            List<RaycastResult> sorted = raycastResults.OrderByDescending(r => r.sortingOrder).ThenByDescending(r => r.depth).ToList();
            raycastResults.Clear();
            raycastResults.AddRange(sorted);
        }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
    }
}
