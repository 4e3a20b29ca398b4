using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// A way of starting the farm without a saved state (the intro, the demo): its farm comes from an
/// extra scene (GetSceneNumber) loaded on top of the game scene, then PostInitializeGameMode
/// prepares it. The mode takes the place of the state load in the start-up phases.
/// </summary>
public abstract class AdditionalGameMode : LazyMonoBehaviour
{
	/// <summary>
	/// The build index of the scene with the mode's farm.
	/// </summary>
	public abstract int GetSceneNumber();

	/// <summary>
	/// Prepares the farm once its scene is loaded.
	/// </summary>
	protected abstract IEnumerator PostInitializeGameMode();

	protected override int GetInitStepsCount()
	{
		return 2;
	}

	protected override IEnumerator Initialize()
	{
		yield return SceneManager.LoadSceneAsync(GetSceneNumber(), LoadSceneMode.Additive);
		yield return GetYield();
		yield return PostInitializeGameMode();
		yield return GetYield();
	}
}
