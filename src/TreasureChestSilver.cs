/// <summary>
/// A treasure chest; its content is listed in TreasureChestsManager.
/// </summary>
public class TreasureChestSilver : TreasureChest
{
}
