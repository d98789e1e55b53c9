// Stand-in for TextMesh Pro's TMP_Text and TextMeshPro (TMPro): keeps the text the renderer stand-in prints.
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        public virtual string text { get; set; } = "";
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
