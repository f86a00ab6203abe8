/*
 * Overlay kinds, and a serializable setting choosing one, SolidColor by default.
 */
using System;

namespace SYVORIX.UIFrame
{
    public enum ModalOverlayType
    {
        SolidColor,
        Blur,
        BlurZoomOut
    }

    //模态对话框遮罩的设置
    [Serializable]
    public class ModalOverlayDef
    {
        public ModalOverlayType type = ModalOverlayType.SolidColor;
    }
}
