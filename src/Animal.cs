using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Base for every animal on the map, farm or wild: it walks with an AnimalMovement and now and
/// then plays its own voice, at the interval GetSoundInterval gives.
/// </summary>
public abstract class Animal : MapObject
{
	private AnimalMovement _movement;

	protected override void Awake()
	{
		_movement = Utils.GetOrAddComponent<AnimalMovement>(gameObject);
		base.Awake();
	}

	protected override void OnGamePostLoad()
	{
		base.OnGamePostLoad();
		ScheduleSound();
	}

	/// <summary>
	/// Pause between two voices: value1 is the shortest pause in seconds and value2 the random
	/// part added to it.
	/// </summary>
	protected virtual Pair<float, float> GetSoundInterval()
	{
		return new Pair<float, float>(30, 30);
	}

	private void ScheduleSound()
	{
		Pair<float, float> interval = GetSoundInterval();
		InvokeScaled(OnSoundTime, interval.value1 + UnityEngine.Random.Range(0f, interval.value2));
	}

	private void OnSoundTime()
	{
		if (gameObject.activeInHierarchy)
		{
			SpeakSound();
		}
		ScheduleSound();
	}

	/// <summary>
	/// Plays the animal's voice ("&lt;type&gt;Speak", e.g. "cowSpeak") at its position, when the
	/// sound table has one.
	/// </summary>
	protected void SpeakSound()
	{
		string key = Utils.FirstCharToLower(GetType().Name) + "Speak";
		if (SoundManager.instance.ContainsKey(key))
		{
			SoundManager.instance.Play(key, gameObject);
		}
	}

	/// <summary>
	/// Whether a tap plays the animal's voice.
	/// </summary>
	protected virtual bool ShouldPlayClickSound()
	{
		return true;
	}

	public override bool OnClick(PointerEventData eventData)
	{
		if (ShouldPlayClickSound())
		{
			SpeakSound();
		}
		return base.OnClick(eventData);
	}

	/// <summary>
	/// An animal stays where it lives; only a new one from the shop is dragged to its place.
	/// </summary>
	public override bool IsMovable()
	{
		return isForSale;
	}

	public bool isAnimatorEnabled
	{
		get { return _animator != null && _animator.isActiveAndEnabled; }
	}

	/// <summary>
	/// Found on first use too: a building adopting its scene animals may wake before them.
	/// </summary>
	public AnimalMovement movement
	{
		get { return _movement ?? (_movement = Utils.GetOrAddComponent<AnimalMovement>(gameObject)); }
	}
}
