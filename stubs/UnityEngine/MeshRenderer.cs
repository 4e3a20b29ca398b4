// Stand-in of the Unity engine: MeshRenderer, draws the mesh of its MeshFilter (nothing is drawn here).
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
