using UnityEngine;

/**
 * A special type of Fence that is used for AreaForSale objects
 */
public class AreaForSaleFence : FenceDecoration {

	// Used to count number of AreaForSale objects overlapping this fence
	// If this fence doesn't overlap any area, then it gets destroyed
	[SerializeField]
	private int _counter;

	/**
	 * Called when AreaForSale overlaps this fence
	 */
	public void Increment() {
		_counter++;
	}

	/**
	 * Called when AreaForSale's overlap with this fence is gone
	 */
	public void Decrement() {
		_counter--;
		// Disposed when the last area goes. The count is not kept in the saved state, so it is
		// rebuilt from areas on every load.
		if (_counter == 0) {
			Dispose();
		}
	}

	public override bool IsMovable() {
		return false;
	}

	public override void Dispose() {
		_counter = 0;
		base.Dispose();
	}

	protected override bool OverwriteSectors(Object obj) {
		// Fences always claim their sector, even over other objects.
		return true;
	}

	protected override bool MatchesType(Object other) {
		return other is AreaForSaleFence;
	}

	public override void WriteState(ES2Writer writer) {
		// no state
	}

	public override void ReadState(StateReader reader) {
		// no state
	}
}
