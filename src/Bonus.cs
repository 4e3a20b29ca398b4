using System;

/// <summary>
/// An extra a building gives while it has a level: bonusType names what grows (for example
/// Experience, or Time for shorter production) and value how much. AppliesTo decides which
/// targets (recipes...) the bonus is for.
/// </summary>
public abstract class Bonus
{
	private readonly Type _bonusType;
	private readonly float _value;

	protected Bonus(Type bonusType, float value)
	{
		_bonusType = bonusType;
		_value = value;
	}

	public Type bonusType
	{
		get { return _bonusType; }
	}

	public float value
	{
		get { return _value; }
	}

	/// <summary>
	/// Whether the bonus counts for the target.
	/// </summary>
	public virtual bool AppliesTo(object target)
	{
		return true;
	}

	/// <summary>
	/// What the bonus adds for the target.
	/// </summary>
	public virtual float GetValue(object target)
	{
		return _value;
	}
}
