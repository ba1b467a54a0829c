// Stand-in for Unity UI's Button: the host calls the script methods that its OnClick names.
namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }
}
