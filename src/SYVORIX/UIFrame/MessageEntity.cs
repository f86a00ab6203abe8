/*
 * A plain record of a queued message's kind, text, title and extra args, all set by the
 * constructor.
 */
namespace SYVORIX.UIFrame
{
    //排队等待显示的消息
    public class MessageEntity
    {
        public string kind;
        public string msg;
        public string title;
        public object args;

        public MessageEntity(string kind, string msg, string title, object args)
        {
            this.kind = kind;
            this.msg = msg;
            this.title = title;
            this.args = args;
        }
    }
}
