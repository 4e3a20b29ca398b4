using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Defines a product that can be mined
/// </summary>
public interface MineGood
{
	/// <summary>
	/// This contract sets no range on the returned factor.
	/// </summary>
	float GetUniqueFactor();
}
