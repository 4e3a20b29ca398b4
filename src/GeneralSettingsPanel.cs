using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.Events;
using VoxelBusters.NativePlugins;
#if EDITOR
using UnityEditor;
#endif

public class GeneralSettingsPanel : MonoBehaviour {

	Transform _content;

	Text _connectionsText;
	Text _settingsText;
	Text _infoText;

	CheckableButton _facebookLoginButton;
	Text _facebookLoginText;

	CheckableButton _gameCenterLoginButton;
	Text _gameCenterLoginText;

	CheckableButton _syranorLoginButton;
	GridLayoutGroup _connectionsLayout;

	CheckableButton _musicButton;
	Image _musicIcon;
	Text _musicText;

	CheckableButton _soundButton;
	Image _soundIcon;
	Text _soundText;

	Toggle _allowHideHUDToggle;
	Text _showHUDToggleText;

	Toggle _ecoModeToggle;
	Text _ecoModeToggleText;

	Toggle _showAnimalProductionCloudsToggle;
	Text _showAnimalProductionCloudsText;

	Toggle _weatherEffectsToggle;
	Text _snowParticlesText;

	Toggle _confirmGemsToggle;
	Text _confirmGemsText;

	Button _privacyPolicyButton;
	Text _privacyPolicyText;

	Button _termsOfServiceButton;
	Text _termsOfServiceText;

	Button _facebookButton;
	Button _instagramButton;
	Button _twitterButton;
	Button _redditButton;
	Button _discordButton;

	Button _contactUsButton;

	Button _restorePurchasesButton;
	Text _restorePurchasesText;

	Text _playerIDText;
	Button _copyPlayerIDButton;

	Text _gameVersion;

	Button _redeemButton;

