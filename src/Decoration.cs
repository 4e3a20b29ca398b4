using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A placeable decoration bought in the shop. Every decoration on the map is listed in
/// GameController.decorations, which is also what gets saved.
/// </summary>
public class Decoration : MapObject
{
	public static ICollection<Decoration> all
	{
		get { return GameController.decorations; }
	}

	public override bool OnClick(PointerEventData eventData)
	{
		if (base.OnClick(eventData))
		{
			return true;
		}
		ShowInfoPanel();
		return true;
	}

	/// <summary>
	/// A tap on the decoration opens its panel.
	/// </summary>
	protected virtual void ShowInfoPanel()
	{
		UIController.instance.ShowDecorationInfoPanel(this, null);
		OnFocusGained();
	}

	public override bool IsMovable()
	{
		return true;
	}

	/// <summary>
	/// A decoration of a mode's scene (loaded with the state, not read from it) starts on the map.
	/// </summary>
	protected override void OnStateLoaded()
	{
		base.OnStateLoaded();
		if (!isPlacedOnMap && !IsDisposed() && gameObject.activeInHierarchy)
		{
			OnBeforeMapPlace();
		}
	}

	public override void OnBeforeMapPlace()
	{
		base.OnBeforeMapPlace();
		if (!GameController.decorations.Contains(this))
		{
			GameController.decorations.Add(this);
		}
	}

	/// <summary>
	/// A decoration read from a save is on the map again, as a building is.
	/// </summary>
	public override void ReadState(StateReader reader)
	{
		base.ReadState(reader);
		OnBeforeMapPlace();
	}

	public override void Dispose()
	{
		GameController.decorations.Remove(this);
		base.Dispose();
	}
}
