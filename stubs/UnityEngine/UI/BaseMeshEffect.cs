// Stand-in of the Unity engine: BaseMeshEffect, the base of UI vertex effects (nothing is drawn here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class BaseMeshEffect : UIBehaviour
	{
		protected Graphic graphic { get { return GetComponent<Graphic>(); } }
	}
}
