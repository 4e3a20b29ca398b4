/*
 * A clickable object standing for a finished production result. A click collects the assigned
 * recipe's reward at the object's position. On success it raises the collected event and returns
 * the object to the pool; otherwise it shows a storage-full alert. producedStuff must be assigned
 * before any click.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using SmartLocalization;

public class ProductComponent : ClickableComponent {

	Recipe _producedStuff;

	public override bool OnClick( PointerEventData eventData )
	{
		Collect ();
		return true;
	}

	public bool Collect() {
		if (this._producedStuff.reward.Collect(transform.position, true, "pickup"))
		{
			Events.Trigger(GameEvent.Type.PRODUCTION_RESULT_COLLECTED, this._producedStuff);
			// The object is disposed only after the event fires, so handlers still see the recipe
			// while the object is active.
			ObjectPool.Dispose(gameObject);
			return true;
		}
		else {
            UIController.instance.ShowStorageFullAlert(_producedStuff.product);
		}
		return false;
    }

	public Recipe producedStuff {
		set {
			this._producedStuff = value;
		}
	}
}
