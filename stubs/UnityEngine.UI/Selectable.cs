// Stand-in for UnityEngine.UI.Selectable and ColorBlock: interactable state that respects the canvas groups above, and takes the pointer press.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }

        public bool interactable = true;
        public Graphic targetGraphic;
        public Transition transition = Transition.ColorTint;
        public ColorBlock colors = new ColorBlock { highlightedColor = new Color(0.96f, 0.96f, 0.96f), disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f) };

        // Not interactable when it is not, or a canvas group above (up to one that ignores its parents) is not.
        public virtual bool IsInteractable()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.interactable)
                    return false;
                if (group != null && group.enabled && group.ignoreParentGroups)
                    break;
            }
            return interactable;
        }

        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
    }

    public struct ColorBlock
    {
        public Color highlightedColor;
        public Color disabledColor;
    }
}
