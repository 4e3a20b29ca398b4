// Stand-in of the Unity engine: RenderTexture, a texture a camera draws into (nothing is drawn here).
namespace UnityEngine
{
	public class RenderTexture : Texture
	{
	}
}
