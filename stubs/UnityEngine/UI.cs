/*
 * Stand-in for Unity's UI, not the engine itself: texts, images and buttons only hold their
 * values; nothing is drawn.
 */
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public float fillAmount = 1;
    }

    public class Button : MonoBehaviour
    {
    }
}
