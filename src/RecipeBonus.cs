using System;
using System.Linq;

/// <summary>
/// A bonus on recipes: value is a share of the recipe's reward of bonusType, so 0.1 with
/// Experience gives 10% more experience for each product made.
/// </summary>
public class RecipeBonus : Bonus
{
	public RecipeBonus(Type bonusType, float value) : base(bonusType, value)
	{
	}

	public override bool AppliesTo(object target)
	{
		return target is Recipe;
	}

	public override float GetValue(object target)
	{
		Recipe recipe = (Recipe)target;
		int count = recipe.reward.items.Where(pc => bonusType.IsAssignableFrom(pc.type)).Sum(pc => pc.count);
		return count * value;
	}
}
