// Stand-in for Unity's HideInInspector attribute: marks only.
namespace UnityEngine
{
    public class HideInInspectorAttribute : System.Attribute
    {
    }
}
