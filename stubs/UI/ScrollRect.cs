// Stand-in for Unity UI's ScrollRect and LayoutRebuilder (UnityEngine.UI); nothing is drawn here, so scrolling and layout are inert.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
    }

    public sealed class LayoutRebuilder
    {
        /// <summary>Layout is visual only on this machine: there is nothing to rebuild.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}
