/*
 * Shows a modal choice between the device save and the cloud save, then passes the chosen side to
 * the game serializer. Awake finds the child widgets and wires their click handlers. ApplyObject
 * receives the cloud provider, fills both cards from their metadata and resets the selection.
 * Tapping a card enlarges it and enables the confirm button, and confirming calls
 * ResolveCloudConflict with that choice and dismisses the panel. The panel ignores taps outside
 * it, claims priority and refuses to be replaced, so the user has to pick a side.
 */
using UnityEngine;
using UnityEngine.UI;

public class CloudSaveConflictPanel : Panel
{
	private Button _localStateButton;
	private Button _cloudStateButton;
	private CheckableButton _confirmButton;
	private CloudSerializationProvider.ConflictResolution _currentResolution;
	private GameSerializer _serializer;
	private CloudSerializationProvider _provider;
	private Text _description;

	/// <summary>
	/// One scale animation per card, with index 0 for the local card and 1 for the cloud card, so a
	/// new animation can stop the last one on the same card.
	/// </summary>
	private TransformInterpolator[] _selectors = new TransformInterpolator[2];

	protected override void Awake()
	{
		base.Awake();

		_localStateButton = transform.Find("Wrapper/Content/LocalStateButton").GetComponent<Button>();
		_cloudStateButton = transform.Find("Wrapper/Content/CloudStateButton").GetComponent<Button>();
		_confirmButton = transform.Find("Wrapper/ConfirmButton").GetComponent<CheckableButton>();

		Utils.SetListener(_localStateButton.onClick, () => OnStateSelected(CloudSerializationProvider.ConflictResolution.Local));
		Utils.SetListener(_cloudStateButton.onClick, () => OnStateSelected(CloudSerializationProvider.ConflictResolution.Cloud));
		Utils.SetListener(_confirmButton.onClick, ConfirmSelection);
		dismissOutside = false;

		_description = transform.Find("Wrapper/Content/Text").GetComponent<Text>();
		_description.text = Utils.GetLocalized("Panel.CloudSave.Conflict");
	}

	protected override void ApplyObject(object obj)
	{
		// Confirm stays disabled until the user taps a card, even though _currentResolution
		// defaults to Local below.
		_confirmButton.interactable = false;
		_confirmButton.isChecked = false;

		// The provider's cloud metadata fills the second card, and the same provider is handed
		// back to the serializer on confirm.
		_provider = obj as CloudSerializationProvider;
		_serializer = GameController.serializer;

		DisplayMetadata(_localStateButton, _serializer.currentStateMetadata);
		DisplayMetadata(_cloudStateButton, _provider.cloudStateMetadata);

		// Passing false for both cards returns them to normal scale, undoing any enlargement left
		// from an earlier showing.
		AnimateSelection(0, _localStateButton, false);
		AnimateSelection(1, _cloudStateButton, false);
		_currentResolution = CloudSerializationProvider.ConflictResolution.Local;
	}

	void OnStateSelected(CloudSerializationProvider.ConflictResolution resolution)
	{
		_confirmButton.interactable = true;
		_confirmButton.isChecked = true;
		_confirmButton.GetComponent<ButtonTransitionAnimator>().SetPulseEnabled(true);

		// Only one card ends up enlarged. For example, Cloud gives the local card false (scale 1)
		// and the cloud card true (scale 1.2).
		AnimateSelection(0, _localStateButton, resolution == CloudSerializationProvider.ConflictResolution.Local);
		AnimateSelection(1, _cloudStateButton, resolution == CloudSerializationProvider.ConflictResolution.Cloud);
		_currentResolution = resolution;
	}

	private void AnimateSelection(int index, Button button, bool selected)
	{
		// Stops an unfinished animation on the same card so that two interpolators do not fight
		// over its scale.
		if (_selectors[index] != null && _selectors[index].isTransforming)
		{
			_selectors[index].Stop();
		}

		TransformInterpolator selector = new TransformInterpolator(button.transform, new DecelerateInterpolator(2), 0.5f);
		// A selected card grows to 1.2 times its size, and an unselected one returns to scale 1.
		selector.TransformScale(selected ? Vector3.one * 1.2f : Vector3.one, 0);
		_selectors[index] = selector;
	}

	private void DisplayMetadata(Button button, SavedStateMetadata metadata)
	{
		button.transform.Find("FarmName").GetComponent<Text>().text = metadata.farmName;
		var progressBar = button.transform.Find("FarmLevelIndicator/ProgressBar").GetComponent<ProgressBar>();
		progressBar.SetFormatter(new ProgressBar.SlashFormatter(progressBar));
		progressBar.maxValue = (int)metadata.experienceToNextLevel;
		progressBar.SetProgress((int)metadata.experience);
		button.transform.Find("FarmLevelIndicator/FarmLevel/LevelText").GetComponent<Text>().text = metadata.farmLevel.ToString();
		button.transform.Find("Date").GetComponent<Text>().text = metadata.lastPlay.ToString();
		// Resets the scale at once, before ApplyObject starts the deselect animations.
		button.transform.localScale = Vector3.one;
	}

	private void ConfirmSelection()
	{
		_serializer.ResolveCloudConflict(_currentResolution, _provider);
		Dismiss();
	}

	public override bool IsPriorityPanel()
	{
		return true;
	}

	public override bool CanReplace(Panel panel)
	{
		return false;
	}
}
