using System.Linq;
using UnityEngine;

/// <summary>
/// Runs rod fishing from the boat: the player picks a lure, the best rod is thrown into a
/// fishing sector and the FishingController plays out the bite and the fight.
/// </summary>
public class FishingBoat : MonoBehaviour {

    private FishingController _controller;
    private FishingRodComponent _rod;

    private void Awake() {
        _controller = Utils.GetOrAddComponent<FishingController>(gameObject);
        // A catch shows the fish caught panel; closing it claims the fish and its reward.
        _controller.onFishCaught += (fish, model) => {
            ShowInputPanel(false);
            UIController.instance.ShowFishCaughtPanel(fish, p => _controller.ClaimFish());
        };
        _controller.onLineBroken += fish => ShowInputPanel(false);
        _rod = GetComponentInChildren<FishingRodComponent>();
        if (_rod == null) {
            _rod = gameObject.AddComponent<FishingRodComponent>();
        }
    }

    /// <summary>
    /// The first repaired sector that still holds fish, or null.
    /// </summary>
    public FishingSector FindSector() {
        return GameController.fishingSectors.FirstOrDefault(s => s.IsRepaired() && s.fill > 0);
    }

    public bool StartFishing(Lure lure) {
        FishingSector sector = FindSector();
        return sector != null && StartFishing(lure, sector);
    }

    /// <summary>
    /// Uses one lure from storage and throws the best rod into the sector. False while already
    /// fishing or when no such lure is stored.
    /// </summary>
    public bool StartFishing(Lure lure, FishingSector sector) {
        if (_controller.isFishing || !lure.Spend(1)) {
            return false;
        }
        _rod.Equip(FishingRegistry.instance.GetBestFishingRod(), lure);
        _controller.OnFishingRodThrown(_rod, lure, sector);
        ShowInputPanel(true);
        return true;
    }

    /// <summary>
    /// Shows the fishing input panel while the player fishes: holding it pulls the line (the strain
    /// rises to 1 over the hold), letting go slackens it (0).
    /// </summary>
    private void ShowInputPanel(bool show) {
        TouchInputButton pull = UIController.boatPanel.GetComponent<TouchInputButton>();
        pull.onTouchInput = Pull;
        pull.onTouchEnd = () => Pull(0);
        pull.gameObject.SetActive(show);
    }

    /// <summary>
    /// The player's pull on the line, 0..1.
    /// </summary>
    public void Pull(float strain) {
        _rod.SetStrain(strain, _controller);
    }

    public void StopFishing() {
        _controller.Cancel();
        _rod.Detach();
        ShowInputPanel(false);
    }

    public FishingController controller { get { return _controller; } }

    public FishingRodComponent rod { get { return _rod; } }
}
