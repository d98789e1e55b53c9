// Stand-in for Unity UI's Text (UnityEngine.UI): holds the string the renderer stand-in prints.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        public virtual string text { get; set; } = "";
    }
}
