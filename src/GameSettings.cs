/*
 * Holds the player's preference toggles and language, and persists them. Awake registers the
 * component with GameSerializer as a non-transient controller and takes the language already
 * loaded by LanguageManager. Most setters apply their effect right away (music, frame rate,
 * weather, language) and then call GameSerializer.TriggerSave. ReadState must read values in the
 * same order that WriteState writes them, with version-gated defaults for fields added later. The
 * imperial unit flag is never stored; it is recomputed from the device locale each time the
 * language is set.
 */
using UnityEngine;
using SmartLocalization;

public class GameSettings : LazyMonoBehaviour, SerializableObject {
	private bool _ecoModeEnabled;
	private	bool _gemsConfirmation;
	private bool _imperialUnitSystem;
	private bool _musicEnabled = true;
	private	bool _soundEnabled = true;
	private bool _showAnimalProductionClouds = true;
	private	bool _weatherEffects = true;
	private string _languageCode = "en";
	private bool _gamingPlatformEnabled = true;

	protected override void Awake () {
		base.Awake ();

		GameSerializer.RegisterController (this, isTransient: false);
		SetLanguageCode (LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
	}

	/// <summary>
	/// Besides storing the code, this recomputes the unit system from the device locale: "en_US"
	/// lowercases to "en_us" and gives imperial, while "en-GB" or an empty locale gives metric. The
	/// language is changed only when it differs from the one already loaded.
	/// </summary>
	private void SetLanguageCode (string code) {
		_languageCode = code;
		string locale = Utils.GetCurrentLocale ();
		_imperialUnitSystem = !Utils.IsEmpty(locale) && 
			(locale.ToLower().Equals("en-us") || locale.ToLower().Equals("en_us"));
		if (code != LanguageManager.Instance.CurrentlyLoadedCulture.languageCode) {
			LanguageManager.Instance.ChangeLanguage (code);
		}
	}

	public bool musicEnabled {
		get { return _musicEnabled; }
		set {
			_musicEnabled = value;
			Events.Trigger(GameEvent.Type.SOUND_STATE_CHANGED, null);
			if (_musicEnabled) {
				SoundManager.instance.PlayMusic(false);
			} else {
				SoundManager.instance.StopMusic();
			}
			// Music is stored in PlayerPrefs as 1 for on and 2 for off.
			PlayerPrefs.SetInt ("music", value ? 1 : 2);
			PlayerPrefs.Save ();
			GameSerializer.TriggerSave();
		}
	}

	public bool soundEnabled {
		get { return _soundEnabled; }
		set {
			_soundEnabled = value;
			Events.Trigger(GameEvent.Type.SOUND_STATE_CHANGED, null);
			if (!_soundEnabled) {
				SoundManager.instance.StopSounds();
			}
			GameSerializer.TriggerSave();
		}
	}

	public bool ecoModeEnabled {
		get { return _ecoModeEnabled; }
		set {
			_ecoModeEnabled = value;
			int targetFrameRate = 60;
			// Eco mode gives 30 fps with vSyncCount 2; otherwise 60 fps with vSyncCount 1.
			Application.targetFrameRate = _ecoModeEnabled ? 30 : targetFrameRate;
			QualitySettings.vSyncCount = _ecoModeEnabled ? 2 : 1; // cap max fps to 30
				
			GameSerializer.TriggerSave();
		}
	}

	public bool showAnimalProductionClouds {
		get { return _showAnimalProductionClouds; }
		set {
			_showAnimalProductionClouds = value;
			GameSerializer.TriggerSave ();
		}
	}

	public bool weatherEffects {
		get { return _weatherEffects; }
		set {
			_weatherEffects = value;
			GameController.weatherController.SetWeatherEffectsEnabled(_weatherEffects);
			GameSerializer.TriggerSave ();
		}
	}

	public bool gemsConfirmation {
		get { return _gemsConfirmation; }
		set {
			_gemsConfirmation = value;
			GameSerializer.TriggerSave ();
		}
	}
	public string languageCode {
		get { return _languageCode; }
		set {
			SetLanguageCode (value);

			// Outside language selection, the language still changes for this session, but nothing
			// is saved.
			if (Utils.ALLOW_LANGUAGE_SELECT) {
				PlayerPrefs.SetString ("language", value);
				PlayerPrefs.Save ();
				GameSerializer.TriggerSave ();
			}
		}
	}

	public bool gamingPlatformEnabled {
		get { return _gamingPlatformEnabled; }
		set { _gamingPlatformEnabled = value; }
	}

	public bool imperialUnitSystem {
		get { return _imperialUnitSystem; }
	}

	public void ReadState (StateReader reader) {
		_musicEnabled = reader.Read<bool>();
		_soundEnabled = reader.Read<bool>();
		// The eco mode and weather values go through their property setters, so the frame rate and
		// weather controller match the loaded state; the other fields are assigned directly,
		// without side effects.
		ecoModeEnabled = reader.Read<bool>();
		_showAnimalProductionClouds = reader.ReadAfterVersion<bool>(104, true);
		// The language is always read to keep the stream position aligned, even when language
		// selection is off and the value is dropped.
		string language = reader.ReadAfterVersion<string>(1011, "en");
		if (Utils.ALLOW_LANGUAGE_SELECT) {
			SetLanguageCode (language);
		}
		bool weather = reader.ReadAfterVersion<bool>(1028, true);
		// A saved "off" from a state version older than 1141 is reset to on.
		if (!weather && reader.stateVersion < 1141) {
			weather = true;
		}
		weatherEffects = weather;
		_gamingPlatformEnabled = reader.ReadAfterVersion<bool> (1033, true);
		_gemsConfirmation = reader.ReadAfterVersion<bool>(1145, false);
	}

	public void WriteState (ES2Writer writer) {
		writer.Write(_musicEnabled);
		writer.Write(_soundEnabled);
		writer.Write(_ecoModeEnabled);
		writer.Write(_showAnimalProductionClouds);
		writer.Write(_languageCode);
		writer.Write(_weatherEffects);
		writer.Write(_gamingPlatformEnabled);
		writer.Write(_gemsConfirmation);
	}
}
