// Stand-in for Unity's UI package (UnityEngine.UI): the text and slider that the scripts write.
// A plain replacement; not Unity's code.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = string.Empty;
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }
}
