using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// What the player gets for something: a list of product counts, collected together.
/// </summary>
public class Reward
{
	private readonly List<ProductCount> _items;
	private bool _active = true;

	public Reward()
	{
		_items = new List<ProductCount>();
	}

	public Reward(IEnumerable<ProductCount> items)
	{
		_items = new List<ProductCount>(items);
	}

	public Reward(params ProductCount[] items)
	{
		_items = new List<ProductCount>(items);
	}

	/// <summary>
	/// A reward of the given experience.
	/// </summary>
	public static Reward Experience(int amount)
	{
		return new Reward().SetExperience(amount);
	}

	public List<ProductCount> items
	{
		get { return _items; }
	}

	/// <summary>
	/// An inactive reward cannot be collected.
	/// </summary>
	public Reward SetActive(bool active)
	{
		_active = active;
		return this;
	}

	public Reward SetCoins(int amount)
	{
		return Set(typeof(Coins), amount);
	}

	public Reward SetGems(int amount)
	{
		return Set(typeof(Gems), amount);
	}

	public Reward SetExperience(int amount)
	{
		return Set(typeof(global::Experience), amount);
	}

	private Reward Set(System.Type type, int amount)
	{
		_items.RemoveAll(pc => pc.type == type);
		_items.Add(new ProductCount(type, amount));
		return this;
	}

	/// <summary>
	/// Adds an item to the reward.
	/// </summary>
	public void Add(ProductCount item)
	{
		_items.Add(item);
	}

	/// <summary>
	/// Adds the amount to the item of the same product, or adds the item.
	/// </summary>
	public void Increment(ProductCount item)
	{
		int index = _items.FindIndex(pc => pc.type == item.type);
		if (index < 0)
		{
			_items.Add(item);
		}
		else
		{
			_items[index] = new ProductCount(_items[index].product, _items[index].count + item.count);
		}
	}

	/// <summary>
	/// The amount of products of type T in the reward.
	/// </summary>
	public int Count<T>()
	{
		return _items.Where(pc => typeof(T).IsAssignableFrom(pc.type)).Sum(pc => pc.count);
	}

	/// <summary>
	/// True when every item fits into its storage.
	/// </summary>
	public bool CanCollect()
	{
		return _active && _items.All(pc => pc.CanCollect());
	}

	/// <summary>
	/// Gives every item to the player; false (and nothing given) when something does not fit.
	/// </summary>
	public bool Collect()
	{
		if (!CanCollect())
		{
			return false;
		}
		_items.ForEach(pc => pc.Collect());
		return true;
	}

	/// <summary>
	/// Collects the reward and shows its items flying from the position, playing the sound.
	/// </summary>
	public bool Collect(Vector3 position, bool isWorldPosition, string sound)
	{
		if (!Collect())
		{
			return false;
		}
		if (sound != null && SoundManager.instance != null)
		{
			SoundManager.instance.Play(sound);
		}
		if (UIController.hudItemAnimator != null)
		{
			UIController.hudItemAnimator.AnimateReward(this, position, isWorldPosition,
				(pc, screenPosition) => UIController.ShowProductToast(pc.type, pc.count, screenPosition));
		}
		return true;
	}
}
