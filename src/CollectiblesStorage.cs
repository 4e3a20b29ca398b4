using System;
using System.Linq;

/// <summary>
/// The collectibles' categories (the tabs of the collectibles view, in order) and counts over the
/// collectibles storage.
/// </summary>
public static class CollectiblesStorage
{
	public static readonly Type[] COLLECTIBLES_CATEGORIES = {
		typeof(BuildingCollectible),
		typeof(Glasses),
		typeof(Hat),
		typeof(Toy)
	};

	/// <summary>
	/// How many collectibles of the category wait for the player (to be revealed or collected).
	/// </summary>
	public static int GetCollectiblesWaitingForAction(Type category)
	{
		return Product.GetProductsOfType(category)
			.Count(t => (int)Storage.collectibles.GetMetadata(t) > 0);
	}
}
