using System;

/// <summary>
/// The boat at the lake. Once repaired it opens fishing, the fishing sectors and the fishing
/// competitions board; clicking it opens the lure selection of its FishingBoat.
/// </summary>
public class Boat : Building {

    private FishingBoat _fishingBoat;

    public Boat() {}

    protected override void Awake() {
        base.Awake();
        _fishingBoat = GetComponent<FishingBoat>();
    }

    public override Type GetPanelType() {
        return typeof(LureSelectionPanel);
    }

    public override bool OnClick(UnityEngine.EventSystems.PointerEventData eventData) {
        if (IsRepaired() && _fishingBoat != null) {
            UIController.instance.ShowLureSelectionPanel(_fishingBoat, null);
            return true;
        }
        return base.OnClick(eventData);
    }

    public FishingBoat fishingBoat {
        get { return _fishingBoat; }
    }
}
