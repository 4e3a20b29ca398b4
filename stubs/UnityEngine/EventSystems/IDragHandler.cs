// Stand-in of the Unity engine: IDragHandler, a UI event interface that ExecuteEvents calls.
namespace UnityEngine.EventSystems
{
	public interface IDragHandler : IEventSystemHandler
	{
		void OnDrag(PointerEventData eventData);
	}
}
