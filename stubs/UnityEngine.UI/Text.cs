// Stand-in for Unity UI's Text: holds its string.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = string.Empty;
    }
}
