/*
 * Enums naming transition settings: the motion, its easing curve, and how the old and new views
 * relate during it. Members are matched by name, so renaming one changes which effect or curve
 * gets picked.
 */
namespace SYVORIX.UIFrame
{
    //过渡效果，AY_TransitionEffect.DoTransit按名称匹配
    public enum AY_EffectType
    {
        /// <summary>
        /// None is the zero value, so an unset field reads None.
        /// </summary>
        None,
        FadeIn,
        FadeOut,
        SlideToLeft,
        SlideToRight,
        SlideToTop,
        SlideToBottom,
        SlideNone,
        FromLeft,
        FromRight,
        FromTop,
        FromBottom,
        ToLeft,
        ToRight,
        ToTop,
        ToBottom,
        ZoomIn,
        ZoomOut
    }

    //效果曲线，名称与DG.Tweening.Ease一致；Custom使用"easecurve"曲线
    public enum AY_EffectEase
    {
        Linear,
        InSine, OutSine, InOutSine,
        InQuad, OutQuad, InOutQuad,
        InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart,
        InQuint, OutQuint, InOutQuint,
        InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic,
        InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce,
        Custom
    }

    //过渡时两个界面的关系
    public enum AY_TransitionType
    {
        /// <summary>
        /// Members start at 1, so a zero default matches neither.
        /// </summary>
        Keep = 1,
        Overlap = 2
    }
}
