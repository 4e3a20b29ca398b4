/*
 * An abstract floating panel for a selected farm animal: it shows and edits the animal's name and
 * hearts, and lets the player put on or pull off glasses and hats. CreateContentView wires a
 * pooled content view, and ApplyObject binds the FarmAnimal and focuses it. The two action tabs,
 * GetAdapter and _currentCategory share the ACTIONS_* values, which pick the list of unlocked
 * wearables. An item dropped on the animal puts that wearable on it. A pan gesture on a worn item
 * starts the WearableDrag coroutine, which pulls the item off. PRODUCT_REMOVED events are
 * registered in OnBeforeShow and unregistered in OnDismiss.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Subclasses only supply the pooled prefab name that CreateContentView loads.
/// </summary>
public abstract class AnimalInfoPanel : FloatingPanel {
	/// <summary>
	/// Category indices, shared by the tab callback, GetAdapter and the _currentCategory checks;
	/// any other index falls through to hats in GetAdapter.
	/// </summary>
	public const int ACTIONS_HATS = 1;
	public const int ACTIONS_GLASSES = 2;

	protected abstract string GetContainerName();

	protected FarmAnimal _animal;
	private InputField _animalNameText;
	private Image _glassesIcon;
	private Image _hatIcon;
	protected bool _isDraggingWearable;
	private ToggleBar _hearts;
    protected CheckableButtonGroup _actionSwitches;


    /// <summary>
    /// When set, OnDismiss zooms back to its value2 over one second and then clears it; only the
    /// float is read here.
    /// </summary>
    protected Pair<Vector3, float> _cameraData;

    protected override Transform CreateContentView() 
    {
        Transform content = ObjectPool.GetObject<GameObject>(GetContainerName()).transform;
        _animalNameText = content.Find("Name").GetComponent<InputField>();
        _animalNameText.characterLimit = Values.ANIMAL_NAME_CHARACTER_LIMIT;
        _animalNameText.onEndEdit.AddListener(OnAnimalNameChanged);

		// Only the first child Image of each switch button is cached; the buttons are not kept.
		var b = content.Find ("ActionSwitch/Glasses").GetComponent<Button>();
		_glassesIcon = b.transform.GetChild(0).GetComponent<Image>();

		b = content.Find ("ActionSwitch/Hats").GetComponent<Button>();
		_hatIcon = b.transform.GetChild(0).GetComponent<Image>();

		_hearts = content.Find ("Hearts").GetComponent<ToggleBar>();

        // The tab group's callback routes the selected index to OnActionSwitchSelected.
        _actionSwitches = content.GetComponent<CheckableButtonGroup>();
        _actionSwitches.onTabChanged = OnActionSwitchSelected;
        return content;
    }

	/// <summary>
	/// obj must be a FarmAnimal, because the `as` cast result is used at once. The animal is
	/// focused here and unfocused in OnDismiss, so the two calls pair up.
	/// </summary>
	protected override void ApplyObject(object obj) 
	{
		_animal = obj as FarmAnimal;
		_animal.OnFocus(true);
		_animalNameText.text = _animal.animalName;
		RefreshHearts();
		base.ApplyObject(obj);
    }

	private void RefreshHearts() {
		_hearts.SetLevel(_animal.love);
	}

	public override void OnBeforeShow() 
	{
		base.OnBeforeShow ();
		// register to events...
		Events.Register(OnProductRemoved, GameEvent.Type.PRODUCT_REMOVED);
    }

	protected override void OnDismiss() 
    {
		base.OnDismiss();
		_animal.OnFocus(false);
		Events.Unregister(OnProductRemoved, GameEvent.Type.PRODUCT_REMOVED);
        if(_cameraData != null)
        {
            CameraController.instance.ZoomTo(_cameraData.value2, 1f);
            _cameraData = null;
        }
    }

    private void OnProductRemoved(GameEvent ev)
    {
        RefreshActions();
    }

    protected virtual void OnActionSwitchSelected(CheckableButton b, int index)
    {
		switch(index)
		{
			case ACTIONS_GLASSES:
				OnGlassesClick();
				break;
			case ACTIONS_HATS:
				OnHatsClick();
				break;
		}        
    }

    /// <summary>
    /// Both branches build the same adapter and differ only in the product type. Only unlocked
    /// products are listed, and badges are hidden. The tooltip shows a heart with "+points", for
    /// example "+3" for a product worth 3.
    /// </summary>
    protected override RecyclerAdapter GetAdapter(int category)
    {
        RecyclerAdapter adapter;
		switch(category)
		{
			case ACTIONS_GLASSES:
				adapter = new ProductActionAdapter(Storage.GetProducts<Product>(typeof(Glasses), null).Where(w => w.IsUnlocked()));
		        ((ProductActionAdapter) adapter).tooltipFormatter = (product, transform, index) =>
		        {
		            FormatTooltip(product, transform);
		        };
				((ProductActionAdapter) adapter).showBadges = false;
                return adapter;
                
			case ACTIONS_HATS:
			default:
				adapter = new ProductActionAdapter(Storage.GetProducts<Product>(typeof(Hat), null).Where(w => w.IsUnlocked()));
		        ((ProductActionAdapter) adapter).tooltipFormatter = (product, transform, index) =>
		        {
		            FormatTooltip(product, transform);
		        };
				((ProductActionAdapter) adapter).showBadges = false;
				return adapter;
		}
    }

    private void FormatTooltip(Ingredient i, Transform t)
    {
        UIController.DisplaySprite("Heart_Icon", t.GetComponentInChildren<Image>());
        t.GetComponentInChildren<Text>().text = string.Format("+{0}", i.product.GetPoints());
    }

	/// <summary>
	/// An empty name is rejected by writing the stored name back into the field, so the animal
	/// never keeps an empty name.
	/// </summary>
	private void OnAnimalNameChanged(string newName)
	{
		if(newName.Length > 0)
		{
			_animal.animalName = newName;
		}
		else
		{
			_animalNameText.text = _animal.animalName;
		}
	}

    public void OnGlassesClick() 
	{
        DisplayActions(ACTIONS_GLASSES);
    }

    public void OnHatsClick() 
	{
        DisplayActions(ACTIONS_HATS);
    }

    /// <summary>
    /// Acts only when the animal already wears an item of the current tab's kind. It adds a global
    /// pan recognizer and disables camera control so the swipe does not move the camera. When the
    /// touch ends, the camera is re-enabled and the recognizer removed.
    /// </summary>
    protected override void OnInputOnFocusedObjectStarted(int pointerIndex)
    {
		if(_currentCategory == ACTIONS_GLASSES || _currentCategory == ACTIONS_HATS)
		{
			var currentWearable = _animal.GetWearable(GetCurrentWearableKind());
			if (currentWearable != null) 
			{
				var panGesture = new TKPanRecognizer(0.5f);
				panGesture.gestureRecognizedEvent += OnAnimalSwipe;
				panGesture.touchEndedEvent += (r) => 
				{
					CameraController.Enable(true);
					TouchKit.removeGlobalGestureRecognizer(r);
				};
				TouchKit.addGlobalGestureRecognizer (panGesture);
				CameraController.Enable(false);
			}
		}
    }

    /// <summary>
    /// Keeps the panel open during a wearable drag, or while the current tab's wearable is worn, so
    /// a drag on it can mean removal instead of dismissal.
    /// </summary>
    protected override bool ShouldDismissOnFocusedObjectDrag()
    {
		if(_isDraggingWearable || 
			_currentCategory == ACTIONS_GLASSES && _animal.GetWearable("Glasses") != null ||
			_currentCategory == ACTIONS_HATS && _animal.GetWearable("Hat") != null
		)
		{
			return false;
		}
		return true;
    }

    protected override bool IsPointerOnFocusedObject(Vector3 location)
    {
		// Only check the upper 65% of the model's bounds to indicate a wearable drag
		if(_list.isDragging)
		{
			if(_currentCategory == ACTIONS_GLASSES || _currentCategory == ACTIONS_HATS)
			{
				var bounds = _animal.GetBounds();
				// Raising min.y by 35% of the height leaves the top 65%. For example, min.y 0 and
				// height 2 give a new min.y of 0.7.
				bounds.min = new Vector3(bounds.min.x, bounds.min.y + bounds.size.y * 0.35f, bounds.min.z);
				var ray = Camera.main.ScreenPointToRay(location);
				return bounds.IntersectRay(ray);
			}
		}	

		// In every other case the hit test is a raycast against the animal's main collider, up to
		// the camera's far clip plane.
		Collider col = _animal.mainCollider;
        Ray ray2 = Camera.main.ScreenPointToRay(location);
        RaycastHit hit;
        return col.Raycast(ray2, out hit, Camera.main.farClipPlane);
    }

	private string GetCurrentWearableKind()
	{
		return _currentCategory == ACTIONS_GLASSES ? Glasses.KIND : Hat.KIND;
	}

    /// <summary>
    /// Once the swipe is recognized, the recognizer is removed and the drag runs as a coroutine on
    /// the UIController instance, not on this panel.
    /// </summary>
    private void OnAnimalSwipe(TKPanRecognizer recognizer)
    {
		TouchKit.removeGlobalGestureRecognizer(recognizer);
		UIController.instance.StartCoroutine(WearableDrag(GetCurrentWearableKind()));
    }

    /// <summary>
    /// While mouse button 0 is held, a pooled bouncing object carries the wearable's model and
    /// follows the pointer at its starting screen depth. On release the wearable is removed, hearts
    /// are refreshed, the object falls freely and is disposed after 2 seconds. The camera, disabled
    /// when the gesture began, is re-enabled here.
    /// </summary>
    private IEnumerator WearableDrag(string kind) 
    {
		_isDraggingWearable = true;
		var go = _animal.GetWearableObject(kind);
		CollisionBouncer bounce = null;
		// bounce is assigned in the pool callback, so the lines below rely on it being set by the
		// time this yield resumes.
		yield return ObjectPool.GetObjectAsync<GameObject>("Prefabs/Objects/BouncingObject", (b) => bounce = b.GetComponent<CollisionBouncer>());
		bounce.rigidbody.isKinematic = true;
		bounce.SetModel(go);
		float depth = Camera.main.WorldToScreenPoint(bounce.transform.position).z;
		while (Input.GetMouseButton(0)) 
		{
			yield return null;
			bounce.MoveToPosition(Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, depth)));
        }
		_animal.RemoveWearable(kind);
		RefreshHearts();
		bounce.OnFreeFall();
		_isDraggingWearable = false;
		CameraController.Enable(true);
		yield return new WaitForSeconds(2);
		bounce.Dispose();
    }

	/// <summary>
	/// On a wearable tab, the dropped list item's tagObject is put on the animal and the drop is
	/// marked DROPPED, and the method returns false. Other tabs return true.
	/// </summary>
	protected override bool OnFrameEnter(DragObject item)
	{
		int c = _currentCategory;
		if(c == ACTIONS_GLASSES || c == ACTIONS_HATS)
		{
			_animal.SetWearable((item as ListItem).tagObject as Wearable);
			item.dropResult = DragObject.DropResult.DROPPED;
			RefreshHearts();
			return false;
		}
		return true;
	}

    public FarmAnimal animal
	{
		get { return _animal; }
	}
}
