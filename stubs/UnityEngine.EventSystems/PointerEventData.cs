// Stand-in for Unity's PointerEventData: a click, with nothing more to tell.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }
}
