using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Progress bar drawn as a button with an icon ("Image" child), e.g. a pet's status bars.
/// </summary>
public class ProgressButton : ProgressBar {
	private Image _image;

	protected override void Awake() {
		base.Awake();
		Transform image = transform.Find("Image");
		_image = image != null ? image.GetComponent<Image>() : gameObject.GetOrAddComponent<Image>();
	}

	public Image image {
		get { return _image; }
	}
}
