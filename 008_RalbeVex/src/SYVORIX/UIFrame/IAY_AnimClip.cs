namespace SYVORIX.UIFrame
{
    //可按名称播放的动画片段
    public interface IAY_AnimClip
    {
        void Play(string animName);
    }
}
