/*
 * Adds wild-animal behaviour on top of Animal. After game load it may loop a random extra
 * animation, and it can carry a pooled treasure. A click starts it moving with a sound. Disabling
 * it reports to WildLifeController and returns the treasure to the pool.
 */
using System;
using UnityEngine;

public class WildAnimal : Animal
{
	protected WildAnimalTreasure _bonusItem;

	#region Life cycle

	protected override void OnGamePostLoad()
	{
		base.OnGamePostLoad();
		// Simple logic to decide if animator have additional behaviours that should be randomly played
		if(isAnimatorEnabled && _animator.layerCount>2)
			InvokeRepeating("AnimateAdditionalBehaviour",5,5);
	}

	public void AttachTreasure(Reward reward)
	{
		// The prefab must contain this child path, because Find returns null otherwise and the
		// callback then fails when parenting.
		Transform bonusItemParent = transform.Find("BirdWrapper/ItemSpawnPoint");
		ObjectPool.GetObjectAsync(Prefabs.OBJECT_WILD_ANIMAL_TREASURE,
			(GameObject obj)=>
			{
				var treasure = obj.GetComponent<WildAnimalTreasure>();
				treasure.SetReward(reward);
				obj.transform.SetParent(bonusItemParent.transform, false);
				obj.GetComponent<Rigidbody>().MovePosition(bonusItemParent.position);
				// Set only once the pooled object arrives, so bonusItem is null until then.
				_bonusItem = treasure;
			});
	}

	void AnimateAdditionalBehaviour()
	{
		if (isAnimatorEnabled)
		{
			// The int overload excludes the upper bound, so this picks 0 or 1.
			int idleNumber = UnityEngine.Random.Range(0, 2);
			_animator.SetInteger("AdditionalAnimationNumber",idleNumber);
			// Set back to -1 one second later, well before the next 5-second repeat.
			Invoke("ResetAdditionalAnimationNumber",1f);
		}
	}

	void ResetAdditionalAnimationNumber()
	{
		if (isAnimatorEnabled)
			_animator.SetInteger("AdditionalAnimationNumber",-1);
	}

	#endregion

	#region On Interactions

	public override bool OnClick(UnityEngine.EventSystems.PointerEventData eventData)
	{
		if (!movement.isMoving)
		{
			movement.StartMoving(0f);
			SpeakSound();
			return true;
		}
		return false;
	}

	#endregion

	#region Sound

	protected override Pair<float,float> GetSoundInterval()
	{
		return new Pair<float, float>(10, 5);
	}

	#endregion

	#region Helpers
	protected virtual void OnDisable()
	{
		WildLifeController.instance.OnDestroyAnimal(this);
		if (_bonusItem != null)
		{
			ObjectPool.Dispose(_bonusItem.gameObject, 0f);
			// Cleared so a later disable does not dispose the same pooled object again.
			_bonusItem = null;
		}
	}

	#endregion

	protected override bool ShouldPlayClickSound()
	{
		return false;
	}

	public WildAnimalTreasure bonusItem { get { return _bonusItem; } }
}
