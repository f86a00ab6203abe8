/*
 * UI graphic that draws with LevelThumbnailCreater's letter atlas RenderTexture, and falls back to
 * Unity's white texture until that atlas exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThumbnailGraphic : MaskableGraphic {
    public override Texture mainTexture {
        get {
                Texture tex = LevelThumbnailCreater.instance.camTexture;
                if (tex == null) {
                    tex = Graphic.s_WhiteTexture;
                }
                return tex;
        }
    }

    protected override void OnPopulateMesh(VertexHelper vh)
    {
    }
}
