using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A flower bed that bees gather nectar from. It holds up to its capacity in nectar; watering it
/// fills it up again and calls the bees out.
/// </summary>
public class NectarSource : Decoration
{
	private static readonly List<NectarSource> _all = new List<NectarSource>();

	[SerializeField] private int _capacity = 10;
	private int _nectar;

	public static List<NectarSource> all
	{
		get { return _all; }
	}

	protected override void Awake()
	{
		_nectar = _capacity;
		base.Awake();
	}

	public bool HasNectar()
	{
		return _nectar > 0;
	}

	/// <summary>
	/// Takes up to amount of nectar and returns how much was taken.
	/// </summary>
	public int Take(int amount)
	{
		int taken = Mathf.Min(amount, _nectar);
		_nectar -= taken;
		return taken;
	}

	public void Water()
	{
		_nectar = _capacity;
		Events.Trigger(GameEvent.Type.NECTAR_SOURCE_WATERED, this);
	}

	public int nectar
	{
		get { return _nectar; }
	}

	public int capacity
	{
		get { return _capacity; }
	}

	protected override void ShowInfoPanel()
	{
		UIController.instance.ShowNectarSourceInfoPanel(this, p => OnFocusGained());
	}

	public override void OnBeforeMapPlace()
	{
		base.OnBeforeMapPlace();
		if (!_all.Contains(this))
		{
			_all.Add(this);
		}
	}

	/// <summary>
	/// A source gone with its scene (a reload) is no longer listed.
	/// </summary>
	protected override void OnDestroy()
	{
		_all.Remove(this);
		base.OnDestroy();
	}

	public override void Dispose()
	{
		_all.Remove(this);
		base.Dispose();
	}

	public override void WriteState(ES2Writer writer)
	{
		base.WriteState(writer);
		writer.Write(_nectar);
	}

	public override void ReadState(StateReader reader)
	{
		base.ReadState(reader);
		_nectar = reader.Read<int>();
	}
}
