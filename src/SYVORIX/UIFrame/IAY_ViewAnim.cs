/*
 * A named view animation contract that reports progress and completion through its two event
 * properties.
 */
namespace SYVORIX.UIFrame
{
    //界面动画：Play播放指定名称的动画，onUpdate发出进度(0~1)，onComplete在结束时发出
    public interface IAY_ViewAnim
    {
        OnEffectEvent onComplete { get; }

        OnEffectEvent onUpdate { get; }

        void Play(string animName);
    }
}
