using System;
using UnityEngine;

/// <summary>
/// A shorter production time: value is the share of the recipe's time saved, so 0.2 takes 12
/// seconds off a 60 second recipe. The count is in seconds (bonus type Time).
/// </summary>
public class RecipeTimeBonus : Bonus
{
	private readonly Type _source;

	public RecipeTimeBonus(float value, Type source) : base(typeof(Time), value)
	{
		_source = source;
	}

	/// <summary>
	/// The building type that gives the bonus.
	/// </summary>
	public Type source
	{
		get { return _source; }
	}

	public override bool AppliesTo(object target)
	{
		return target is Recipe;
	}

	public override float GetValue(object target)
	{
		return ((Recipe)target).productionTime * value;
	}
}
