// Stand-in of the Unity engine: IPointerDownHandler, a UI event interface that ExecuteEvents calls.
namespace UnityEngine.EventSystems
{
	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}
}
