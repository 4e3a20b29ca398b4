using System;
using UnityEngine;

/// <summary>
/// A pet's needs, each from 0 (none left) to 1 (full). Every need falls by DECAY_PER_HOUR for
/// each hour since lastUpdate; Update applies the fall up to now.
/// </summary>
public class AnimalState
{
	public const float DECAY_PER_HOUR = 1f / 24f;

	public float fun = 1f;
	public float health = 1f;
	public float fed = 1f;
	public float energy = 1f;
	public DateTime lastUpdate = Utils.CurrentTime();

	/// <summary>
	/// Lowers every need by the time passed since the last update.
	/// </summary>
	public void Update()
	{
		DateTime now = Utils.CurrentTime();
		float hours = Mathf.Max(0f, (float)(now - lastUpdate).TotalHours);
		float decay = hours * DECAY_PER_HOUR;
		fun = Mathf.Clamp01(fun - decay);
		health = Mathf.Clamp01(health - decay);
		fed = Mathf.Clamp01(fed - decay);
		energy = Mathf.Clamp01(energy - decay);
		lastUpdate = now;
	}

	/// <summary>
	/// The lowest need, its name as used in localization keys ("Fun", "Health", "Fed",
	/// "Energy").
	/// </summary>
	public Pair<string, float> GetLowest()
	{
		Pair<string, float> lowest = new Pair<string, float>("Fed", fed);
		if (health < lowest.value2) lowest = new Pair<string, float>("Health", health);
		if (energy < lowest.value2) lowest = new Pair<string, float>("Energy", energy);
		if (fun < lowest.value2) lowest = new Pair<string, float>("Fun", fun);
		return lowest;
	}
}
