// Stand-in for Unity UI's RawImage: holds its texture.
namespace UnityEngine.UI
{
    public class RawImage : MonoBehaviour
    {
        public Texture texture;
    }
}
