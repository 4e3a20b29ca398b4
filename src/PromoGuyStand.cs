using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The promo guy's stand on the board. Its PromoGuyEventController runs the promotions; while one
/// runs the promo guy stands here and a click opens his offer. It unlocks at the MIN_FARM_LEVEL
/// of the Buildings sheet.
/// </summary>
public class PromoGuyStand : MapObject {

    private PromoGuyEventController _eventController;

    protected override void Awake() {
        _eventController = Utils.GetOrAddComponent<PromoGuyEventController>(gameObject);
        base.Awake();
    }

    public PromoGuyEventController eventController {
        get { return _eventController; }
    }

    public override int GetFarmMinLevel() {
        return Building.GetParameter<int>(GetType(), Params.MIN_FARM_LEVEL);
    }

    /// <summary>
    /// Shows or hides the promo guy by the stand; a present promo guy speaks in his bubble.
    /// </summary>
    public void SetPromoGuyPresent(bool present) {
        Person promoGuy;
        if (GameController.instance.persons.TryGetValue("PromoGuy", out promoGuy)) {
            promoGuy.visitor.gameObject.SetActive(present);
            if (present) {
                UIController.instance.ShowPanel<PromoGuyBubble>("Prefabs/UI/PromoGuyBubble", promoGuy.visitor);
            }
        }
    }

    public override bool OnClick(PointerEventData eventData) {
        if (base.OnClick(eventData)) {
            return true;
        }
        PromoGuyEvent promo = eventController.activePromo;
        if (IsUnlocked() && promo != null) {
            UIController.instance.ShowPromoGuyPanel(promo);
            return true;
        }
        return false;
    }
}
