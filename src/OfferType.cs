/// <summary>
/// Offer kinds whose trailing comments give their underlying integer values.
/// </summary>
public enum OfferType
{
    GemsPack, // 0
    ToolsPack, // 1
    CoinsPack, // 2
    CardsPack, // 3
    FishingPack, // 4
    ChristmasPack // 5
}
