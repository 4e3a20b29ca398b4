// Stand-in of the Unity engine: AndroidJavaClass, a Java class whose static members are called; answered by the device stand-in.
namespace UnityEngine
{
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, (object)null)
		{
		}
	}
}
