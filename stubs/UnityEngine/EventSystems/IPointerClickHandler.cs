// Stand-in of the Unity engine: IPointerClickHandler, a UI event interface that ExecuteEvents calls.
namespace UnityEngine.EventSystems
{
	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}
}
