/*
 * Base for map objects that react to backend availability: once unlocked it subscribes to
 * BackendManager's ONLINE and OFFLINE notifications, and it unsubscribes on reset or destroy.
 * Clicks the base class leaves unhandled are blocked with an offline alert while the backend is
 * not ONLINE, unless ignoreBackendState is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public abstract class NetworkComponent : MapObject, BackendObserver {
	public bool ignoreBackendState { get; set; }

	protected override void OnObjectUnlocked(bool duringGameplay) {
		base.OnObjectUnlocked(duringGameplay);

		if (duringGameplay) {
			BackendManager.instance.RegisterCallbacks(this);
		}
	}

	protected override void OnGamePostLoad() {
		base.OnGamePostLoad();

		if (IsUnlocked()) {
			BackendManager.instance.RegisterCallbacks(this);
		}
	}

	protected override void OnResetState() {
		base.OnResetState();

		if (BackendManager.instance) {
			BackendManager.instance.UnregisterCallbacks(this);
		}
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		if (BackendManager.instance) {
			BackendManager.instance.UnregisterCallbacks(this);
		}
	}

	/// <summary>
	/// Returning false lets the click proceed; true consumes it, even when the alert cannot be
	/// shown.
	/// </summary>
	public override bool OnClick(PointerEventData eventData) {
		if (!base.OnClick(eventData)) {
			if (BackendManager.IsBackendAvailable || ignoreBackendState) {
				return false;
			}
			if (Utils.IsDestroyed(UIController.instance)) {
				Debug.LogError ("UIController instance destroyed!");
				return true;
			}
			UIController.instance.ShowOfflineAlert();
		}
		return true;
	}

	public virtual void OnBackendAvailable() {

	}

	public virtual void OnBackendUnreachable() {

	}

	public override bool IsDisposable() {
		return false;
	}
}
