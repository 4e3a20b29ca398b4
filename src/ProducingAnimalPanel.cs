/*
 * Runs the panel for animals that produce goods: a status bar with production progress, a rush
 * button or idle text, and a feed category whose list holds two drag actions, feed and collect.
 * Dragging either one creates a swipe object that each drag step updates, and the drop counts as
 * done when that swipe reports an action. LazyUpdate refreshes the status bar and, when the
 * production state changes, recomputes which action can be dragged from the building's hungry and
 * ready animals. Rushing one animal moves focus to another animal of the same building that is
 * still producing.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

//Panel for feeding and collecting from producing animals
public class ProducingAnimalPanel : AnimalInfoPanel
{
    /// <summary>
    /// Used both as the switch and category index and as the positions of the two feed-list items:
    /// item 0 feeds, item 1 collects.
    /// </summary>
    private const int ACTION_FEED = 0;
    private const int ACTION_COLLECT = 1;
    

	private ProducingAnimal _producingAnimal;
    /// <summary>
    /// State seen by the last LazyUpdate, so UpdateStatus runs only when the state changes.
    /// </summary>
    private ProductionController.State _previousState;
    
    private ProgressBar _productionBar;
    private RushButton _rushButton;
    private GameObject _idleBar;
    private Image _productIcon;
    private Text _idleText;

    /// <summary>
    /// Swipe handler for the current drag; OnDragStart sets it in the feed category and OnDragEnd
    /// clears it.
    /// </summary>
    ObjectSwipeDetector _swipe;

    protected override Transform CreateContentView()
    {
        Transform content = base.CreateContentView();

        // These child paths must exist in the content prefab.
        _idleBar = content.Find("StatusBar/Idle").gameObject;
        _idleText = _idleBar.GetComponentInChildren<Text>();

        _productIcon = content.Find("StatusBar/Product/Image").GetComponent<Image>();
        
        _productionBar = content.Find("StatusBar/ProgressBar").GetComponent<ProgressBar>();
        _productionBar.gameObject.SetActive(true);


        _rushButton = content.Find("StatusBar/RushButton").GetComponent<RushButton>();
        _rushButton.onRush = OnRush;

        Button _helpButton = content.Find("HelpButton").GetComponent<Button>();
        _helpButton.gameObject.SetActive(true);

        Utils.SetListener(_helpButton.onClick, OnHelpClick);
        return content;
    }

    /// <summary>
    /// Idle animals get the feeding hint, otherwise the collecting hint; the hint panel receives
    /// this panel.
    /// </summary>
    private void OnHelpClick() {
        if (productionController.IsIdle()) {
            UIController.instance.ShowAnimalFeedHintPanel(this);
        } else {
            UIController.instance.ShowAnimalCollectHintPanel(this);
        }
    }

    protected override string GetContainerName() {
        return Prefabs.UI_ANIMAL_PANEL_CONTENT;
    }

    protected override void ApplyObject(object obj) {
        _producingAnimal = obj as ProducingAnimal;
        // The product icon shows only while production is not idle; null hides it.
        DisplayProductIcon(_producingAnimal.productionController.IsIdle() ? null : _producingAnimal.GetProductType());
        base.ApplyObject(obj);
        // Unlike the pet panel, the category is used directly as the switch index.
        _actionSwitches.SetCurrent(_currentCategory, true);
        UpdateStatus();
    }

    void DisplayProductIcon(Type type) {
        _productIcon.gameObject.SetActive(type != null);
        if(type == null) {
            UIController.RemoveSprite(_productIcon, false);
        } else {
            UIController.DisplaySprite(type, _productIcon);
        }
    }

    protected override RecyclerAdapter GetAdapter(int category)
    {
        if(category == ACTION_FEED) {
            Type feedType = _producingAnimal.GetFood().GetType();
            // Two entries tagged with sprite names, the animal's food sprite and the collect icon,
            // at the positions ACTION_FEED and ACTION_COLLECT.
            var adapter = new SimpleActionAdapter(new string[] { UIController.GetSpriteName(feedType), "action_collect" });
            adapter.decorator = DecorateDefaultActions;
            return adapter;
        }
        else {
            return base.GetAdapter(category);
        }
    }

    /// <summary>
    /// Sets the icon from the item's sprite-name tag. The feed item shows the stored food count,
    /// zero included, and a tooltip with the food's name and description; the collect item gets no
    /// badge and its tooltip removed.
    /// </summary>
    void DecorateDefaultActions(ListItem item) {

        UIController.DisplaySprite((string)item.tagObject, item.GetCachedComponent<Image>("Icon"));

        item.badge.showZeros = true;

        if (item.index == ACTION_FEED) {
            item.badge.badge = _producingAnimal.GetFood().GetStorageCount().ToString();

            Type feedType = _producingAnimal.GetFood().GetType();
            item.onTooltip = li => {
                Tooltip.Show(li.tooltipAnchor, Product.GetName(feedType), Product.GetDescription(feedType));
            };
            
        }
        else {
            item.badge.HideBadges();
            item.onTooltip = null;
        }
    }

    protected override void OnActionSwitchSelected(CheckableButton b, int index) {
        // The feed switch calls DisplayActions with 0 instead of the base handler.
        if (index == ACTION_FEED) {
            DisplayActions(0);
            return;
        }

        base.OnActionSwitchSelected(b, index);
    }

    private void OnRush(ProductCount price)
    {
        _producingAnimal.productionController.RushProduction(price);
        //If another animal is still in production, focus on it
        Animal animal = _producingAnimal.building.animals.Find(a => (a as ProducingAnimal).productionController.IsInProduction());
        if (animal != null) {
            SwitchFocusedObject(animal);
        }
    }

    protected override void OnCategoryChanged(int current) {
        UpdateStatus();
    }


    protected override void LazyUpdate()
    {
        // Skipped while the panel object is inactive.
        if(gameObject.activeSelf) {
            AnimalProductionController production = _producingAnimal.productionController;
            
            ProductionController.State state = production.state;
            float productionProgress = production.productionProgress;
            int secondsLeft = production.GetSecondsLeft();
            
            bool inProduction = production.IsInProduction();
            // While producing, the rush button and progress bar show; otherwise only the idle bar
            // with its time text.
            _rushButton.gameObject.SetActive(inProduction);
            _productionBar.gameObject.SetActive(inProduction);
            _idleBar.SetActive(!inProduction);

            if(inProduction) {
                _rushButton.rushPriceAmount = production.GetRushPrice();                
            }
            else {
                _idleText.text = _producingAnimal.FormatProductionTimeLeft();
            }

            // Progress is set whether or not production runs, even when the bar is hidden.
            SetProgress(productionProgress, secondsLeft);

            // Drag availability is recomputed only when the production state differs from the last
            // update.
            if (_previousState != state) {
                UpdateStatus();
            }
            _previousState = state;
        }

    }

    /// <summary>
    /// Sets the bar fraction and its text from the animal's formatted time left.
    /// </summary>
    private void SetProgress(float productionProgress, int secondsLeft)
    {
        _productionBar.SetProgress(productionProgress);
        _productionBar.text = _producingAnimal.FormatProductionTimeLeft();
    }

    /// <summary>
    /// Only the feed category has these items. Feed can be dragged when any animal in the building
    /// is hungry, and collect when any is ready, not only the shown animal.
    /// </summary>
    protected virtual void UpdateStatus()
    {
        if(_currentCategory == ACTION_FEED) {
            _list.GetItem(ACTION_FEED).dragEnabled = _producingAnimal.building.HasHungryAnimal();
            _list.GetItem(ACTION_COLLECT).dragEnabled = _producingAnimal.building.HasReadyAnimal();
        }
    }

    /// <summary>
    /// Ray thickness is the dragged item's world width scaled by DEFAULT_HIT_RECT_FACTOR. Feed
    /// drags get an AnimalFeeder given this panel, and collect drags get an AnimalCollector, both
    /// for this animal's type.
    /// </summary>
    protected override void OnDragStart(DragObject item) {
        if(_currentCategory == ACTION_FEED) {
			bool isFeederAction = (item as ListItem).index == ACTION_FEED;
            float thickness = item.worldRect.width * DEFAULT_HIT_RECT_FACTOR;
			if (isFeederAction) {
                _swipe = new AnimalFeeder(this, _animal.GetType()){
                    raycastThickness = thickness
                };
            } else {
                _swipe = new AnimalCollector(_animal.GetType()) {
                    raycastThickness = thickness
                };
            }
        }
        base.OnDragStart(item);
    }

    /// <summary>
    /// While a swipe exists, each drag step returns its Update result instead of the base handling.
    /// </summary>
    protected override bool OnDrag(DragObject item) {
        if(_swipe != null) {
            return _swipe.Update();
        }
        return base.OnDrag(item);
    }

    protected override void OnDragEnd(DragObject item) {
        base.OnDragEnd(item);
        // A swipe that performed an action marks the drop done; clearing _swipe lets later drags
        // fall back to the base handling.
        if(_swipe != null && _swipe.actionPerformed) {
            item.dropResult = DragObject.DropResult.DROPPED;
        }
        _swipe = null;
    }

    /// <summary>
    /// Explains a blocked drag: the collect item reports no ready animals, and any other item
    /// reports no hungry ones.
    /// </summary>
    protected override void OnDragWhenDisabled(DragObject item) {
        if((item as ListItem).index == ACTION_COLLECT) {
            UIController.ShowToastMessage(Utils.GetLocalized("Panel.Animal.NoReadyAnimals"));
        } else {
            UIController.ShowToastMessage(Utils.GetLocalized("Panel.Animal.NoHungryAnimals"));            
        }
    }


    public RushButton rushButton {
        get { return _rushButton; }
    }
    /// <summary>
    /// Reads from the current animal, so ApplyObject must have run first.
    /// </summary>
    public ProductionController productionController {
        get { return _producingAnimal.productionController; }
    }
}
