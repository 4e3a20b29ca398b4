// Replacement of the FullSerializer plugin: the version record of an ahead-of-time converter (fsIAotConverter); JSON goes through Newtonsoft.Json here, so no converter is generated and the record carries nothing.
namespace FullSerializer
{
	/// <summary>
	/// Identifies the shape of the model type an AOT converter was generated for.
	/// </summary>
	public struct fsAotVersionInfo
	{
	}
}
