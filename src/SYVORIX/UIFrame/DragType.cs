/*
 * Marks whether a drag event is its start or its end.
 */
namespace SYVORIX.UIFrame
{
    //拖动的开始与结束
    public enum DragType
    {
        Start,
        End
    }
}
