/*
 * Implements the clickable farm gate, which shows the farm name, or the visited player's name, on
 * a TextMesh. Initialize takes the first child as the model and registers it with the object pool.
 * Clicking opens the farmer's diary panel. ChangeModel swaps in a decoration prefab of another
 * gate type through the pool. Only the gate type's name is saved.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System;

public class Gate : ClickableComponent, SerializableObject {
	private TextMesh _textMesh;
	private GameObject _model;
	private Type _gateType = typeof(DefaultGate);

	/// <summary>
	/// The getter ignores the base value and only reports whether the game is outside read-only
	/// mode.
	/// </summary>
	public override bool interactable {
		get {  return !GameController.readonlyMode; }
		set { base.interactable = value; }
	}

	protected override int GetInitStepsCount () {
		return 1;
	}

	protected override IEnumerator Initialize () {
		_model = transform.GetChild (0).gameObject;
		_textMesh = GetComponentInChildren<TextMesh>();
		ObjectPool.Register("Prefabs/Decorations/FarmGate/DefaultGate", _model);
		return base.Initialize();
	}

	protected override void OnGameInitialized () {
		base.OnGameInitialized ();

		Events.Register (RefreshFarmNameText, GameEvent.Type.FARM_RENAMED);
	}

	protected override void OnGameLoaded () {
		// On another player's farm the gate shows that player's name instead of the farm name.
		if (!GameController.playerManager.IsCurrentPlayerMe()) {
			_textMesh.text = GameController.playerManager.currentPlayer.name;
		} else {
			_textMesh.text = GameController.farmName;
		}
	}

	private void RefreshFarmNameText (GameEvent e) {
		_textMesh.text = GameController.farmName;
	}

	public override bool OnClick (PointerEventData eventData) {
		UIController.instance.ShowFarmersDiaryPanel (1);
		return true;
	}

	/// <summary>
	/// The old model is returned to the pool at once, but the new one arrives in a callback.
	/// _gateType is set before the model exists, and the TextMesh is fetched again from the new
	/// model.
	/// </summary>
	public void ChangeModel (Type type) {
		ObjectPool.Dispose(_model, 0);

		ObjectPool.GetObjectAsync<GameObject>(Prefabs.GetDecoration(type), delegate(GameObject o) {
			_model = o;
			_model.transform.SetParent(transform, false);
			_textMesh = _model.GetComponentInChildren<TextMesh>();
			_textMesh.text = GameController.farmName;
		});
		_gateType = type;
	}

	public void WriteState (ES2Writer writer) {
		writer.Write(_gateType.Name);
	}

	/// <summary>
	/// A new model is loaded only for a type other than DefaultGate, which the scene already shows.
	/// </summary>
	public void ReadState (StateReader reader) {
		_gateType = Type.GetType(reader.Read<string>());
		if (!_gateType.Equals(typeof(DefaultGate))) {
			ChangeModel(_gateType);
		}
	}

	public TextMesh textMesh {
		get { return _textMesh; }
	}

	/// <summary>
	/// This removes the FARM_RENAMED handler registered in OnGameInitialized.
	/// </summary>
	protected override void OnDestroy () {
		base.OnDestroy ();

		Events.Unregister (RefreshFarmNameText, GameEvent.Type.FARM_RENAMED);
	}
}
