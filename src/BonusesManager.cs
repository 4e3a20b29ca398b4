using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The bonuses given by sources (building types): they are added per source and summed per
/// bonus type for a target.
/// </summary>
public class BonusesManager
{
	private readonly List<KeyValuePair<Type, Bonus>> _bonuses = new List<KeyValuePair<Type, Bonus>>();

	/// <summary>
	/// Adds a bonus that the source gives.
	/// </summary>
	public void Add(Type source, Bonus bonus)
	{
		_bonuses.Add(new KeyValuePair<Type, Bonus>(source, bonus));
	}

	public void RemoveAll()
	{
		_bonuses.Clear();
	}

	/// <summary>
	/// The sum of the bonuses of type T that sources of the given type (or its subtypes) give for
	/// the target.
	/// </summary>
	public float GetBonusTypeCount<T>(Type source, object target)
	{
		return _bonuses
			.Where(b => source.IsAssignableFrom(b.Key) && b.Value.bonusType == typeof(T) && b.Value.AppliesTo(target))
			.Sum(b => b.Value.GetValue(target));
	}
}
