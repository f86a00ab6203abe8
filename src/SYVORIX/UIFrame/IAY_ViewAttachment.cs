namespace SYVORIX.UIFrame
{
    //界面附件：与界面同在一个对象上时，界面把OnViewInit、OnViewLoad、OnViewEnterBegin等消息发给它
    public interface IAY_ViewAttachment
    {
    }
}
