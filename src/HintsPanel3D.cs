using UnityEngine;

/// <summary>
/// Hints panel drawn on the 3D canvas, over the farm.
/// </summary>
public class HintsPanel3D : HintsPanel {
	protected override Canvas GetCanvas() {
		return UIController.canvas3D;
	}
}
