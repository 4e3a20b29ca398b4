/*
 * Defines the string ids of in-app purchase packs, a default price for each, and the helpers that
 * read meaning back out of an id. promoPrices maps each cross-promo pack to the pack one step
 * cheaper, for example pack_lvl1_low (2.99) to gems_pack_1 (1.99) and pack_lvl5_high (79.99) to
 * pack_lvl5_low (59.99). The helpers classify an id by substring rather than by lookup in these
 * tables.
 */
using System.Collections.Generic;

public static class IAPDefinitions {
	/// <summary>
	/// IAPDiscount.GetTitle removes this many trailing characters from a promo item's id to reach
	/// its base localization key.
	/// </summary>
	public const string promo = "_promo";

	// PERMANENT
	public const string iapGemsPack1 = "gems_pack_1";
	/// <summary>
	/// GetGemsPack rebuilds these ids from a number, and IsGemsPack matches their shared
	/// "gems_pack_" text, so changing this pattern breaks both.
	/// </summary>
	public const string iapGemsPack2 = "gems_pack_2";
	public const string iapGemsPack3 = "gems_pack_3";
	public const string iapGemsPack4 = "gems_pack_4";
	public const string iapGemsPack5 = "gems_pack_5";
	public const string iapGemsPack6 = "gems_pack_6";

	// TEMPORARY
	public const string iapWelcomePack = "welcome_pack";
	public const string iapCoinsPack = "coins_pack";
	public const string iapCardsPack = "cards_pack";

	public const string iapFishingPack = "fishing_pack";
	public const string iapThanksPack = "thanks_pack";
	public const string iapChristmasPack = "christmas_pack";

	// CROSS PROMO
	public const string iapPackLvl1Low = "pack_lvl1_low";
	/// <summary>
	/// Each level has a low and a high pack, and in defaultPrices the high one always costs more
	/// than the low one.
	/// </summary>
	public const string iapPackLvl1High = "pack_lvl1_high";
	public const string iapPackLvl2Low = "pack_lvl2_low";
	public const string iapPackLvl2High = "pack_lvl2_high";
	public const string iapPackLvl3Low = "pack_lvl3_low";
	public const string iapPackLvl3High = "pack_lvl3_high";
	public const string iapPackLvl4Low = "pack_lvl4_low";
	public const string iapPackLvl4High = "pack_lvl4_high";
	public const string iapPackLvl5Low = "pack_lvl5_low";
	public const string iapPackLvl5High = "pack_lvl5_high";

	// List of pre-determined price tiers.
	public static Dictionary<string, float> defaultPrices = new Dictionary<string, float>() {
		{ iapGemsPack1, 1.99f }, 
		{ iapGemsPack2, 4.99f }, 
		{ iapGemsPack3, 9.99f }, 
		{ iapGemsPack4, 19.99f },
		{ iapGemsPack5, 49.99f },
		{ iapGemsPack6, 99.99f },
		{ iapWelcomePack, 2.99f },
		{ iapCoinsPack, 4.99f },
		{ iapCardsPack, 7.99f },
		{ iapFishingPack, 7.99f },
		{ iapThanksPack, 4.99f },
		{ iapChristmasPack, 4.99f },
		{ iapPackLvl1Low, 2.99f },
		{ iapPackLvl1High, 4.99f },
		{ iapPackLvl2Low, 6.99f },
		{ iapPackLvl2High, 9.99f },
		{ iapPackLvl3Low, 14.99f },
		{ iapPackLvl3High, 19.99f },
		{ iapPackLvl4Low, 29.99f },
		{ iapPackLvl4High, 39.99f },
		{ iapPackLvl5Low, 59.99f },
		{ iapPackLvl5High, 79.99f }
	};

	// Pick which pack we show in cross promo depending on player's level.
	public static Dictionary<string, string> promoPrices = new Dictionary<string, string> {
		{ iapPackLvl1Low, iapGemsPack1 }, 
		{ iapPackLvl1High, iapPackLvl1Low }, 
		{ iapPackLvl2Low, iapPackLvl1High }, 
		{ iapPackLvl2High, iapPackLvl2Low }, 
		{ iapPackLvl3Low, iapPackLvl2High }, 
		{ iapPackLvl3High, iapPackLvl3Low }, 
		{ iapPackLvl4Low, iapPackLvl3High }, 
		{ iapPackLvl4High, iapPackLvl4Low }, 
		{ iapPackLvl5Low, iapPackLvl4High }, 
		{ iapPackLvl5High, iapPackLvl5Low }
	};

	/// <summary>
	/// Lists five of the temporary packs; thanks_pack is not among them.
	/// </summary>
	public static readonly string[] oldSpecialPacks = {
		iapWelcomePack,
		iapCoinsPack,
		iapCardsPack,
		iapFishingPack,
		iapChristmasPack
	};

	// ID
	public static string GetGemsPack(int number) {
		// No range check: 3 gives "gems_pack_3", but 7 gives an id that has no entry in
		// defaultPrices.
		return string.Format("gems_pack_{0}", number);
	}

	/// <summary>
	/// Whether the given id is a gems pack
	/// </summary>
	public static bool IsGemsPack(string id) {
		// Contains rather than an exact match, so "gems_pack_2_promo" also counts as a gems pack;
		// an id that Utils.IsEmpty rejects returns false before Contains runs.
		return !Utils.IsEmpty(id) && id.Contains("gems_pack_");
	}

	/// <summary>
	/// Useful for analytics
	/// </summary>
	/// <returns><c>true</c>, if not a gems pack, <c>false</c> otherwise.</returns>
	/// <param name="id">Iap id.</param>
	public static bool IsSpecialPack(string id) {
		// Any id that fails IsGemsPack, including one that Utils.IsEmpty rejects, counts as
		// special.
		return !IsGemsPack(id);
	}

	/// <summary>
	/// Returns type based on id. Useful for analytics.
	/// </summary>
	public static OfferType GetOfferType(string id) {
		// The first match wins, and anything unmatched falls through to GemsPack, so
		// "welcome_pack", "thanks_pack" and every pack_lvl id report GemsPack; unlike IsGemsPack
		// there is no empty check, so id must be non-null.
		if(id.Contains("tools_pack")) {
			return OfferType.ToolsPack;
		} else if(id.Contains("coins_pack")) {
			return OfferType.CoinsPack;
		} else if(id.Contains("cards_pack")) {
			return OfferType.CardsPack;
		} else if(id.Contains("fishing_pack")) {
			return OfferType.FishingPack;
		} else if(id.Contains("christmas")) {
			return OfferType.ChristmasPack;
		} else {
			return OfferType.GemsPack;
		}
	}
}
