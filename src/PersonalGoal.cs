using System;

/// <summary>
/// A goal of the player's own in a global event; reaching it (PERSONAL_GOAL_REACHED) gives a
/// treasure chest of chestType.
/// </summary>
public class PersonalGoal {
	public Type chestType;
}
