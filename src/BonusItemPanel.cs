/*
 * A world-space card panel for a received collectible. ApplyObject resets the reveal flags, fills
 * the title and subtitle and hides them, decorates the card, plays a scaling animation and loads a
 * glow effect. The panel button drives a two-step flow. The first press starts RevealCard, which
 * loads a reveal effect and rotates the card; its callback, OnCardRevealed, shows the texts. A
 * later press dismisses the panel. OnDismiss resets the flags and returns both particle objects to
 * the pool.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusItemPanel : WorldSpacePanel {

    private Button _panelButton;
    private Transform _itemSlot;
    private CollectibleListItem _collectibleListItem;
    private Transform _collectibleItemTransform;

    // Collectible Product on this panel.
    CollectibleProduct _cp;

    // Control bool, to avoid calling the Reveal method more than once.
    private bool _isRevealing;

    // Control bool, to change color and reveal card.
    private bool _revealed;

    // Animations
    private Animator _itemAnimator;

    // Particles
    private ParticleSystem _glowParticle;
    /// <summary>
    /// Both particle fields are set from async pool callbacks, so they may still be null when
    /// OnDismiss disposes them.
    /// </summary>
    private ParticleSystem _revealParticle;

    // Subtitle
    private Text _subtitle;

    public BonusItemPanel()
	{

	}

    
    protected override void Awake()
    {
        base.Awake();
        _title = transform.Find("Title").GetComponent<Text>();
        _subtitle = transform.Find("Subtitle").GetComponent<Text>();

        _itemSlot = transform.Find("ItemSlot").transform;
        
        _collectibleListItem = _itemSlot.GetComponentInChildren<CollectibleListItem>();
        _collectibleItemTransform = _itemSlot.Find("CollectibleListItem");

        _panelButton = transform.Find("Button").GetComponent<Button>();
        _panelButton.onClick.AddListener(() => { DoPanelButtonAction();
        });

        _itemAnimator = _itemSlot.GetComponent<Animator>();
    }

    protected override void ApplyObject(object obj)
    {
        _revealed = false;
        _isRevealing = false;

        _cp = (CollectibleProduct)obj;
        // The title reads "new card" while the stored count is below the target, and "unlocked"
        // once it reaches it. Its color comes from the collectible's type.
        _title.text = (_cp.GetStorageCount() < _cp.GetTarget() ? Utils.GetLocalized("UI.NewCard!") : Utils.GetLocalized("UI.Unlocked!"));
        _title.color = CollectibleListItem.GetColorFrameForType(_cp.GetType());

        if (_cp is BuildingCollectible)
        {
            _subtitle.text = string.Format(Utils.GetLocalized("BuildingCollectible.Description"), ((BuildingCollectible)_cp).GetUpgradeLevel());
        }
        else if(_cp is FishingRod)
        {
            // The value shown is the current rod level for this type plus one.
            _subtitle.text = Utils.GetLocalized("FishingRodCollectible.Description", FishingRegistry.instance.GetFishingRodLevel(_cp.GetType()) + 1);
        }
        else
        {
            _subtitle.text = CollectibleProduct.GetTypeCategoryDescription(_cp);
        }

        // Title and subtitle stay hidden until OnCardRevealed turns them on.
        _title.gameObject.SetActive(false);
        _subtitle.gameObject.SetActive(false);

        _collectibleListItem.transform.position = transform.position;

        _collectibleListItem.Decorate(_cp, false, false);
               
        // Play Item Scaling Animator
        _itemAnimator.Play("BonusItemScaling");
        
        //Start Glow Particle
        ObjectPool.GetObjectAsync<GameObject>("Prefabs/FX/" + _cp.GetCollectibleType() + "_Glow",
            (o) => {
                o.SetActive(true);
                o.transform.SetParent(transform, false);
                _glowParticle = o.GetComponent<ParticleSystem>();
            }, (o) => IsShowing());

        LockAppearance();

    }

    /// <summary>
    /// Before the reveal, repeated presses are ignored while the reveal is in progress; after the
    /// reveal, a press dismisses.
    /// </summary>
    private void DoPanelButtonAction()
    {
       
        if (!_revealed)
        {
            if(_isRevealing)
            {
                return;
            }
            RevealCard();
        }
        else
        {            
            Dismiss();
        }
    }

    private void RevealCard()
    {
        _isRevealing = true;
        ObjectPool.GetObjectAsync<GameObject>("Prefabs/FX/" + _cp.GetCollectibleType() + "_RevealGlow",
            (o) => {
                o.SetActive(true);
                o.transform.SetParent(transform, false);
                _revealParticle = o.GetComponent<ParticleSystem>();
                // The item animator is off while the card rotates and is turned back on in
                // OnCardRevealed.
                _itemAnimator.enabled = false;

               _collectibleListItem.Rotate(() => OnCardRevealed());

                SoundManager.instance.Play("cardReveal");
            }, (o) => IsShowing());
    }

    private void OnCardRevealed()
    {
        _revealed = true;
        _itemAnimator.enabled = true;
        _title.gameObject.SetActive(true);
        _subtitle.gameObject.SetActive(true);
        // Only an unlocked collectible adds a shake and an extra sound.
        if (_cp.IsUnlocked())
        {
            Shake();
            SoundManager.instance.Play("cardRevealUnlocked");
        }
    }

    protected override void OnDismiss()
    {
        base.OnDismiss();
        _collectibleListItem.Clean();
        _revealed = false;
        _isRevealing = false;
        ObjectPool.DisposeComponent(_glowParticle);
        _glowParticle = null;
        ObjectPool.DisposeComponent(_revealParticle);
        _revealParticle = null;
    }

    public override bool IsPriorityPanel()
    {
        return true;
    }
}
