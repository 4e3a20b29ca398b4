// Stand-in of the Unity engine: IBeginDragHandler, a UI event interface that ExecuteEvents calls.
namespace UnityEngine.EventSystems
{
	public interface IBeginDragHandler : IEventSystemHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}
}
