using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// An animal the player owns: it has a name, a love level of up to MAX_LOVE hearts, and can wear
/// one wearable of each kind (hat, glasses). Shop data (price, level) comes from the Buildings
/// sheet, keyed by class name like the buildings.
/// </summary>
public abstract class FarmAnimal : Animal
{
	public const int MAX_LOVE = 5;

	private string _animalName;
	private int _love;
	private bool _isWaitingForFood;
	private Dictionary<string, Wearable> _wearables = new Dictionary<string, Wearable>();
	private Dictionary<string, GameObject> _wearableObjects = new Dictionary<string, GameObject>();

	public static T GetParameter<T>(Type type, string param)
	{
		return GameController.parameters.GetParam<T>("Buildings", type.Name, param);
	}

	public override int GetFarmMinLevel()
	{
		return GetParameter<int>(GetType(), Params.MIN_FARM_LEVEL);
	}

	/// <summary>
	/// The name the player gave, or the localized animal name until one is given.
	/// </summary>
	public string animalName
	{
		get { return string.IsNullOrEmpty(_animalName) ? Utils.GetTypeName(GetType()) : _animalName; }
		set { _animalName = value; }
	}

	/// <summary>
	/// Hearts earned plus the love that the worn wearables add, at most MAX_LOVE.
	/// </summary>
	public int love
	{
		get
		{
			float fromWearables = _wearables.Values.Sum(w => w.GetLoveGain());
			return Mathf.Clamp(_love + Mathf.RoundToInt(fromWearables), 0, MAX_LOVE);
		}
	}

	public bool isWaitingForFood
	{
		get { return _isWaitingForFood; }
	}

	public Collider mainCollider
	{
		get { return GetComponentInChildren<Collider>(); }
	}

	/// <summary>
	/// Adds hearts, up to MAX_LOVE. With animate, the hearts fly to the HUD and the love events
	/// are raised.
	/// </summary>
	public virtual void OnLove(bool animate, int amount)
	{
		int before = _love;
		_love = Mathf.Clamp(_love + amount, 0, MAX_LOVE);
		if (animate && _love > before)
		{
			if (isAnimatorEnabled)
			{
				_animator.SetTrigger("Love");
			}
			// The love event carries the amount collected, as its listeners read it.
			Events.Trigger(GameEvent.Type.LOVE_COLLECTED, _love - before);
			if (_love == MAX_LOVE)
			{
				Events.Trigger(GameEvent.Type.LOVE_COMPLETED, GetType());
			}
		}
	}

	/// <summary>
	/// The animal stops walking while its info panel is open and walks on when it closes.
	/// </summary>
	public virtual void OnFocus(bool focused)
	{
		if (focused)
		{
			movement.Stop();
		}
		else
		{
			movement.Walk();
		}
	}

	/// <summary>
	/// Eats the food (none when started by a game mode); the base only plays the eating animation
	/// and raises ANIMAL_FEED.
	/// </summary>
	public virtual void Eat(Food food = null)
	{
		_isWaitingForFood = false;
		if (isAnimatorEnabled)
		{
			_animator.SetTrigger("Eat");
		}
		Events.Trigger(GameEvent.Type.ANIMAL_FEED, this);
	}

	/// <summary>
	/// A product dragged over the animal makes it wait for it; dragging away (or a null product)
	/// ends the wait.
	/// </summary>
	public virtual void OnProductHover(Product product, bool hover)
	{
		_isWaitingForFood = hover && product != null;
		if (isAnimatorEnabled)
		{
			_animator.SetBool("Waiting", _isWaitingForFood);
		}
	}

	public virtual void OnProductDrop(Product product)
	{
		OnProductHover(product, false);
	}

	public void MakePoo()
	{
		if (isAnimatorEnabled)
		{
			_animator.SetTrigger("Poo");
		}
	}

	public Wearable GetWearable(string kind)
	{
		Wearable wearable;
		return _wearables.TryGetValue(kind, out wearable) ? wearable : null;
	}

	public GameObject GetWearableObject(string kind)
	{
		GameObject go;
		return _wearableObjects.TryGetValue(kind, out go) ? go : null;
	}

	/// <summary>
	/// Puts the wearable on, replacing any of the same kind. Its model hangs on the
	/// "Wearables/&lt;kind&gt;" anchor of the animal, or on the animal itself without one.
	/// </summary>
	public void SetWearable(Wearable wearable)
	{
		string kind = wearable.GetKind();
		RemoveWearable(kind);
		_wearables[kind] = wearable;
		GameObject go = ObjectPool.GetObject<GameObject>("Prefabs/Wearables/" + wearable.GetType().Name);
		Transform anchor = transform.Find("Wearables/" + kind);
		go.transform.SetParent(anchor != null ? anchor : transform, false);
		_wearableObjects[kind] = go;
		if (isGameLoaded)
		{
			Events.Trigger(GameEvent.Type.WEARABLE_PUT_ON, wearable);
		}
	}

	public void RemoveWearable(string kind)
	{
		Wearable wearable = GetWearable(kind);
		if (wearable == null)
		{
			return;
		}
		_wearables.Remove(kind);
		GameObject go = GetWearableObject(kind);
		_wearableObjects.Remove(kind);
		if (go != null)
		{
			ObjectPool.Dispose(go, 0f);
		}
		Events.Trigger(GameEvent.Type.WEARABLE_PUT_OFF, wearable);
	}

	public override void OnBeforeMapPlace()
	{
		base.OnBeforeMapPlace();
		if (!GameController.animals.Contains(this))
		{
			GameController.animals.Add(this);
		}
	}

	public override void Dispose()
	{
		GameController.animals.Remove(this);
		foreach (string kind in _wearables.Keys.ToList())
		{
			RemoveWearable(kind);
		}
		base.Dispose();
	}

	/// <summary>
	/// Order: base data, name, hearts, then the count and type names of the wearables.
	/// </summary>
	public override void WriteState(ES2Writer writer)
	{
		base.WriteState(writer);
		writer.Write(_animalName ?? string.Empty);
		writer.Write(_love);
		writer.Write(_wearables.Count);
		foreach (Wearable w in _wearables.Values)
		{
			writer.Write(w.GetType().Name);
		}
	}

	public override void ReadState(StateReader reader)
	{
		base.ReadState(reader);
		_animalName = reader.Read<string>();
		_love = reader.Read<int>();
		int count = reader.Read<int>();
		for (int i = 0; i < count; i++)
		{
			SetWearable(Product.FromName<Wearable>(reader.Read<string>()));
		}
	}
}
