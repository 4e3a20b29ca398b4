using UnityEngine;

/// <summary>
/// Scaffolding shown around a building under construction. Its animator follows the construction
/// progress (float "Progress", 0 to 1) and plays "Finish" when the building is done.
/// </summary>
public class Scaffolding : MonoBehaviour
{
	private const float FINISH_TIME = 1f;

	private Animator _animator;

	/// <summary>
	/// Places the scaffolding around the building.
	/// </summary>
	public void Attach(Building building)
	{
		_animator = GetComponentInChildren<Animator>();
		transform.SetParent(building.transform, false);
		transform.localPosition = Vector3.zero;
		Bounds bounds = building.GetBounds();
		transform.localScale = new Vector3(bounds.size.x, 1f, bounds.size.z);
		OnConstructionProgress(0f);
	}

	public void OnConstructionProgress(float progress)
	{
		if (_animator != null)
		{
			_animator.SetFloat("Progress", progress);
		}
	}

	/// <summary>
	/// Plays the finish animation and goes back to the pool after it.
	/// </summary>
	public void Finish()
	{
		OnConstructionProgress(1f);
		if (_animator != null)
		{
			_animator.SetTrigger("Finish");
		}
		ObjectPool.Dispose(gameObject, FINISH_TIME);
	}
}
