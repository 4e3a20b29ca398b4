/*
 * Clickable marker on an abandoned building. While repair has not started, a click opens the
 * repair panel for the parent building. StartRepair plays dust particles, the repair animation and
 * a sound, and fires a begin event. After two seconds it upgrades the building and fires the
 * finished event.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class AbandonedBuilding : ClickableComponent
{
	public Building assignedBuilding;

	private Animator _animator;
	private bool _started;

	private void Start()
	{
		assignedBuilding = GetComponentInParent<Building>();
		_animator = GetComponentInChildren<Animator>();
	}

	public override bool OnClick(PointerEventData eventData)
	{
		// Once repair has started, clicks are not handled here and false is returned.
		if (!_started) {
			UIController.instance.ShowPanel<AbandonedBuildingPanel>("Prefabs/UI/AbandonedBuildingPanel", assignedBuilding);
			return true;
		}
		return false;
	}

	public void StartRepair()
	{
		_started = true;
		// Dust FX
		ObjectPool.GetObjectAsync("Prefabs/FX/RepairDust", (o) => {
			o.transform.position = transform.position;
			PlayParticles(o.GetComponentInChildren<ParticleSystem>());
			ObjectPool.Dispose(o, 4f);
		});
		
		// Repair animation
		_animator.Play("BuildingRepair");
		SoundManager.instance.Play("constructionStarted", assignedBuilding.gameObject);
		Events.Trigger(GameEvent.Type.BEGIN_REPAIR_ABANDONED_BUILDING, assignedBuilding);
		Invoke(OnRepairFinished, 2f);
	}

	private void PlayParticles(ParticleSystem ps)
	{
		// Six bursts of 25 particles, 150 in all, spread over about 1.6 seconds, which falls
		// inside the 4 seconds given to ObjectPool.Dispose for the dust object.
		Invoke(() => ps.Emit(25), 0.08f);
		Invoke(() => ps.Emit(25), 0.28f);
		Invoke(() => ps.Emit(25), 0.72f);
		Invoke(() => ps.Emit(25), 0.92f);
		Invoke(() => ps.Emit(25), 1.36f);
		Invoke(() => ps.Emit(25), 1.57f);
	}

	private void OnRepairFinished()
	{
		assignedBuilding.Upgrade();
		Events.Trigger(GameEvent.Type.REPAIR_ABANDONED_BUILDING, assignedBuilding);
	}

	public bool isRepairStarted {
		get { return _started; }
	}
}
