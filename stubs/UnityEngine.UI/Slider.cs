// Stand-in for Unity UI's Slider: holds its value.
namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        public float value;
    }
}
