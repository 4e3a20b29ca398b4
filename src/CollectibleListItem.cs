/*
 * Shows one collectible as a card in a list. Decorate fills either the locked back face or the
 * revealed face with a sprite, name, level, type label and progress bar. Rotate plays a
 * flip-and-grow animation that switches to the revealed face halfway through. Progress bar values
 * are storage counts scaled by VISUAL_MULTIPLIER; when asked to animate, the bar starts one item
 * short and the indicator animates the rest after a short delay. Clean and OnDisable stop pending
 * animations, so a row can be reused or hidden without stale callbacks.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectibleListItem : ListItem {
	/// <summary>
	/// Converts item counts into bar units. The same factor goes to the bar's maximum, its
	/// formatter and ProductCount, so a target of 5 gives a bar maximum of 50.
	/// </summary>
	public static readonly int VISUAL_MULTIPLIER = 10;

	protected CollectibleProduct _cp;
	public bool paintCompleted {
		get;
		set;
	}

	private CollectibleItemIndicator _indicator;
	private TransformInterpolator _reveal;
	private TransformInterpolator _move;
	private ToggleBar _levelPanel;
	private Image _progressBarFrame;
	private bool _revealed = false;

	public void Rotate(System.Action callback = null) {
		_reveal = new TransformInterpolator(transform, new BounceInterpolator(), 0.4f);
		// Once the turn passes its midpoint, Decorate runs only once because it sets _revealed,
		// and the local Euler angles are negated on each later step.
		_reveal.onTransformationStep = delegate (float progress) {
			if(progress >= .5f) {
				if(!_revealed) {
					Decorate(_cp, true, true);
				}

				transform.localEulerAngles *= -1;
			}
		};
		_reveal.onTransformationEnd = callback;
		_reveal.Transform(transform.position, Quaternion.Euler(0, 90, 0), transform.localScale * 1.3f);

		// A second interpolator runs alongside the turn and moves the card to its parent's origin.
		_move = new TransformInterpolator(transform, new AccelerateInterpolator(2), 0.4f);
		_move.TransformLocalPosition(Vector3.zero);
	}

	void OnDisable() {
		Utils.StopNull(_reveal);
		Utils.StopNull(_move);
	}

	public virtual void Decorate(CollectibleProduct cp, bool revealed = false, bool animateProgress = false) {
		_revealed = revealed;
		_cp = cp;

		transform.localScale = Vector3.one;
		// Only FishingRod cards show completion colours and keep the progress bar visible once
		// unlocked.
		paintCompleted = cp is FishingRod;

		Image locked = GetCachedComponent<Image>("Locked");
		Image unlockedBack = GetCachedComponent<Image>("Unlocked/Bg");
		_indicator = GetCachedComponent<CollectibleItemIndicator>("Unlocked/ProgressIndicator");

		locked.gameObject.SetActive(!revealed);
		GetCachedComponent<Transform>("Unlocked").gameObject.SetActive(revealed);

		if(revealed) {
			CollectibleProduct.COLLECTIBLE_TYPE type = _cp.GetCollectibleType();

			UIController.DisplaySprite(type.ToString(), unlockedBack);
			_cp.DisplaySprite(GetCachedComponent<Image>("Unlocked/Card/Image"));
			GetCachedComponent<Text>("Unlocked/Card/Name").text = _cp.GetName();

			_indicator.progressBar.maxValue = _cp.GetTarget() * VISUAL_MULTIPLIER;
			_indicator.progressBar.SetFormatter(new ProgressBar.SlashFormatter(_indicator.progressBar,VISUAL_MULTIPLIER));

			// Lazy read
			if(_progressBarFrame == null) {
				_progressBarFrame = indicator.transform.Find("ProgressBarFrame").GetComponent<Image>();
			}

			bool completed = _cp.GetStorageCount() >= _cp.GetTarget();
			if(completed && paintCompleted) {
				indicator.progressBar.SetContentImageColor(Colors.POSITIVE_BUTTON_DARK);
				_progressBarFrame.color = Colors.POSITIVE_BUTTON;
			}else{
				indicator.progressBar.SetContentImageColor(GetColorForType(cp.GetType()));
				_progressBarFrame.color = GetColorFrameForType(cp.GetType());
			}

			// The frame and bar stay visible while the card is still locked; once it is unlocked
			// they show only for paintCompleted cards.
			_progressBarFrame.gameObject.SetActive(!cp.IsUnlocked() || paintCompleted);

			if(animateProgress) {
				// The bar starts one item short and AnimateProgress fills the last step after 0.1
				// s; with a storage count of 3 the bar starts at 20. CancelInvoke stops an earlier
				// call from stacking when Decorate runs again.
				_indicator.progressBar.SetProgress((_cp.GetStorageCount() - 1) * VISUAL_MULTIPLIER);
				CancelInvoke(AnimateProgress);
				Invoke(AnimateProgress, 0.1f);
			}else{
				_indicator.progressBar.SetProgress(_cp.GetStorageCount() * VISUAL_MULTIPLIER);
			}

			_indicator.progressBar.gameObject.SetActive(!_cp.IsUnlocked() || paintCompleted);

			_levelPanel = GetCachedComponent<ToggleBar>("Unlocked/Card/LevelPanel");
			if(_levelPanel) {
				if(cp is BuildingCollectible) {
					_levelPanel.gameObject.SetActive(true);
					_levelPanel.SetLevelActive(((BuildingCollectible)_cp).GetUpgradeLevel());
				} else {
					_levelPanel.gameObject.SetActive(false);
				}
			}

			Transform collectibleType = GetCachedComponent<Transform>("Unlocked/Class");
			if(_cp is FishingRod) {
				collectibleType.gameObject.SetActive(true);
				Text collectibleTypeText = GetCachedComponent<Text>("Unlocked/Class/Label").GetComponent<Text>();
				collectibleTypeText.color = GetColorFrameForType(_cp.GetType());
				collectibleTypeText.text = _cp.GetCollectibleTypeName().ToUpperInvariant();
			} else if(collectibleType) {
				collectibleType.gameObject.SetActive(false);
			}
		} else {
			UIController.DisplaySprite(_cp.GetCollectibleType().ToString() + "_reverse", locked);

			onTooltip = null;
		}
	}

	private void AnimateProgress() {
		_indicator.Animate(new ProductCount(_cp, VISUAL_MULTIPLIER));
	}

	/// <summary>
	/// Common is checked before rare, and any type deriving from neither falls back to the unique
	/// colour.
	/// </summary>
	public static Color GetColorForType(System.Type type) {
		if(typeof(CollectibleCommon).IsAssignableFrom(type)) {
			return Colors.COLLECTIBLE_COMMON;
		}

		if(typeof(CollectibleRare).IsAssignableFrom(type)) {
			return Colors.COLLECTIBLE_RARE;
		}

		return Colors.COLLECTIBLE_UNIQUE;
	}

	public static Color GetColorFrameForType(System.Type type) {
		if(typeof(CollectibleCommon).IsAssignableFrom(type)) {
			return Colors.COLLECTIBLE_COMMON_FRAME;
		}

		if(typeof(CollectibleRare).IsAssignableFrom(type)) {
			return Colors.COLLECTIBLE_RARE_FRAME;
		}

		return Colors.COLLECTIBLE_UNIQUE_FRAME;
	}

	public CollectibleItemIndicator indicator {
		get {
			return _indicator;
		}
	}

	public void Clean() {
		CancelInvoke(AnimateProgress);
		_indicator.StopAnimation();
	}
}
