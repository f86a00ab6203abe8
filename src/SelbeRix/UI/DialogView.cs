/*
 * Empty subclass of UIView; it adds no state or behavior.
 */
namespace SelbeRix.UI
{
    using UnityEngine;

    public class DialogView : UIView
    {
    }
}