	void Awake() {
		_content = transform.Find("ListView/Viewport/Content").transform;

		_connectionsText = _content.Find("ConnectionsLabel").GetComponentInChildren<Text>();
		_settingsText = _content.Find("SettingsLabel").GetComponentInChildren<Text>();
		_infoText = _content.Find("InfoLabel").GetComponentInChildren<Text>();

		_connectionsLayout = _content.Find("Connections").GetComponent<GridLayoutGroup>();

		_facebookLoginButton = _content.Find("Connections/FacebookButton").GetComponent<CheckableButton>();
		_facebookLoginText = _facebookLoginButton.GetComponentInChildren<Text>();

		_gameCenterLoginButton = _content.Find("Connections/GameCenterButton").GetComponent<CheckableButton>();
		_gameCenterLoginText = _gameCenterLoginButton.GetComponentInChildren<Text>();
		UIController.DisplaySprite($"play_games", _gameCenterLoginButton.transform.Find("Image").GetComponent<Image>());
		_gameCenterLoginText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.PlayGames");

		_syranorLoginButton = _content.Find("Connections/SyranorButton").GetComponent<CheckableButton>();
		PlayerManager.onSyranorLogin += RefreshSyranorButton;
		_syranorLoginButton.gameObject.SetActive(false);

		_musicButton = _content.Find("Settings/MusicButton").GetComponent<CheckableButton>();
		_musicIcon = _musicButton.transform.Find("Image").GetComponent<Image>();
		_musicText = _musicButton.GetComponentInChildren<Text>();

		_soundButton = _content.Find("Settings/SoundButton").GetComponent<CheckableButton>();
		_soundIcon = _soundButton.transform.Find("Image").GetComponent<Image>();
		_soundText = _soundButton.GetComponentInChildren<Text>();

		_allowHideHUDToggle = _content.Find("Settings/HUDToggle").GetComponent<Toggle>();
		_showHUDToggleText = _allowHideHUDToggle.GetComponentInChildren<Text>();

		_ecoModeToggle = _content.Find("Settings/EcoToggle").GetComponent<Toggle>();
		_ecoModeToggleText = _ecoModeToggle.GetComponentInChildren<Text>();

		_showAnimalProductionCloudsToggle = _content.Find("Settings/AnimalProductionCloudsToggle").GetComponent<Toggle>();
		_showAnimalProductionCloudsText = _showAnimalProductionCloudsToggle.GetComponentInChildren<Text>();

		_weatherEffectsToggle = _content.Find("Settings/SnowParticlesToggle").GetComponent<Toggle>();
		_snowParticlesText = _weatherEffectsToggle.GetComponentInChildren<Text>();

		_confirmGemsToggle = _content.Find("Settings/ConfirmGemsToggle").GetComponent<Toggle>();
		_confirmGemsText = _confirmGemsToggle.GetComponentInChildren<Text>();

		_restorePurchasesButton = _content.Find("Info/RestorePurchases").GetComponent<Button>();
		_restorePurchasesText = _restorePurchasesButton.GetComponentInChildren<Text>(true);

        _facebookLoginButton.onClick.SetListener(() => {
			FacebookLogin();
		});
        _gameCenterLoginButton.onClick.SetListener(() => {
            GameCenterClick();
        });
        _syranorLoginButton.onClick.SetListener(() => {
            SyranorClick();
        });
        _musicButton.onClick.SetListener(() => {
			ChangeMusicState();
		});
        _soundButton.onClick.SetListener(() => {
			ChangeSoundState();
		});

		_connectionsText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Panel.Settings.Connections");
		_settingsText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Panel.Settings.Title");
		_infoText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Info");
		_facebookLoginText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.FacebookLogin");


		_privacyPolicyButton = _content.Find("Info/PrivacyPolicy").GetComponent<Button>();
		_privacyPolicyText = _privacyPolicyButton.GetComponentInChildren<Text>(true);

		_termsOfServiceButton = _content.Find("Info/TermsOfService").GetComponent<Button>();
		_termsOfServiceText = _termsOfServiceButton.GetComponentInChildren<Text>(true);


		_showHUDToggleText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Panel.Settings.AllowToHideHUD");
		_allowHideHUDToggle.isOn = GameController.instance.canHideHUD;
		_allowHideHUDToggle.onValueChanged.AddListener((bool value) => {
			GameController.instance.canHideHUD = value;
		});

		_ecoModeToggleText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Panel.Settings.EcoMode");
		_ecoModeToggle.isOn = GameController.settings.ecoModeEnabled;
		_ecoModeToggle.onValueChanged.AddListener((bool value) => {
			SetEcoMode(value);
		});

		_showAnimalProductionCloudsText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Panel.Settings.ShowAnimalProductionClouds");
		_showAnimalProductionCloudsToggle.isOn = GameController.settings.showAnimalProductionClouds;
		_showAnimalProductionCloudsToggle.onValueChanged.AddListener((bool value) => {
			OnAnimalProductionCloudsStateChanged(value);
		});

		_snowParticlesText.text = Utils.GetLocalized("Panel.FarmersDiary.WeatherLabel");
		_weatherEffectsToggle.isOn = GameController.settings.weatherEffects;
		_weatherEffectsToggle.onValueChanged.AddListener((bool value) => {
			OnWeatherEffectsChange(value);
		});

        _confirmGemsText.text = Utils.GetLocalized("UI.ConfirmGems");
		_confirmGemsToggle.isOn = GameController.settings.gemsConfirmation;
		_confirmGemsToggle.onValueChanged.AddListener((bool value) => {
			OnGemsConfirmationChange(value);
		});

        _privacyPolicyButton.onClick.SetListener(()=> {
            AppHelper.OpenURL(Utils.PRIVACY_POLICY);
        });
		_privacyPolicyText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Panel.Settings.PrivacyPolicy");

        _termsOfServiceButton.onClick.SetListener(() => {
            AppHelper.OpenURL(Utils.TERMS_OF_SERVICE);
        });
		_termsOfServiceText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Panel.Settings.TermsOfService");

		_facebookButton = _content.Find("Info/Panel/Facebook").GetComponent<Button>();
		_instagramButton = _content.Find("Info/Panel/Instagram").GetComponent<Button>();
		_twitterButton = _content.Find("Info/Panel/Twitter").GetComponent<Button>();
		_redditButton = _content.Find("Info/Panel/Reddit").GetComponent<Button>();
		_discordButton = _content.Find("Info/Panel/Discord").GetComponent<Button>();
		_contactUsButton = _content.Find("Info/Panel/Contact").GetComponent<Button>();

        _facebookButton.onClick.SetListener(()=>{ Utils.OpenURL(Utils.FACEBOOK_PAGE); });
        _instagramButton.onClick.SetListener(() => { Utils.OpenURL(Utils.INSTAGRAM_PAGE); });
        _twitterButton.onClick.SetListener(() => { Utils.OpenURL(Utils.TWITTER_PAGE); });
        _redditButton.onClick.SetListener(() => { Utils.OpenURL(Utils.REDDIT_PAGE); });
        _discordButton.onClick.SetListener(() => { Utils.OpenURL(Utils.DISCORD_PAGE); });
        _contactUsButton.onClick.SetListener(()=> { Utils.SendEmail(false, null); });

        _restorePurchasesButton.onClick.SetListener(() => {
            GameController.store.RestorePurchases();
        });
		_restorePurchasesText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Panel.Settings.RestorePurchases");

		_playerIDText = _content.Find("Info/PlayerIDText").GetComponent<Text>();
		_gameVersion = _content.Find("Info/GameVersion").GetComponent<Text>();
		_copyPlayerIDButton = _content.Find("Info/CopyPlayerID").GetComponent<Button>();
		_copyPlayerIDButton.onClick.AddListener(()=> {
			OnCopyPlayerID();
		});

		_redeemButton = _content.Find("Info/RedeemButton").GetComponent<Button>();
		_redeemButton.GetComponentInChildren<Text>(true).text = Utils.GetLocalized("UI.RedeemCode");
		_redeemButton.onClick.SetListener(() => {
			UIController.instance.ShowRedeemCodePanel(GetComponentInParent<Panel>());
		});

		Button recoveryButton = _content.Find("Info/RecoverButton").GetComponent<Button>();
		recoveryButton.GetComponentInChildren<Text>(true).text = Utils.GetLocalized("UI.Recover");
		recoveryButton.onClick.SetListener(() => {
			UIController.instance.ShowRecoveryCodePanel(GetComponentInParent<Panel>());
		});
    }

