/*
 * A per-dialog record kept by the view manager: the dialog view, its key, modal flag, overlay,
 * effect args and priority, plus isOpening and isClosing, which the constructor leaves false.
 */
using System.Collections;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// AY_ViewManager对话框列表中的一项：对话框、它的遮罩、效果参数、优先级与开关状态。
    /// </summary>
    public class DialogGroup
    {
        public string key;
        public bool isModal;
        public ModalOverlay overlay;
        public AY_DialogView view;
        public Hashtable effectArgs;
        public DialogPriority priority;
        public int priorityTag;
        public bool isOpening;
        public bool isClosing;

        public DialogGroup(string key, bool isModal, ModalOverlay overlay, AY_DialogView view, Hashtable effectArgs, DialogPriority priority, int priorityTag)
        {
            this.key = key;
            this.isModal = isModal;
            this.overlay = overlay;
            this.view = view;
            this.effectArgs = effectArgs;
            this.priority = priority;
            this.priorityTag = priorityTag;
        }
    }
}
