using UnityEngine;
using UnityEngine.SceneManagement;

namespace Cat_Wars
{
    /// <summary>
    /// The map scene's tab switch: MAP stays; any other tab goes back to the main scene, which then
    /// opens that tab (GameManager.startTab).
    /// </summary>
    public class MapScene : MonoBehaviour
    {
        public static MapScene instance;

        void Awake()
        {
            instance = this;
        }

        public void OnChangeScene(BottomButton.TAB tab)
        {
            if (tab == BottomButton.TAB.MAP)
            {
                return;
            }
            GameManager.startTab = tab;
            SceneManager.LoadScene("SampleScene");
        }
    }
}
