using System;
using UnityEngine;

/// <summary>
/// A building that houses a vehicle (the tractor's garage): once it is usable, the vehicle
/// ("Prefabs/Vehicles/&lt;type&gt;") is put beside it and handed to SetupVehicle.
/// </summary>
public abstract class VehicleBuilding : Building
{
	private MapVehicle _vehicle;

	protected abstract void SetupVehicle(MapVehicle vehicle);

	protected override void OnBuildingReadyToUse()
	{
		base.OnBuildingReadyToUse();
		if (_vehicle == null && IsRepaired())
		{
			ObjectPool.GetObjectAsync<GameObject>("Prefabs/Vehicles/" + GetType().Name, go =>
			{
				_vehicle = go.GetComponent<MapVehicle>();
				go.transform.position = transform.position + transform.forward * GetBounds().extents.z;
				SetupVehicle(_vehicle);
			}, go => _vehicle == null);
		}
	}

	public MapVehicle vehicle
	{
		get { return _vehicle; }
	}

	public override Type GetPanelType()
	{
		return typeof(BuildingInfoPanel);
	}
}