	/// <summary>
	/// As there is not way to be notified of the Grid Layout rezising, this method gets called when the RectTransform receives dimension related changes
	/// </summary>
	void OnRectTransformDimensionsChange() {
		LayoutGrid();
	}

	void LayoutGrid() {
		if (_connectionsLayout == null) {
			_content = transform.Find("ListView/Viewport/Content");
			_connectionsLayout = _content.Find("Connections").GetComponent<GridLayoutGroup>();
		}
		//Fix the layout size for the items as it doesn't work autmatically with the resolution scalling
		var panelSize = (_content as RectTransform).rect;
		if (panelSize.width > 0) {
			var size = (panelSize.width - _connectionsLayout.padding.horizontal - _connectionsLayout.spacing.x * (_connectionsLayout.constraintCount - 1)) / _connectionsLayout.constraintCount;
			if (_connectionsLayout.cellSize.x != size) {
				_connectionsLayout.cellSize = new Vector2(size, _connectionsLayout.cellSize.y);
            }
        }
    }

	void OnEnable() {
		RefreshMusicLabel();
		RefreshSoundLabel();
		RefreshFacebookButton();
        RefreshSyranorButton(false);
        _gameCenterLoginButton.isChecked = GameController.playerManager.IsLoggedToGamingPlatform();

		_allowHideHUDToggle.isOn = GameController.instance.canHideHUD;
		_ecoModeToggle.isOn = GameController.settings.ecoModeEnabled;

		_playerIDText.text = string.Format("{0}: {1}", SmartLocalization.LanguageManager.Instance.GetTextValue("Panel.Settings.PlayerID"), GameController.playerManager.playerId);
        _gameVersion.text = string.Format("{0}: {1}", Utils.GetLocalized("Panel.Settings.GameVersion"), GameController.GetVersionString());

		LayoutGrid();
	}

