using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// A bee of the beehive. While the hive makes honey it flies to the nearest nectar source,
/// gathers for NECTAR_GATHERING_TIME seconds and brings productivity units of nectar home.
/// </summary>
public class Bee : ProducingAnimal
{
	public readonly float NECTAR_GATHERING_TIME = 3f;

	/// <summary>
	/// Seconds of flight per unit of distance.
	/// </summary>
	private const float SECONDS_PER_DISTANCE = 0.5f;

	public int productivity = 1;

	private Coroutine _work;
	private bool _isCarrying;

	private Beehive beehive
	{
		get { return building as Beehive; }
	}

	public float GetMovementSpeed()
	{
		return SECONDS_PER_DISTANCE;
	}

	public bool IsCarrying()
	{
		return _isCarrying;
	}

	public bool IsBusy()
	{
		return _work != null;
	}

	/// <summary>
	/// The nearest source to the hive that still has nectar, or null.
	/// </summary>
	public NectarSource GetNearestNectarSource()
	{
		Vector3 hive = building.transform.position;
		return NectarSource.all
			.Where(s => s.HasNectar())
			.OrderBy(s => Vector3.Distance(hive, s.transform.position))
			.FirstOrDefault();
	}

	/// <summary>
	/// Drops the current flight and any load: the bee starts again from the hive.
	/// </summary>
	public void ResetState()
	{
		if (_work != null)
		{
			StopCoroutine(_work);
			_work = null;
		}
		_isCarrying = false;
		transform.position = building.transform.position;
	}

	/// <summary>
	/// Sends the bee out unless it is already working.
	/// </summary>
	public void StartDoingThings()
	{
		if (_work == null && gameObject.activeInHierarchy)
		{
			_work = StartCoroutine(Work());
		}
	}

	private IEnumerator Work()
	{
		while (beehive.productionController.IsInProduction())
		{
			if (!_isCarrying)
			{
				NectarSource source = GetNearestNectarSource();
				if (source == null)
				{
					break;
				}
				yield return Fly(source.transform.position);
				yield return new WaitForSeconds(NECTAR_GATHERING_TIME);
				if (!source.HasNectar())
				{
					continue;
				}
				source.Take(productivity);
				_isCarrying = true;
			}
			yield return Fly(building.transform.position);
			_isCarrying = false;
			beehive.Collect(productivity);
		}
		_work = null;
	}

	private IEnumerator Fly(Vector3 target)
	{
		Vector3 start = transform.position;
		float duration = Vector3.Distance(start, target) * SECONDS_PER_DISTANCE;
		float time = 0f;
		while (time < duration)
		{
			time += Time.deltaTime;
			transform.position = Vector3.Lerp(start, target, time / duration);
			yield return null;
		}
		transform.position = target;
	}

	/// <summary>
	/// Bees are not fed one by one: the hive's production drives them.
	/// </summary>
	public override void Eat(Food food = null)
	{
	}
}
