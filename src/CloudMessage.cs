/*
 * A world-space bubble taken from the object pool, shown above a map object with an icon and a
 * click callback. Create fetches it asynchronously, optionally filtering pooled objects with the
 * verifier, then activates it and passes the component to the caller. Show then parents it to the
 * map object and sets the icon. Every frame it turns toward the camera cached in Awake. A click
 * may dismiss it, and Dispose clears the callback and returns the object to the pool.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/**
 * Message to user with icon
 */
public class CloudMessage : ClickableComponent {
    
	private System.Action _clickCallback;
    protected Image _bubleRenderer;
    private Image _iconRenderer;
    private Shadow _iconShadow;
	private HoveringObject _hover;
	private bool _dismissOnClick;
	private ButtonTransitionAnimator _transitionAnimator;
    private Camera _camera;

    public static void Create(System.Action<CloudMessage> callback, System.Predicate<GameObject> verifier = null) {
		ObjectPool.GetObjectAsync<GameObject>(Prefabs.UI_CLOUD_MESSAGE,
			obj => {
				obj.SetActive(true);
				callback(obj.GetComponent<CloudMessage>());
			},
			o => verifier == null || verifier(o));
	}

    protected override void Awake() {
        base.Awake();
        _bubleRenderer = GetComponentInChildren<Image>();
        _iconRenderer = transform.Find("Cloud/MessageIcon").GetComponent<Image>();
		_hover = GetComponent<HoveringObject>();
		_transitionAnimator = GetComponent<ButtonTransitionAnimator>();
		// The canvas uses the 3D UI camera so pointer events on the bubble are resolved against
		// it.
		GetComponent<Canvas>().worldCamera = UIController.canvas3D.worldCamera;
        _iconShadow = _iconRenderer.GetComponent<UnityEngine.UI.Shadow>();
        _camera = Camera.main;
    }
    
	public void Show(MapObject mo, Sprite icon, System.Action clickCallback) {
		transform.SetParent(mo.transform, false);
		Bounds bounds = mo.GetBounds();
		// The bubble sits at the map object's bounds height in its local space.
		transform.localPosition = new Vector3(0, bounds.size.y, 0);
		_hover.SetPosition(bounds.size.y);
		_clickCallback = clickCallback;
		this.icon = icon;
		iconColor = Color.white;
        _iconShadow.enabled = true;
	}

	public void SetPulseEnabled(bool enabled) {
		_transitionAnimator.SetPulseEnabled(enabled);
	}

	public override bool OnClick(PointerEventData eventData) {
		// With dismissOnClick set, Dismiss runs the callback and nulls it, so the check below
		// skips it and the callback fires once; otherwise the callback runs and the bubble stays.
		if (_dismissOnClick) {
			Dismiss();
		}
		if (_clickCallback != null) {
			_clickCallback();
		}
		return true;
	}

	/**
	 * Dismisses this Cloud
	 */
	public void Dismiss() {
        // Called directly, Dismiss fires the callback only when dismissOnClick is true.
        if (_clickCallback != null && dismissOnClick) {
            _clickCallback();
            _clickCallback = null;
        }
		Dispose();
	}

	/**
	 * Destroys and releases all resources
	 */
	public void Dispose() {
		_clickCallback = null;
		ObjectPool.Dispose(gameObject, 0);
	}

	public virtual void Update() {
		transform.LookAt(_camera.transform);
	}

	/// <summary>
	/// Write-only setters forward straight to the icon Image and its Shadow.
	/// </summary>
	public Sprite icon {
		set {
			_iconRenderer.sprite = value;
		}
    }

    public Color iconColor {
		set {
			_iconRenderer.color = value;
		}
	}

    public bool iconShadow {
		set {
			_iconShadow.enabled = value;
		}
	}

	public bool dismissOnClick {
		get {
			return _dismissOnClick;
		}
		set {
			_dismissOnClick = value;
		}
	}
}
