/*
 * Base for the overlays under modal dialogs. Init stores the view manager for subclasses, which
 * override it to build their visuals and also supply a fading Close and an immediate CloseNow.
 */
using System.Collections;
using UnityEngine;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// 模态对话框下的遮罩，挡住下层界面。由AY_ViewManager建在对话框层，随模态对话框打开和关闭。
    /// </summary>
    public abstract class ModalOverlay : MonoBehaviour
    {
        protected const float FadeTime = 0.3f;

        protected AY_ViewManager viewManager;

        public virtual void Init(AY_ViewManager mgr, Hashtable args)
        {
            viewManager = mgr;
        }

        //渐隐后销毁
        public abstract void Close();

        //立即销毁
        public abstract void CloseNow();
    }
}
