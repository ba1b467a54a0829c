// Stand-in for Unity's SerializeField attribute: marks only.
namespace UnityEngine
{
    public class SerializeField : System.Attribute
    {
    }
}
