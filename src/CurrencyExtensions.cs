public static class CurrencyExtensions {
	/// <summary>
	/// Convert product type to a sprite filename.
	/// </summary>
	public static string ToSpritePath(this Currency me) {
		switch(me) {
			case Currency.Coins:	return "sprites/products/coins";
			case Currency.Gems:		return "sprites/products/gems";
			case Currency.Clovers:	return "sprites/products/clovers";
		}

		// Unknown currencies return this text instead of a path.
		return "Undefined Currency";
	}
}
