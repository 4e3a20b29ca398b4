// Stand-in of the Unity engine: UIBehaviour, the base of the UI components, with overridable messages.
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }

		/// <summary>Active in the hierarchy and enabled.</summary>
		public virtual bool IsActive() { return isActiveAndEnabled; }

		public bool IsDestroyed() { return this == null; }
	}
}
