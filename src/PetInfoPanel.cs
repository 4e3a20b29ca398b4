/*
 * Runs the pet care panel: four status bars (fun, fed, health, energy) with tooltips, and a list
 * per care category from which the player drags food, medicine, energizers or toys onto the pet.
 * Category numbers double as action switch indices shifted by one, so switch i selects category i
 * + 1. Dropping a consumable spends it through IngredientsManager, and OnEat then applies it and
 * animates points to the matching bar. Dragging a toy dismisses the panel, has the camera follow
 * the pointer and starts play when the drag ends. When the panel opens on a pet whose toy
 * controller waits for attention, the play points are credited through OnPlayedWithToy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

//Panel for controlling the interaction with a pet
public class PetInfoPanel : AnimalInfoPanel
{
    /// <summary>
    /// Category numbers for the care actions; the switch for category c sits at index c - 1, e.g.
    /// ACTIONS_FUN 3 is switch index 2, as OnActionSwitchSelected, ApplyObject and GetStatusButton
    /// assume.
    /// </summary>
    public const int ACTIONS_FUN = 3;
    public const int ACTIONS_FEED = 4;
    public const int ACTIONS_HEAL = 5;
    public const int ACTIONS_ENERGY = 6;


	/// <summary>
	/// Pet currently shown; ApplyObject sets it, and the adapters, the default-action choice and
	/// LazyUpdate read it, so it must be set before they run.
	/// </summary>
	private Pet _pet;
    /// <summary>
    /// Toy picked up by a drag in the fun category; OnDragEnd starts play with it when it is set.
    /// </summary>
    private Toy _selectedToy;

    /// <summary>
    /// Status bars made in CreateContentView; they show the pet's state values and are the targets
    /// of the point animations.
    /// </summary>
    private ProgressBarIndicator _funBarIndicator;
    private ProgressBarIndicator _healthBarIndicator;
    private ProgressBarIndicator _fedBarIndicator;
    private ProgressBarIndicator _energyBarIndicator;


    protected override Transform CreateContentView()
    {
        Transform content = base.CreateContentView();

        // Each Find needs a child of exactly that name in the content prefab; a missing one makes
        // Find return null and this line throw.
        _healthBarIndicator = content.Find("HealthStatus").gameObject.GetOrAddComponent<ProgressBarIndicator>();
        _fedBarIndicator = content.Find("FeedStatus").gameObject.GetOrAddComponent<ProgressBarIndicator>();
        _funBarIndicator = content.Find("FunStatus").gameObject.GetOrAddComponent<ProgressBarIndicator>();
        _energyBarIndicator = content.Find("EnergyStatus").gameObject.GetOrAddComponent<ProgressBarIndicator>();

        // Each bar is bound to its category so its tooltip shows the matching title.
        InitIndicator(_healthBarIndicator, PetInfoPanel.ACTIONS_HEAL);
        InitIndicator(_fedBarIndicator, PetInfoPanel.ACTIONS_FEED);
        InitIndicator(_funBarIndicator, PetInfoPanel.ACTIONS_FUN);
        InitIndicator(_energyBarIndicator, PetInfoPanel.ACTIONS_ENERGY);


        return content;
    }


    private void InitIndicator(ProgressBarIndicator indicator, int category)
    {
        // Progress shows as a percentage, and ShowStatusTooltip later copies that text.
        indicator.progressBar.SetFormatter(new ProgressBar.PercentFormatter());
        // The lambda captures this call's category and indicator, so each bar opens its own
        // tooltip.
        indicator.GetComponent<CheckableButton>().onTooltip = (b) => { ShowStatusTooltip(category, indicator.progressBar as ProgressButton); };
    }


    protected override string GetContainerName() {
        return Prefabs.UI_PET_PANEL_CONTENT;
    }

    /// <summary>
    /// Frames the pet: its bounds become a cube of 90% of the largest side, and the aim point
    /// shifts left in camera space by a fifth of the depth, e.g. size (2,1,4) gives a 3.6 cube and
    /// a 0.8 shift. The cast expects obj to be a MapObject.
    /// </summary>
    protected override void Focus(object obj, bool positionChanged) {
        MapObject animal = obj as MapObject;
        Bounds bounds = animal.GetBounds();
        Vector3 size = bounds.size;
        float depth = size.z;
        float maxSize = Mathf.Max(new float[] { size.x, size.y, size.z }) * 0.9f;
        bounds.size = Vector3.one * maxSize;

        CameraController c = CameraController.instance;
        Vector3 offsetDir = 
            animal.gameObject.transform.position + 
            c.gameObject.transform.TransformDirection(Vector3.left * depth / 5);
        Rect screenFreeSpace = GetScreenFreeSpace();
        _cameraData = c.FocusOnTarget(bounds, offsetDir, screenFreeSpace, 1f);
    }
    protected override void OnActionSwitchSelected(CheckableButton b, int index)
    {
        // Shifts the zero-based switch index to a category, e.g. index 3 gives ACTIONS_FEED; other
        // indices reach the base class already shifted.
        switch(index + 1)
        {
            case PetInfoPanel.ACTIONS_FUN:
                OnToysClick();
                break;
            case PetInfoPanel.ACTIONS_FEED:
                OnFeedClick();
                break;
            case PetInfoPanel.ACTIONS_HEAL:
                OnHealClick();
                break;
            case PetInfoPanel.ACTIONS_ENERGY:
                OnEnergyClick();
                break;
            default:
                base.OnActionSwitchSelected(b, index + 1);
                break;
        }
    }

    /// <summary>
    /// Builds one category's list: revealed toys, locked ones included, or only unlocked food,
    /// medicines and energizers. Each tooltip formatter is tied to the matching status bar so its
    /// icon can be reused.
    /// </summary>
    protected override RecyclerAdapter GetAdapter(int category)
    {
        switch(category)
        {
            case PetInfoPanel.ACTIONS_FUN:
                    // ToysAdapter reorders the revealed toys so unlocked ones come first.
                    ToysAdapter toysAdapter = new ToysAdapter(_pet.GetToys().Where(t => t.IsRevealed()));
                    toysAdapter.showBadges = false;
                    toysAdapter.tooltipFormatter = (product, transform, index) => { FormatTooltip(product, transform, index, _funBarIndicator.GetComponent<ProgressButton>()); };
                    return toysAdapter;
			case PetInfoPanel.ACTIONS_FEED:
                    ProductActionAdapter foodAdapter = new ProductActionAdapter(_pet.GetFoodProducts().Where(p => p.IsUnlocked()));
                    foodAdapter.tooltipFormatter = (product, transform, index) => { FormatTooltip(product, transform, index, _fedBarIndicator.GetComponent<ProgressButton>()); };
                    return foodAdapter;
            case PetInfoPanel.ACTIONS_HEAL:
                ProductActionAdapter medicinesAdapter = new ProductActionAdapter(_pet.GetMedicines().Where(p => p.IsUnlocked()));
                medicinesAdapter.tooltipFormatter = (product, transform, index) => { FormatTooltip(product, transform, index, _healthBarIndicator.GetComponent<ProgressButton>()); };
                return medicinesAdapter;
		    case PetInfoPanel.ACTIONS_ENERGY:
				ProductActionAdapter energizersAdapter = new ProductActionAdapter(_pet.GetEnergizers().Where(p => p.IsUnlocked()));
                energizersAdapter.tooltipFormatter = (product, transform, index) => { FormatTooltip(product, transform, index, _energyBarIndicator.GetComponent<ProgressButton>()); };
                return energizersAdapter;
		}
        return base.GetAdapter(category);
    }

    /// <summary>
    /// Fills one tooltip row: row 0 shows the status bar icon and the points, e.g. 15 points gives
    /// "+15"; any later row shows a clock and the play time, e.g. 30 gives "30s". Later rows read
    /// the product as a Toy, and ToysAdapter.Decorate asks for a second row when the toy has play
    /// time.
    /// </summary>
    void FormatTooltip(Ingredient i, Transform t, int index, ProgressButton pb)
    {
        if(index == 0)
        {
            t.GetComponentInChildren<Image>().sprite = pb.image.sprite;
            t.GetComponentInChildren<Text>().text = string.Format("+{0}", i.product.GetPoints());
        }
        else
        {
            UIController.DisplaySprite("clock_icon", t.GetComponentInChildren<Image>());
            t.GetComponentInChildren<Text>().text = string.Format("{0}s", (i.product as Toy).GetPlayTime());
        }
    }

    /// <summary>
    /// Status tooltip with the category name as title and one row copying the bar's icon and its
    /// current percentage text.
    /// </summary>
    void ShowStatusTooltip(int category, ProgressButton pb) {
        Tooltip.Show(pb.transform as RectTransform, GetCategoryName(category), null, 1, (i,t) => {
            t.GetComponentInChildren<Image>().sprite = pb.image.sprite;
            t.GetComponentInChildren<Text>().text = pb.text;
        });
    }

    /// <summary>
    /// Plain English titles; ACTIONS_ENERGY and any unknown category both give "Energy".
    /// </summary>
    string GetCategoryName(int category) {
        switch(category) {
            case PetInfoPanel.ACTIONS_FUN:
                return "Fun";
            case PetInfoPanel.ACTIONS_FEED:
                return "Fed";
            case PetInfoPanel.ACTIONS_HEAL:
                return "Health";
            case PetInfoPanel.ACTIONS_ENERGY:
            default:
                return "Energy";
        }
    }


    protected override void DisplayActions(int category) {
        // Category 0 means none is chosen yet, so the pet's most urgent need is picked.
        if(category == 0) {
            category = GetDefaultAction();
        }

        base.DisplayActions(category);
    }

    protected override void ApplyObject(object obj) {
        // _pet must be set first, since LazyUpdate reads its state.
        _pet = obj as Pet;
        LazyUpdate();
        // A pet still playing is stopped first; if its toy controller then waits for attention,
        // the play is credited with fun points.
        if(_pet.toyController != null) {
            if(_pet.playing) {
                _pet.toyController.Stop();
            }
            if(_pet.toyController.state == ToyController.State.ATTENTION) {
                OnPlayedWithToy();
            }
        }
        base.ApplyObject(obj);
        // Highlights the current category's switch, shifted back to a zero-based index.
        _actionSwitches.SetCurrent(_currentCategory - 1, true);
    }

    //picks the playing toys or else the lowest status
    private int GetDefaultAction() {
        if(_pet.playing) {
            return ACTIONS_FUN;
        }
        // Each comparison is strict, so ties keep the earlier need in the order fed, health,
        // energy, fun; e.g. fed 0.5, health 0.3, energy 0.3, fun 0.6 gives ACTIONS_HEAL.
        float lowest = _pet.state.fed;
        int action = ACTIONS_FEED;
        if(_pet.state.health < lowest) {
            lowest = _pet.state.health;
            action = ACTIONS_HEAL;
        }
        if(_pet.state.energy < lowest) {
            lowest = _pet.state.energy;
            action = ACTIONS_ENERGY;
        }
        if(_pet.state.fun < lowest) {
            action = ACTIONS_FUN;
        }
        return action;
    }



    //sorts unlocked toys first, then by type name
    private class ToysAdapter : ProductActionAdapter {
        /// <summary>
        /// Sorts after the base constructor has filled _items, so the list shows in the
        /// comparator's order.
        /// </summary>
        public ToysAdapter(IEnumerable items): base(items) {
            _items.Sort(Comparator);
        }

        /// <summary>
        /// Unlocked toys go before locked ones, and within each group they order by class name;
        /// e.g. an unlocked class B comes before a locked class A, while two unlocked classes A and
        /// B stay alphabetical.
        /// </summary>
        int Comparator(Product p1, Product p2) {
            bool b1 = p1.IsUnlocked();
            bool b2 = p2.IsUnlocked();
            
            if(b1 && !b2) {
                return -1;
            } else if(!b1 && b2) {
                return 1;
            } else {
                return p1.GetType().Name.CompareTo(p2.GetType().Name);
            }
        }


        override protected void Decorate(ListItem li) {
            base.Decorate(li);
            Toy toy = li.tagObject as Toy;
            // The row count follows play time, not the unlock flag: a toy with play time gets a
            // points row and a play-time row, one without gets only points.
            bool unlocked = toy.GetPlayTime() > 0;
            int itemCount = (!unlocked ? 1 : 2);
            // Locked toys get a subtitle with target minus stored count, e.g. target 10 with 7
            // stored gives 3.
            var subtitle = toy.IsUnlocked() ? null : Utils.GetLocalized("UI.CardsLeft", toy.GetTarget() - toy.GetStorageCount());
            // The tooltip feeds a one-unit ingredient to the panel's formatter, so the row
            // contents come from FormatTooltip.
            li.onTooltip = i => {
                Tooltip.Show(i.tooltipAnchor, toy.GetName(), subtitle,
                             itemCount, (index, t) => {
                                 tooltipFormatter(new Ingredient(toy, 1), t, index);
                             });
            };
        }
    }
    


    /// <summary>
    /// Public entry points that each open one category's list through DisplayActions.
    /// </summary>
    public void OnHealClick()
    {
        DisplayActions(ACTIONS_HEAL);
    }
    public void OnToysClick()
    {
        DisplayActions(ACTIONS_FUN);
    }
    
    public void OnEnergyClick()
    {
        DisplayActions(ACTIONS_ENERGY);
    }
    
    public void OnFeedClick()
    {
        DisplayActions(ACTIONS_FEED);
    }


	//game functionality
    
    protected override void OnDragStart(DragObject item) {
        // Picking up a toy hides any tooltip and selects it, which closes the panel and starts the
        // camera following the pointer.
        if(_currentCategory == ACTIONS_FUN) {
            Tooltip.DismissCurrent();
            Toy toy = (item as ListItem).tagObject as Toy;
            OnToySelected(toy);
        }
        base.OnDragStart(item);
    }

    /// <summary>
    /// Consumables over the frame are reported to the animal through OnProductHover with true,
    /// which OnFrameExit turns off; toys are accepted with no hover call.
    /// </summary>
    protected override bool OnFrameEnter(DragObject item) {
        switch(_currentCategory) {
            case ACTIONS_FUN:
                return true;
            case ACTIONS_FEED:
            case ACTIONS_HEAL:
            case ACTIONS_ENERGY:
                Product p = (item as ListItem).tagObject as Product;
                _animal.OnProductHover(p, true);
                return true;
            default:
                return base.OnFrameEnter(item);
        }
    }

    protected override void OnFrameExit(DragObject item) {

        // Only consumables set a hover to clear; other categories do nothing here.
        switch(_currentCategory) {
            case ACTIONS_FUN:
                break;
            case ACTIONS_FEED:
            case ACTIONS_HEAL:
            case ACTIONS_ENERGY:
                Product p = (item as ListItem).tagObject as Product;
                _animal.OnProductHover(p, false);
                break;
        }
    }

    /// <summary>
    /// A dropped consumable becomes a one-unit ingredient and the result is whether it can be
    /// spent; for toys the result stays true. Eating runs in the callback, so OnEat happens only if
    /// IngredientsManager invokes it.
    /// </summary>
    protected override bool OnDragEndInFrame(DragObject item) {
        bool sendBack = true;
        switch(_currentCategory) {
            case ACTIONS_FUN:
                break;
            case ACTIONS_FEED:
            case ACTIONS_HEAL:
            case ACTIONS_ENERGY:
                Product product = (item as ListItem).tagObject as Product;
                Ingredient i = new Ingredient(product, 1);
                sendBack = i.CanSpend();
                IngredientsManager.TryToUseIngredients(this, new Ingredient[] { i }, () => {
                    OnEat(product);                
                });
                break;
        }

        return sendBack;
    }

    /// <summary>
    /// When the panel shows again while the animal still waits for food, its hover is cleared with
    /// a null product.
    /// </summary>
    protected override void OnHidden(bool hidden) {
        base.OnHidden(hidden);
        if(!hidden) {
            if(_animal.isWaitingForFood) {
                _animal.OnProductHover(null, false);
            }
        }
    }


    /// <summary>
    /// Ends a toy drag: the panel closes, the pet plays with the selected toy, the item counts as
    /// dropped and the camera stops the pointer follow begun in OnToySelected.
    /// </summary>
    protected override void OnDragEnd(DragObject item) {
        base.OnDragEnd(item);
        if(_currentCategory == ACTIONS_FUN && _selectedToy != null) { //dragging toy
            Dismiss();
            _pet.PlayWithToy(_selectedToy);
            item.dropResult = DragObject.DropResult.DROPPED;
            CameraController.instance.StopFollowing();
        }
    }
    
    /// <summary>
    /// Applies a consumed product: the animal handles the drop, one item of that type leaves
    /// Storage and a toast shows, then points fly from the pet to the matching bar before the
    /// animal eats it. The product must be a Food for the Storage and Eat calls.
    /// </summary>
    public void OnEat(Product product)
    {
        Food food = product as Food;
        _animal.OnProductDrop(product);
        Storage.Remove(food.GetType());        
		UIController.ShowProductToast(food.GetType(), 1, _animal.transform.position);
        
        ProgressBarIndicator indicator;
        // Medicine and Energizer are checked before the fed fallback, so a Medicine moves the
        // health bar.
        if(food is Medicine) {
            indicator = _healthBarIndicator;
        } else if(food is Energizer) {
            indicator = _energyBarIndicator;
        } else {
            indicator = _fedBarIndicator;
        }
        // The bar's Image child gives the icon for the flying points, and the points are cast to
        // int, e.g. 12.7 shows as 12.
        Sprite productIcon = (indicator.transform.Find("Image")).GetComponent<Image>().sprite;        
        new ProductCount(new GenericHUDItem(indicator.transform, productIcon), (int)product.GetPoints()).CollectAndAnimate(_pet.transform.position, groundIt: true);

        _animal.Eat(food);

		SoundManager.instance.Play ("claimReward");
        indicator.LockForAnimation();
    }

    /// <summary>
    /// Credits a finished toy play: the controller's scored points go to fun and fly to the fun
    /// bar, the play-finished and care events fire, and the HUD attention is hidden.
    /// </summary>
    private void OnPlayedWithToy()
    {
        int points = _pet.toyController.pointsScored;
        _pet.AddFun(points);
        Sprite funImage = ((_funBarIndicator.transform.Find("Image").GetComponent<Image>()).sprite);
        new ProductCount(new GenericHUDItem(_funBarIndicator.transform, funImage), points).CollectAndAnimate(_pet.transform.position, groundIt: true);
		SoundManager.instance.Play ("claimReward");

        Events.Trigger(GameEvent.Type.PET_PLAY_FINISHED, _pet);
        Events.Trigger(GameEvent.Type.PET_CARE, _pet);
        _funBarIndicator.LockForAnimation();
        UIController.hud.HideAttention();
    }

    /// <summary>
    /// Copies the four pet state values into the bars; ApplyObject calls it right after setting
    /// _pet.
    /// </summary>
    protected override void LazyUpdate()
    {
        base.LazyUpdate();
        AnimalState state = _pet.state;
        _funBarIndicator.SetProgress(state.fun);
        _fedBarIndicator.SetProgress(state.fed);
        _healthBarIndicator.SetProgress(state.health);
        _energyBarIndicator.SetProgress(state.energy);
    }

    /// <summary>
    /// Stops any running bar animations when the panel closes.
    /// </summary>
    protected override void OnDismiss() {
        base.OnDismiss();
        _funBarIndicator.StopAnimation();
        _fedBarIndicator.StopAnimation();
        _healthBarIndicator.StopAnimation();
        _energyBarIndicator.StopAnimation();
    }

    
    /// <summary>
    /// Keeps the toy for OnDragEnd, sets dismiss-with-parent and closes the panel, then zooms and
    /// has the camera follow the ground point under the mouse over one second.
    /// </summary>
    public void OnToySelected(Toy toy) {
        _selectedToy = toy;
        SetDismissWithParent(true);
        Dismiss();
        CameraController.instance.ZoomTo(DEFAULT_HIT_RECT_FACTOR, 1f);
        CameraController.instance.Follow(() => Utils.PointToGround(Input.mousePosition), instant: false, focusTime : 1f);
    }

    /// <summary>
    /// Switch buttons are zero-based, so category c is at index c - 1.
    /// </summary>
    public CheckableButton GetStatusButton(int index) {
        return _actionSwitches.GetButton(index);
    }

}
