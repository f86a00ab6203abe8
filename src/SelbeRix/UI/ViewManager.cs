/*
 * Exposes screen navigation and dialog popup methods on a UIBehaviour. Both methods have empty
 * bodies, so calling them has no effect.
 */
namespace SelbeRix.UI
{
    using System.Collections;
    using System.Runtime.CompilerServices;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class ViewManager : UIBehaviour
    {
        /// <summary>
        /// 界面跳转
        /// </summary>
        public void GotoScreen(string viewName, Hashtable effectArgs, object args = null)
        {
        }

        public void PopupDialog()
        {
        }
    }
}
