/*
 * Abstract UIBehaviour with no members, used as the animation type in UIView's transition entries.
 */
namespace SelbeRix.UI
{
    using UnityEngine.EventSystems;

    public abstract class UIViewAnimation : UIBehaviour { }
}
