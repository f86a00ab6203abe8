// Stand-in for UnityEngine.UI.Text: holds its text and font size.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
    }
}
