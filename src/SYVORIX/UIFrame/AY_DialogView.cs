/*
 * Closes dialogs in two steps. NormalClose marks _closing and fires onBeginClose, so a listener
 * can set _closeCancelled; it then either asks viewManager to close with the DIALOG_CLOSE effect
 * or clears both flags. When the exit finishes, OnExitEnd reports closeDetail through onClose.
 * OnLoad clears _closing and closeDetail so a reused instance starts fresh.
 */
using UnityEngine.Events;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// 对话框界面基类。
    /// NormalClose()经viewManager关闭对话框；关闭完成后onClose以closeDetail发出。
    /// 名为Btn_Close的按钮与Android返回键默认关闭对话框。
    /// </summary>
    public class AY_DialogView : AY_UIView
    {
        public class CloseEvent : UnityEvent<int> { }

        public enum eCloseDetail
        {
            none = 0,
            justClose = 1
        }

        [System.NonSerialized]
        public CloseEvent onClose = new CloseEvent();
        [System.NonSerialized]
        public CloseEvent onBeginClose = new CloseEvent();

        /// <summary>
        /// Held as an int; onClose passes on whatever value is set here, not only eCloseDetail
        /// members.
        /// </summary>
        public int closeDetail = (int)eCloseDetail.none;

        protected bool _closing = false;
        //子类在onBeginClose中置为true，可取消这次关闭
        protected bool _closeCancelled = false;

        public override void OnLoad(object args)
        {
            _closing = false;
            closeDetail = (int)eCloseDetail.none;
            base.OnLoad(args);
        }

        public override void OnExitEnd()
        {
            base.OnExitEnd();
            onClose.Invoke(closeDetail);
        }

        protected virtual void NormalClose()
        {
            if (!_closing)
            {
                // Set before onBeginClose runs, so a listener that calls NormalClose again returns
                // at once.
                _closing = true;
                onBeginClose.Invoke(closeDetail);
                if (!_closeCancelled)
                {
                    viewManager.CloseDialog(this, GetEffectParam(null, null, DIALOG_CLOSE));
                }
                else
                {
                    // Clearing both lets the next NormalClose run, and keeps this cancel from
                    // applying to it.
                    _closing = _closeCancelled = false;
                }
            }
        }

        protected virtual void OnAndroidBackClick()
        {
            NormalClose();
        }

        protected virtual void OnBtnCloseClick()
        {
            NormalClose();
        }
    }
}
