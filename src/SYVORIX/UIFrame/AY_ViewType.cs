/*
 * AY_ViewType names view kinds; Layers gives each popup layer a base sortingOrder, e.g. Dialog at
 * 600.
 */
namespace SYVORIX.UIFrame
{
    //界面类型，名称用作缓存键
    public enum AY_ViewType
    {
        None,
        Screen,
        Dialog,
        Hud,
        Loading,
        Message
    }

    //AY_ViewManager.PopupToLayer的目标层，值为该层的sortingOrder
    public enum Layers
    {
        Screen = 0,
        Dialog = 600,
        Loading = 1600
    }
}
