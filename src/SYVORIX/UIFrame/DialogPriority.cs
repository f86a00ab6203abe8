/*
 * Dialog priority, where LOW is zero and the default, and the priority mode.
 */
namespace SYVORIX.UIFrame
{
    //对话框优先级，高者排在上面
    public enum DialogPriority
    {
        LOW,
        MEDIUM,
        HIGH
    }

    //自动：按对话框名称定优先级；手动：按传入的参数
    public enum PriorityMode
    {
        AUTOMATIC,
        MANUAL
    }
}
