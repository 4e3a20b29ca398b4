// Stand-in of the Unity engine: IEndDragHandler, a UI event interface that ExecuteEvents calls.
namespace UnityEngine.EventSystems
{
	public interface IEndDragHandler : IEventSystemHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}
}
