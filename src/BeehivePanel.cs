using System.Linq;
using UnityEngine.UI;

/// <summary>
/// The beehive's panel: the animal building actions (feed, collect honey) and how many flower beds
/// around still have nectar.
/// </summary>
public class BeehivePanel : AnimalBuildingInfoPanel {
	private Text _nectarSources;

	protected override void Awake() {
		base.Awake();
		_nectarSources = FindOrCreate<Text>("NectarSources");
	}

	protected override void ApplyObject(object obj) {
		base.ApplyObject(obj);
		_nectarSources.text = string.Format("{0}/{1}", NectarSource.all.Count(n => n.HasNectar()), NectarSource.all.Count);
	}
}
