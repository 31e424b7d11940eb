// Stand-in for TextMesh Pro: a text that keeps its string and whether it shows; nothing is drawn.
namespace TMPro
{
    public class TextMeshProUGUI
    {
        public string text;
        public bool enabled = true;
    }
}
