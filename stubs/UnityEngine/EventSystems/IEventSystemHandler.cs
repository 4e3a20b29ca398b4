// Stand-in of the Unity engine: IEventSystemHandler, the base of every UI event interface.
namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler
	{
	}
}
