// Stand-in for TextMesh Pro (TMPro): TMP_Text and TextMeshProUGUI hold their text; preferredWidth is estimated from it.
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        public string text = "";
        public float fontSize = 36f;

        // About half the font size a character.
        public float preferredWidth => text.Length * fontSize * 0.5f;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
