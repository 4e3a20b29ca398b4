/*
 * Collectibles come in three qualities, resolved by testing whether the instance is a
 * CollectibleCommon, CollectibleRare or CollectibleUnique. The quality selects the unlock target,
 * love points and label from game parameters. Collecting adds copies to Storage up to the target
 * and updates per-type metadata. The first copy marks the type as waiting for reveal. Reaching the
 * target swaps that mark for waiting for collect and fires the unlock event. Nested comparers sort
 * collectibles by quality or by runtime type name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using SmartLocalization;
using UnityEngine;

public abstract class CollectibleProduct : Product, CollectibleItem
{
    public enum COLLECTIBLE_TYPE
    {
        CARD_COMMON,
        CARD_RARE,
        CARD_UNIQUE
    }

    /// <summary>
    /// Typed comparer base, so the sorters can be passed wherever an IComparer of a
    /// CollectibleProduct subtype is expected.
    /// </summary>
    public abstract class CollectibleProductComparer<T> : IComparer<T> where T : CollectibleProduct
    {
        public abstract int Compare(T x, T y);
    }

    /// <summary>
    /// Sorts by enum order, so common sorts before rare, and rare before unique.
    /// </summary>
    public class TypeComparer<T> : CollectibleProductComparer<T> where T : CollectibleProduct
    {
        public override int Compare(T x, T y)
        {
            var xType = (int) x.GetCollectibleType();
            var yType = (int) y.GetCollectibleType();
            return xType.CompareTo(yType);
        }
    }

    /// <summary>
    /// The generic parameter is only named BuildingCollectible; the comparer orders any collectible
    /// by its runtime class name.
    /// </summary>
    public class BuildingCollectibleComparer<BuildingCollectible> : CollectibleProductComparer<BuildingCollectible> where BuildingCollectible : CollectibleProduct
    {
        public override int Compare(BuildingCollectible x, BuildingCollectible y)
        {
            return x.GetType().Name.CompareTo (y.GetType().Name);
        }
    }

    public abstract string GetRoleDescription();


    /// <summary>
    /// Each quality reads its own target parameter; the order of the checks only matters for a
    /// class that is more than one quality.
    /// </summary>
    public virtual int GetTarget() {
		if (this is CollectibleCommon)
		{
            return Params.GetGeneralGameParam<int>("COLLECTIBLES_COMMON_TARGET");
        }
        else if (this is CollectibleRare)
        {
            return Params.GetGeneralGameParam<int>("COLLECTIBLES_RARE_TARGET");
        }
        else if (this is CollectibleUnique)
        {
            return Params.GetGeneralGameParam<int>("COLLECTIBLES_UNIQUE_TARGET");
        }
        // An unrecognised quality gives a target of 0, so IsUnlocked is true with zero copies and
        // CanCollect is false for any positive amount.
        Debug.LogWarning("Collectible item 'get target' unrecognised item quality");
        return 0;
	}

	public COLLECTIBLE_TYPE GetCollectibleType() {
        if (this is CollectibleCommon) {
            return CollectibleProduct.COLLECTIBLE_TYPE.CARD_COMMON;
        }
        else if (this is CollectibleRare) {
            return CollectibleProduct.COLLECTIBLE_TYPE.CARD_RARE;
        }
        else if (this is CollectibleUnique) {
            return CollectibleProduct.COLLECTIBLE_TYPE.CARD_UNIQUE;
        }
        Debug.LogWarning("Collectible item 'get collectible type' unrecognised item quality");
        // The fallback for an unrecognised quality is common, matching the label that
        // GetCollectibleTypeName gives by default.
        return CollectibleProduct.COLLECTIBLE_TYPE.CARD_COMMON;
    }

    public string GetCollectibleTypeName()
    {
        // Anything that is neither rare nor unique is labelled common, so this method logs no
        // warning for an unknown quality.
        if (this is CollectibleRare)
        {
            return "UI.Rare".Localize();
        }
        else if (this is CollectibleUnique)
        {
            return "UI.Unique".Localize();
        }
        return "UI.Common".Localize();
    }

    /// <summary>
    /// Love points per quality; an unrecognised quality is worth 0.
    /// </summary>
    public override float GetPoints() {
        if (this is CollectibleCommon) {
            return Params.GetGeneralGameParam<float>("GADGET_COMMON_LOVE");
        }
        else if (this is CollectibleRare) {
            return Params.GetGeneralGameParam<float>("GADGET_RARE_LOVE");
        }
        else if (this is CollectibleUnique) {
            return Params.GetGeneralGameParam<float>("GADGET_UNIQUE_LOVE");
        }
        return 0.0f;
    }

	/// <summary>
	/// Collect is refused, with a warning, whenever it would push the count past the target.
	/// </summary>
	public override bool Collect(int amount) {
		if (this.CanCollect(amount))
		{
            var collectedBefore = Storage.GetCount(this.GetType());
            Storage.Add(this.GetType (), amount);
            // True only when this call brings the total to exactly one, that is, the first copy
            // ever; for example, 0 before plus 1 collected.
            if (collectedBefore + amount == 1)
            {
                Storage.collectibles.AddMetadata(this.GetType(), Storage.Metadata.WAITING_FOR_REVEAL);
            }
            // With a target of 1, the first copy both adds and immediately removes the reveal
            // mark, leaving only waiting for collect.
            if (IsUnlocked())
            {
                Storage.collectibles.RemoveMetadata(this.GetType(), Storage.Metadata.WAITING_FOR_REVEAL);
                Storage.collectibles.AddMetadata(this.GetType(), Storage.Metadata.WAITING_FOR_COLLECT);
                Events.Trigger(GameEvent.Type.COLLECTIBLE_ITEM_UNLOCKED, this);
            }
            UIController.instance.ShowPanel<BonusItemPanel> (Prefabs.UI_BONUS_ITEM_PANEL, this);
            return true;
        }
        else
        {
            Debug.LogWarning("It shouldn't be possible for item: "+ this.GetName ());
            return false;
        }
    }

	/// <summary>
	/// Example: target 5 with 4 stored allows amount 1 (5 ≤ 5) but refuses amount 2 (6 &gt; 5).
	/// </summary>
	public override bool CanCollect (int amount)
	{
        return this.GetStorageCount () + amount <= this.GetTarget ();
    }

	public bool IsWaitingForReveal()
	{
		return Storage.collectibles.GetMetadataCount(this.GetType(), Storage.Metadata.WAITING_FOR_REVEAL) > 0;
	}

	public bool IsWaitingForAction()
	{
		// Casts the type's combined metadata to an int, so any nonzero metadata value counts as
		// pending.
		return (int) Storage.collectibles.GetMetadata (this.GetType()) > 0;
	}

	public virtual bool IsRevealed() {
		return this.GetStorageCount () > 0;
	}

	public override bool IsUnlocked() {
		return this.GetStorageCount () >= this.GetTarget ();
	}

	public int GetLeftToUnlock() {
		// Example: target 5 with 3 stored leaves 2.
		return this.GetTarget () - this.GetStorageCount ();
	}

	public override int GetMinLevel() {
		return 0;
	}

	public override string GetName() {
		return ("CollectibleProduct." + this.GetType ().ToString ()).Localize ();
	}

	public override Transform GetAnimationTarget() {
		return null;
	}

	/// <summary>
	/// SantaBeard describes itself by its own name. Any other collectible is described by the first
	/// entry of COLLECTIBLES_CATEGORIES that its type derives from, so the order of that list
	/// decides between overlapping categories.
	/// </summary>
	public static string GetTypeCategoryDescription( CollectibleProduct cp )
	{
        if (cp is SantaBeard)
        {
            return cp.GetName();
        }

		foreach (Type t in CollectiblesStorage.COLLECTIBLES_CATEGORIES) {
			if (t.IsAssignableFrom (cp.GetType ())) {
                return Utils.GetLocalized("Product." + t.Name);
			}
		}

		// A collectible that matches no category gets null, which callers must handle.
		return null;
	}
}
