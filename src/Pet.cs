using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A pet: it has needs (AnimalState) that fall over time and rise with food, medicine, energy
/// drinks and play. Playing with a toy runs a PetToyController on the pet; after play the pet
/// asks for attention until the player opens its panel.
/// </summary>
public class Pet : FarmAnimal
{
	/// <summary>
	/// A need below this level counts as an issue (shown in notifications).
	/// </summary>
	public const float ISSUE_LEVEL = 0.25f;

	private AnimalState _state = new AnimalState();
	private ToyController _toyController;
	private bool _attention;

	public static ICollection<Pet> all
	{
		get { return GameController.pets; }
	}

	public AnimalState state
	{
		get { return _state; }
	}

	public ToyController toyController
	{
		get { return _toyController; }
	}

	public bool playing
	{
		get { return _toyController != null && _toyController.isPlaying; }
	}

	/// <summary>
	/// A pet with no energy left is too tired to run after a toy.
	/// </summary>
	public bool canPlay
	{
		get { return _state.energy > 0f; }
	}

	public bool isAskingForAttention
	{
		get { return _attention; }
	}

	protected override void OnGameLoaded()
	{
		base.OnGameLoaded();
		_state.Update();
	}

	private void Update()
	{
		if (isGameLoaded)
		{
			_state.Update();
		}
	}

	public IEnumerable<Toy> GetToys()
	{
		return Product.GetProducts<Toy>(p => true).OfType<Toy>();
	}

	/// <summary>
	/// Foods a pet eats: the silo's foods (fruits, carrots, corn), neither medicine nor energizer.
	/// </summary>
	public IEnumerable<Product> GetFoodProducts()
	{
		return Product.GetProducts<Product>(p => p is SiloProduct && p is Food && !(p is Medicine) && !(p is Energizer));
	}

	public IEnumerable<Product> GetMedicines()
	{
		return Product.GetProducts<Product>(p => p is PetConsumable && p is Medicine);
	}

	public IEnumerable<Product> GetEnergizers()
	{
		return Product.GetProducts<Product>(p => p is PetConsumable && p is Energizer);
	}

	/// <summary>
	/// Raises the need that the food serves by its points (100 points fill a need).
	/// </summary>
	public override void Eat(Food food = null)
	{
		base.Eat(food);
		Product product = food as Product;
		if (product == null)
		{
			return;
		}
		float points = product.GetPoints() / 100f;
		if (food is Medicine)
		{
			_state.health = Mathf.Clamp01(_state.health + points);
			Events.Trigger(GameEvent.Type.PET_HEAL, this);
		}
		else if (food is Energizer)
		{
			_state.energy = Mathf.Clamp01(_state.energy + points);
			Events.Trigger(GameEvent.Type.PET_ENERGIZE, this);
		}
		else
		{
			_state.fed = Mathf.Clamp01(_state.fed + points);
			Events.Trigger(GameEvent.Type.PET_FEED, this);
		}
		Events.Trigger(GameEvent.Type.PET_CARE, this);
	}

	/// <summary>
	/// Adds the fun points of a finished play (100 points fill the need) and ends the toy
	/// session.
	/// </summary>
	public void AddFun(int points)
	{
		_state.fun = Mathf.Clamp01(_state.fun + points / 100f);
		StopAttentionMode();
		if (_toyController != null)
		{
			_toyController.Destroy();
			_toyController = null;
		}
	}

	/// <summary>
	/// Throws the toy towards the ground in front of the pet and lets the pet chase it.
	/// </summary>
	public void PlayWithToy(Toy toy)
	{
		if (_toyController != null)
		{
			_toyController.Destroy();
		}
		_toyController = gameObject.AddComponent<PetToyController>();
		Vector3 target = Utils.PointToGround(Input.mousePosition);
		_toyController.StartPlay(toy, target);
	}

	public void OnToySpawned()
	{
		movement.Stop();
	}

	/// <summary>
	/// The pet asks for attention for the given number of seconds.
	/// </summary>
	public void StartAttentionMode(float seconds)
	{
		_attention = true;
		movement.Stop();
		if (isAnimatorEnabled)
		{
			_animator.SetBool("Attention", true);
		}
		InvokeScaled(StopAttentionMode, seconds);
	}

	public void StopAttentionMode()
	{
		_attention = false;
		CancelInvoke(StopAttentionMode);
		if (isAnimatorEnabled)
		{
			_animator.SetBool("Attention", false);
		}
	}

	/// <summary>
	/// The need that first falls below ISSUE_LEVEL ("Status.Fed", "Status.Health"...) and when.
	/// </summary>
	public Pair<string, DateTime> GetUpcomingIssue()
	{
		Pair<string, float> lowest = _state.GetLowest();
		float hoursLeft = Mathf.Max(0f, (lowest.value2 - ISSUE_LEVEL) / AnimalState.DECAY_PER_HOUR);
		return new Pair<string, DateTime>("Status." + lowest.value1, Utils.CurrentTime().AddHours(hoursLeft));
	}

	public override bool OnClick(PointerEventData eventData)
	{
		if (base.OnClick(eventData))
		{
			return true;
		}
		UIController.instance.ShowAnimalInfoPanel(this, null);
		return true;
	}

	public override void OnBeforeMapPlace()
	{
		base.OnBeforeMapPlace();
		if (!GameController.pets.Contains(this))
		{
			GameController.pets.Add(this);
		}
	}

	public override void Dispose()
	{
		GameController.pets.Remove(this);
		base.Dispose();
	}

	/// <summary>
	/// Order: the FarmAnimal data, then the needs and the time they were last updated. A read pet
	/// is placed on the map again.
	/// </summary>
	public override void WriteState(ES2Writer writer)
	{
		base.WriteState(writer);
		writer.Write(_state.fun);
		writer.Write(_state.health);
		writer.Write(_state.fed);
		writer.Write(_state.energy);
		writer.Write(_state.lastUpdate.Ticks);
	}

	public override void ReadState(StateReader reader)
	{
		base.ReadState(reader);
		_state.fun = reader.Read<float>();
		_state.health = reader.Read<float>();
		_state.fed = reader.Read<float>();
		_state.energy = reader.Read<float>();
		_state.lastUpdate = new DateTime(reader.Read<long>());
		OnBeforeMapPlace();
	}
}
