// Stand-in for UnityEngine.UI.Mask and RectMask2D: they clip raycasts to their rectangle (nothing is drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Mask : UIBehaviour
    {
        public bool showMaskGraphic = true;
    }

    public class RectMask2D : UIBehaviour
    {
    }
}
