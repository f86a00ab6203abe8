/*
 * Selectable subclass with an empty body, so Unity's Selectable supplies its behavior.
 */
namespace SelbeRix.UI
{
    using UnityEngine;
    using UnityEngine.UI;

    public class UIButton : Selectable
    {
    }
}
