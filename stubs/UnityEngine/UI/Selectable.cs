// Stand-in of the Unity engine: Selectable, the base of the interactive UI controls.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		[SerializeField] private bool _interactable = true;
		[SerializeField] private Graphic _targetGraphic;
		[SerializeField] private ColorBlock _colors = ColorBlock.defaultColorBlock;

		public bool interactable { get { return _interactable; } set { _interactable = value; } }
		public Graphic targetGraphic { get { return _targetGraphic; } set { _targetGraphic = value; } }
		public ColorBlock colors { get { return _colors; } set { _colors = value; } }

		/// <summary>True while a pointer is held down on it.</summary>
		protected bool isPointerDown { get; private set; }
		protected bool isPointerInside { get; private set; }

		/// <summary>
		/// Here only the flag counts; Unity also gives false when a parent CanvasGroup disallows
		/// interaction.
		/// </summary>
		public virtual bool IsInteractable() { return _interactable; }

		protected override void Awake()
		{
			if (_targetGraphic == null) {
				_targetGraphic = GetComponent<Graphic>();
			}
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			isPointerDown = true;
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			isPointerDown = false;
		}

		public virtual void OnPointerEnter(PointerEventData eventData) { isPointerInside = true; }

		public virtual void OnPointerExit(PointerEventData eventData) { isPointerInside = false; }
	}
}
