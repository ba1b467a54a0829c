// Stand-in for Unity's IPointerClickHandler: the UI calls it on the object clicked.
namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
