using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The train station, broken until repaired. Its train (the "Train" child) brings cargo orders.
/// </summary>
public class TrainStation : Building
{
	private Train _train;

	protected override void Awake()
	{
		Transform t = transform.Find("Train");
		_train = t != null ? Utils.GetOrAddComponent<Train>(t.gameObject) : Utils.GetOrAddComponent<Train>(gameObject);
		base.Awake();
	}

	public Train train
	{
		get { return _train; }
	}

	public void CallTrain()
	{
		_train.Call();
	}

	public override bool OnClick(PointerEventData eventData)
	{
		if (IsRepaired() && constructionReady && GameController.farmLevel >= 1)
		{
			UIController.instance.ShowTrainStationPanel(_train);
			OnFocusGained();
			return true;
		}
		return base.OnClick(eventData);
	}

	public override Type GetPanelType()
	{
		return typeof(TrainStationPanel);
	}

	public override bool IsMovable()
	{
		return false;
	}

	/// <summary>
	/// Order: the building data, then the train.
	/// </summary>
	public override void WriteState(ES2Writer writer)
	{
		base.WriteState(writer);
		_train.WriteState(writer);
	}

	public override void ReadState(StateReader reader)
	{
		base.ReadState(reader);
		_train.ReadState(reader);
	}
}
