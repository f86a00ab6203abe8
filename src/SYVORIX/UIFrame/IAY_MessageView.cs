/*
 * Message view contract; callers may omit title and args, which default to null.
 */
namespace SYVORIX.UIFrame
{
    //消息界面：Show显示消息，动画结束时onAnimComplete以界面名发出
    public interface IAY_MessageView
    {
        AY_MsgAnimEvent onAnimComplete { get; }

        void Show(string msg, string title = null, object args = null);
    }
}
