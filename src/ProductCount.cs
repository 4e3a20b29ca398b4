using System;
using UnityEngine;

/// <summary>
/// An amount of one product: a price to pay, goods to collect or a reward item.
/// </summary>
public class ProductCount : IComparable<ProductCount>
{
	private readonly Type _type;
	private Product _product;
	private readonly int _count;
	private bool _specialAnimation;

	public ProductCount(Type type, int count)
	{
		_type = type;
		_count = count;
	}

	public ProductCount(Product product, int count)
	{
		_product = product;
		_type = product != null ? product.GetType() : null;
		_count = count;
	}

	/// <summary>
	/// An amount of coins.
	/// </summary>
	public static ProductCount Coins(int count)
	{
		return new ProductCount(typeof(Coins), count);
	}

	/// <summary>
	/// An amount of experience.
	/// </summary>
	public static ProductCount Exp(int count)
	{
		return new ProductCount(typeof(Experience), count);
	}

	public Type type
	{
		get { return _type; }
	}

	public int count
	{
		get { return _count; }
	}

	/// <summary>
	/// The product, created from the type on first use (the type needs a parameterless constructor).
	/// </summary>
	public Product product
	{
		get
		{
			if (_product == null && _type != null && !_type.IsAbstract && typeof(Product).IsAssignableFrom(_type))
			{
				_product = (Product)Activator.CreateInstance(_type);
			}
			return _product;
		}
	}

	/// <summary>
	/// True when the collection of this count is shown with the special (chest) animation.
	/// </summary>
	public bool specialAnimation
	{
		get { return _specialAnimation; }
	}

	/// <summary>
	/// Marks the count to be shown with the special animation when collected.
	/// </summary>
	public ProductCount WithSpecialAnimation()
	{
		_specialAnimation = true;
		return this;
	}

	/// <summary>
	/// True when the player has the whole amount.
	/// </summary>
	public bool CanSpend()
	{
		return product.GetStorageCount() >= _count;
	}

	/// <summary>
	/// How many the player lacks to pay the amount, 0 when there are enough.
	/// </summary>
	public int MissingCount()
	{
		return Mathf.Max(0, _count - product.GetStorageCount());
	}

	/// <summary>
	/// "have/need", for example "3/5".
	/// </summary>
	public string FormatCount()
	{
		return product.FormatCount(_count);
	}

	/// <summary>
	/// Takes the amount from the player; false when there is not enough.
	/// </summary>
	public virtual bool Spend()
	{
		return CanSpend() && product.Spend(_count);
	}

	/// <summary>
	/// True when the amount fits into its storage.
	/// </summary>
	public bool CanCollect()
	{
		return product.CanCollect(_count);
	}

	/// <summary>
	/// Gives the amount to the player.
	/// </summary>
	public bool Collect()
	{
		return product.Collect(_count);
	}

	/// <summary>
	/// Gives the amount to the player and shows it flying up from the middle of the screen.
	/// </summary>
	public bool CollectAndAnimate()
	{
		return Animate(new Vector3(Screen.width / 2f, Screen.height / 2f), false);
	}

	/// <summary>
	/// Gives the amount to the player and shows it flying from the world position; groundIt shows
	/// it from the ground under the position.
	/// </summary>
	public bool CollectAndAnimate(Vector3 position, bool groundIt = false)
	{
		if (groundIt)
		{
			position.y = 0f;
		}
		return Animate(position, true);
	}

	private bool Animate(Vector3 position, bool isWorldPosition)
	{
		if (!Collect())
		{
			return false;
		}
		if (UIController.hudItemAnimator != null)
		{
			UIController.hudItemAnimator.AnimateReward(new Reward(this), position, isWorldPosition,
				(pc, screenPosition) => UIController.ShowProductToast(pc.type, pc.count, screenPosition));
		}
		return true;
	}

	/// <summary>
	/// The sum of two counts of the same product.
	/// </summary>
	public static ProductCount operator +(ProductCount a, ProductCount b)
	{
		return new ProductCount(a.product, a._count + b._count);
	}

	/// <summary>
	/// The first count less the second, of the same product.
	/// </summary>
	public static ProductCount operator -(ProductCount a, ProductCount b)
	{
		return new ProductCount(a.product, a._count - b._count);
	}

	/// <summary>
	/// Orders by worth: the product's value in gems times the count, most valuable last.
	/// </summary>
	public int CompareTo(ProductCount other)
	{
		return (product.GetGemsValue() * _count).CompareTo(other.product.GetGemsValue() * other._count);
	}

	public override string ToString()
	{
		return string.Format("{0} x{1}", _type != null ? _type.Name : "null", _count);
	}
}
