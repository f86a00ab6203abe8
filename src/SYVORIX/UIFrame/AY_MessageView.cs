/*
 * Declares the base message-box view with two kind names, "Hint" and "Standard", and read-only
 * access to an animation-complete event (string) and an animation-update event (string, float).
 * Show is virtual with an empty body.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SYVORIX.UIFrame
{
    public class AY_MsgAnimEvent : UnityEvent<string> { }
    public class AY_MsgAnimUpdateEvent : UnityEvent<string, float> { }

    /// <summary>
    /// 消息框界面。
    /// </summary>
    public class AY_MessageView : AY_View, IAY_MessageView
    {
        public const string KIND_HINT = "Hint";
        public const string KIND_STANDARD = "Standard";

        AY_MsgAnimEvent _onComplete = new AY_MsgAnimEvent();
        AY_MsgAnimUpdateEvent _onUpdate = new AY_MsgAnimUpdateEvent();

        public AY_MsgAnimEvent onAnimComplete { get { return _onComplete; } }
        public AY_MsgAnimUpdateEvent onAnimUpdate { get { return _onUpdate; } }

        public virtual void Show(string msg, string title = null, object args = null)
        {
        }
    }
}
