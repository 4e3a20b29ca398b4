using UnityEngine;

/// <summary>
/// The dark layer behind dimmed panels. Every panel that asks for it keeps it on, so it goes only
/// when the last of them releases it.
/// </summary>
public class CanvasDim : MonoBehaviour {
	private int _requests;

	public void SetVisible(bool visible) {
		_requests = Mathf.Max(0, _requests + (visible ? 1 : -1));
		gameObject.SetActive(_requests > 0);
		if (_requests > 0) {
			// Right behind the panel shown last.
			transform.SetSiblingIndex(Mathf.Max(0, transform.parent.childCount - 2));
		}
	}
}
