using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The gift box that wraps a building whose construction has finished: a tap opens it and the
/// building becomes usable.
/// </summary>
public class BuildingGiftBox : ClickableComponent
{
	private Building _building;

	/// <summary>
	/// Wraps the building; the box stays hidden until Show.
	/// </summary>
	public void Attach(Building building)
	{
		_building = building;
		transform.SetParent(building.transform, false);
		transform.localPosition = Vector3.zero;
		gameObject.SetActive(false);
	}

	public void Show()
	{
		gameObject.SetActive(true);
		SoundManager.instance.Play("giftBoxAppear", gameObject);
	}

	public override bool OnClick(PointerEventData eventData)
	{
		if (_building == null)
		{
			return false;
		}
		Building building = _building;
		building._buildingGiftBox = null;
		Dispose();
		building.OnGiftBoxOpen();
		return true;
	}

	public void Dispose()
	{
		_building = null;
		ObjectPool.Dispose(gameObject, 0f);
	}
}