    void OnDestroy() {
        PlayerManager.onSyranorLogin -= RefreshSyranorButton;
    }

	void FacebookLogin() {
        if (GameController.playerManager.facebook.isLoggedIn) {
            GameController.playerManager.facebook.Logout();
			_facebookLoginButton.isChecked = false;
		} else {
            GameController.playerManager.FacebookLogin((FacebookUser user) => {
                if (user != null) {
					_facebookLoginButton.isChecked = true;
				}
			});
		}
	}

    void GameCenterClick() {
        if (GameController.playerManager.IsLoggedToGamingPlatform()) {
            GameController.playerManager.GamingPlatformLogout();
            _gameCenterLoginButton.isChecked = false;
        } else {
            GameController.playerManager.GamingPlatformLogin((VoxelBusters.NativePlugins.LocalUser user) => {
                _gameCenterLoginButton.isChecked = GameController.playerManager.IsLoggedToGamingPlatform();
            },true);
        }
    }

    void SyranorClick() {
        var playerManager = GameController.playerManager;
        if (playerManager.IsLoggedInToWebPlay()) {
            UIController.instance.ShowGenericConfirmDialog("You won't be able to continue your game on web anymore. Are you sure?", "Logout", GetComponentInParent<Panel>(), (AlertDialog d) => {
                GameController.playerManager.WebPlayLogout();
                RefreshSyranorButton(false);
                return true;
            });
        } else {
            GameController.playerManager.WebPlayLogin();
        }
    }

    void RefreshSyranorButton(bool obj) {
        _syranorLoginButton.isChecked = GameController.playerManager.IsLoggedInToWebPlay();
    }

    void ChangeMusicState() {
		var value = !GameController.settings.musicEnabled;
		GameController.settings.musicEnabled = value;
		RefreshMusicLabel();
	}

	void ChangeSoundState() {
		var value = !GameController.settings.soundEnabled;
		GameController.settings.soundEnabled = value;
		RefreshSoundLabel();
	}

	void RefreshFacebookButton() {
		_facebookLoginButton.isChecked = GameController.playerManager.IsLoggedToFacebook();
    }

	void RefreshMusicLabel() {
		var on = GameController.settings.musicEnabled;
		_musicButton.isChecked = on;
		_musicText.text = string.Format("{0} {1}", Utils.GetLocalized("Panel.Settings.Music"), on == false ? Utils.GetLocalized("UI.Off") : Utils.GetLocalized("UI.On"));
		UIController.DisplaySprite("Music_" + (on == false ? "off" : "on"), _musicIcon);
	}

	void RefreshSoundLabel() {
		var on = GameController.settings.soundEnabled;
		_soundButton.isChecked = on;
		_soundText.text = string.Format("{0} {1}", Utils.GetLocalized("Panel.Settings.Sound"), on == false ? Utils.GetLocalized("UI.Off") : Utils.GetLocalized("UI.On"));
		UIController.DisplaySprite("Sound_" + (on == false ? "off" : "on"), _soundIcon);
	}

	void SetEcoMode(bool value) {
		GameController.settings.ecoModeEnabled = value;
    }

	void OnAnimalProductionCloudsStateChanged(bool state) {
        GameController.settings.showAnimalProductionClouds = state;
		Utils.ForEach(GameController.animals.Where((FarmAnimal a) => a is ProducingAnimal), (FarmAnimal a) => {
			(a as ProducingAnimal).RefreshProductionCloudState(state);
		});
	}

	void OnWeatherEffectsChange(bool state) {
		GameController.settings.weatherEffects = state;
    }

	void OnGemsConfirmationChange(bool state) {
		GameController.settings.gemsConfirmation = state;
	}

	void OnCopyPlayerID() {
		UniClipboard.SetText(GameController.playerManager.playerId);
	}
}
