// Stand-in for Unity UI's Image (UnityEngine.UI): keeps sprite and fill amount for the renderer stand-in.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        private float fill = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }

        /// <summary>Sprites here are blank placeholders with no size of their own: nothing to fit.</summary>
        public void SetNativeSize()
        {
        }
    }
}
