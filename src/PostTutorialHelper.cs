using UnityEngine;

/// <summary>
/// Helps the player after the tutorial: once the intro has finished, the HUD's welcome hints are
/// turned off when the farm reaches level 1.
/// </summary>
public class PostTutorialHelper : MonoBehaviour
{
	void OnEnable()
	{
		Events.Register(OnFarmLevel, GameEvent.Type.FARM_LEVEL);
	}

	void OnDisable()
	{
		Events.Unregister(OnFarmLevel, GameEvent.Type.FARM_LEVEL);
	}

	private void OnFarmLevel(GameEvent ev)
	{
		if (GameController.farmLevel >= 1)
		{
			UIController.hud.SetWelcomeUIEnabled(false);
			Events.Unregister(OnFarmLevel, GameEvent.Type.FARM_LEVEL);
		}
	}
}
