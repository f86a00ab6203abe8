// Stand-in for UnityEngine.UI.Graphic and MaskableGraphic (colour, material, raycast target; nothing is drawn), VertexHelper and UIVertex.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        protected static Texture2D s_WhiteTexture = new Texture2D();

        public Color color = Color.white;
        public Material material;
        public bool raycastTarget = true;

        public RectTransform rectTransform => transform as RectTransform;

        public virtual Texture mainTexture => s_WhiteTexture;

        /// <summary>
        /// Unity's default fills vh with a quad for the rect; here it adds nothing.
        /// </summary>
        protected virtual void OnPopulateMesh(VertexHelper vh) { }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class VertexHelper
    {
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0;

        public static UIVertex simpleVert => new UIVertex { color = new Color32(255, 255, 255, 255) };
    }
}
