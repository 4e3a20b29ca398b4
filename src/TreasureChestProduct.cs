/*
 * Lets packs and offers sell or give treasure chests as ordinary products. Collecting asks the
 * home to spawn one chest per unit and raises TREASURE_CHEST_RECEIVED. The product has no storage
 * count, minimum level or experience. Its gem value is the chest type's gem price from
 * TreasureChestsManager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A treasure chest sold or given as a product (packs, offers). Collecting it puts that many
/// chests of its type beside the home.
/// </summary>
public class TreasureChestProduct : Product
{
	private Type _chestType;

	public TreasureChestProduct()
	{
	}

	public TreasureChestProduct(Type chestType)
	{
		_chestType = chestType;
	}

	public static TreasureChestProduct FromChestType(Type chestType)
	{
		return new TreasureChestProduct(chestType);
	}

	public Type GetChestType()
	{
		return _chestType;
	}

	public override Transform GetAnimationTarget()
	{
		return null;
	}

	public override bool Collect(int amount)
	{
		// An amount of zero or less spawns no chest, but the event below is still raised.
		for (int i = 0; i < amount; i++)
		{
			GameController.home.SpawnTreasureChest(_chestType);
		}
		Events.Trigger(GameEvent.Type.TREASURE_CHEST_RECEIVED, this);
		return true;
	}

	public override bool CanCollect(int amount)
	{
		return true;
	}

	public override int GetStorageCount()
	{
		return 0;
	}

	public override int GetMinLevel()
	{
		return 0;
	}

	public override int GetExpPoints()
	{
		return 0;
	}

	public override float GetGemsValue()
	{
		// A chest type without a price key, such as ChristmasGiftBox, is worth 0 gems here.
		return TreasureChestsManager.GetTreasureChestPrice(_chestType).count;
	}

	public override string GetName()
	{
		return Utils.GetTypeName(_chestType);
	}

	public override string GetDescription()
	{
		return Utils.GetLocalized(_chestType.Name + ".Description");
	}

	public override void DisplaySprite(Image image)
	{
		UIController.DisplaySprite(_chestType, image);
	}

	public override bool Equals(object obj)
	{
		TreasureChestProduct other = obj as TreasureChestProduct;
		// Equality depends only on the chest type, so two products of the same type compare equal.
		return other != null && other._chestType == _chestType;
	}

	public override int GetHashCode()
	{
		return base.GetHashCode() ^ (_chestType == null ? 0 : _chestType.GetHashCode());
	}
}
