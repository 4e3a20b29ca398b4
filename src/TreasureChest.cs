using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A treasure chest waiting on the map near the building that spawned it. A tap opens it: its
/// content, drawn by TreasureChestsManager, flies to the storages and the chest goes away.
/// </summary>
public abstract class TreasureChest : MapObject
{
	private TreasureChestSpawner _spawner;

	/// <summary>
	/// Shows the picture of a chest type on the Image of the target.
	/// </summary>
	public static void SetImage(Type chestType, Transform target)
	{
		UIController.DisplaySprite(chestType, target.GetComponent<Image>());
	}

	public TreasureChestSpawner spawner
	{
		get { return _spawner; }
		set { _spawner = value; }
	}

	public override bool IsMovable()
	{
		return false;
	}

	public override bool OnClick(PointerEventData eventData)
	{
		if (base.OnClick(eventData))
		{
			return true;
		}
		Open();
		return true;
	}

	/// <summary>
	/// Gives the chest's content and removes the chest.
	/// </summary>
	public virtual void Open()
	{
		foreach (ProductCount pc in TreasureChestsManager.DrawContent(GetType()))
		{
			pc.CollectAndAnimate(transform.position);
		}
		SoundManager.instance.Play("claimReward");
		Events.Trigger(GameEvent.Type.TREASURE_CHEST_COLLECTED, this);
		if (_spawner != null)
		{
			_spawner.Remove(this);
		}
		Dispose();
	}
}
