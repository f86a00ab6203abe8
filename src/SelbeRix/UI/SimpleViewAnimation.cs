/*
 * Empty concrete subclass of UIViewAnimation; it adds nothing to the base.
 */
namespace SelbeRix.UI
{
    using UnityEngine;
    using UnityEngine.EventSystems;

    public class SimpleViewAnimation : UIViewAnimation
    {
    }
}
