// Replacement of the CielaSpike Thread Ninja plugin: the yield markers that move a Task between a worker thread and the frame loop.
namespace CielaSpike
{
	/// <summary>
	/// Yield one of these from a routine started with StartCoroutineAsync: JumpToUnity continues the
	/// routine on the frame loop (main thread), JumpBack continues it on a worker thread.
	/// </summary>
	public static class Ninja
	{
		public static readonly object JumpToUnity = new object();

		public static readonly object JumpBack = new object();
	}
}
