/*
 * A clip contract: Play starts an animation by name, and Stop halts it.
 */
namespace SYVORIX.UIFrame
{
    //可按名称播放、可停止的动画片段
    public interface IAY_AnimClip
    {
        void Play(string animName);

        void Stop();
    }
}
