// Stand-in of the Unity engine: ResourceRequest, the asynchronous load of an asset through Resources.
namespace UnityEngine {

	public class ResourceRequest : AsyncOperation {

		internal Object _asset;

		public Object asset {
			get { return _asset; }
		}
	}
}
