using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Singleton that owns four AudioSource layers on its own GameObject, one per Layer value, plus
/// per-source stacks of deferred play commands used to return to a looping sound after an
/// interruption.
/// </summary>
public class SoundManager : LazyMonoBehaviour
{
	private static readonly float DISPOSAL_TIMEOUT = 5f;
	private static readonly float BG_FADE_VOLUME = 0.15f;

	public static readonly bool DEBUG = false;

	/// <summary>
	/// Values index _layers and _volumeInterpolators directly, so adding a value means growing both
	/// arrays, which are sized 4.
	/// </summary>
	public enum Layer {
		BACKGROUND,
		FOREGROUND,
		ENVIRONMENT,	// including ambience
		UI
	}

	private static SoundManager _instance = null;

	private AudioLibrary _audioLibrary;

	// Sound layers
	private AudioSource[] _layers = new AudioSource[4];

	private ValueInterpolator[] _volumeInterpolators = new ValueInterpolator[4];

	// Mapping between a GameObject/AudioSource and a stack of play commands
	private Dictionary<int, Stack<Action>> _commandStacks = new Dictionary<int, Stack<Action>>();

	/// <summary>
	/// Reuses an object named "SoundManager" in the scene before creating one, so the lookup and
	/// Awake agree on a single instance.
	/// </summary>
	public static SoundManager instance {
		get {
			if (_instance == null) {
				GameObject go = GameObject.Find("SoundManager");
				if (go == null) {
					go = new GameObject("SoundManager");
				}
				_instance = go.GetOrAddComponent<SoundManager>();
			}
			return _instance;
		}
	}

	protected override void Awake()
	{
		// A second SoundManager destroys its whole GameObject, not just the component, so later
		// scenes never hold two sets of layers.
		if (_instance != null && _instance != this) {
			Destroy(this.gameObject);
			return;
		}

		_instance = this;
		_audioLibrary = this.gameObject.GetOrAddComponent<AudioLibrary>();
		if (_audioLibrary == null) {
			Debug.LogError(
				"There is no AudioLibrary attached to SoundManager object"
			);
		}
		// Layers must exist before OnGameInitialized or any Play call, since GetLayer indexes this
		// array without null checks.
		for (int i = 0; i < _layers.Length; i++) {
			_layers[i] = AddLayer();
		}
		DontDestroyOnLoad(gameObject);
		Events.Register(HandleEvent, GameEvent.Type.ANIMAL_FEED);
		base.Awake();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		Events.Unregister(HandleEvent, GameEvent.Type.ANIMAL_FEED);
	}

	private AudioSource AddLayer()
	{
		AudioSource audioSource = this.gameObject.AddComponent<AudioSource>();
		audioSource.dopplerLevel = 0f;
		audioSource.pitch = 1f;
		audioSource.volume = 1f;
		audioSource.minDistance = 1f;
		audioSource.maxDistance = 500f;
		audioSource.spatialBlend = 0f;
		audioSource.rolloffMode = AudioRolloffMode.Linear;

		return audioSource;
	}

	protected override void OnGameInitialized()
	{
		base.OnGameInitialized();
		var cameraController = CameraController.instance;
		cameraController.onZoomChanged += AdjustEnvironmentLayer;
		AdjustEnvironmentLayer(cameraController.zoom);
	}
	
	public void Play(string key)
	{
		Play(key, Layer.UI);
	}
	
	public void Play(string key, Layer layer, bool loop = false)
	{
		LoadClip(key, (clip) => {
			SoundData soundData = _audioLibrary.GetSoundData(key);
			if (soundData == null) {
				Debug.LogErrorFormat("No sound data found for key {0}", key);
				return;
			}

			// Ducks music to BG_FADE_VOLUME for the clip's length; RestoreBackground only brings
			// it back if the volume still equals that exact value.
			if (layer == Layer.FOREGROUND) {
				// Lower music. Will be restored immediately in a bit since this method returns
				// right away. Well for now.
				AudioSource bgAudioSource = GetLayer(Layer.BACKGROUND);
				if (bgAudioSource.volume > BG_FADE_VOLUME) {
					DoFade(Layer.BACKGROUND, BG_FADE_VOLUME, 0.5f);
				}

				InvokeScaled(RestoreBackground, clip.length);
			}

			// UI and FOREGROUND sounds play as one-shots, so they overlap whatever the layer is
			// already playing instead of replacing its clip.
			Play(clip, soundData, GetLayer(layer), loop,
				 layer == Layer.UI || layer == Layer.FOREGROUND);
		});
	}

	public void PlayMusic(bool fromIntro = false)
	{
		if(!fromIntro){
			Play("enterGameMusic", Layer.BACKGROUND, false);
		}
		// When both are queued, the non-looping intro plays first and the looping track is pushed
		// onto the stack, so it starts after the intro ends.
		Play("gameMusic", Layer.BACKGROUND, true);
	}

	public void PlayEnvironmentSound(string key)
	{
		// Stopping first means the new loop replaces the old one instead of being stacked behind
		// it.
		Stop(Layer.ENVIRONMENT);
		if (_audioLibrary.ContainsKey(key)) {
			Play(key, Layer.ENVIRONMENT, true);
		}
		else {
			Play("environment", Layer.ENVIRONMENT, true);
		}
	}

	public void SetVolume(float volume, Layer layer, float fadeTime = 0)
	{
		// Cancels any running fade so it cannot overwrite the volume set here.
		StopInterpolation(layer);
		if (fadeTime > 0) {
			DoFade(layer, volume, fadeTime);
		}
		else {
			GetLayer(layer).volume = volume;
		}
	}

	public void Stop(Layer layer)
	{
		GetLayer(layer).Stop();
	}

	public AudioSource Play(string key, GameObject gameObject, bool loop = false, bool oneShot = false)
	{
		if (gameObject.IsDestroyed()) {
			return null;
		}
		var audioSource = gameObject.GetOrAddComponent<AudioSource>();
		audioSource.playOnAwake = false;
		Play(key, audioSource, loop, oneShot);
		return audioSource;
	}

	public void Play(string key, AudioSource source, bool loop = false, bool oneShot = false)
	{
		if (source.IsDestroyed()) {
			return;
		}

		LoadClip(key, (clip) => {
			SoundData soundData = _audioLibrary.GetSoundData(key);
			if (soundData == null) {
				Debug.LogErrorFormat("No sound data found for key {0}", key);
				return;
			}

			Play(clip, soundData, source, loop, oneShot);
		});
	}
	
	/// <summary>
	/// The AudioSource added here is removed DISPOSAL_TIMEOUT seconds after the clip ends, and only
	/// if it is no longer playing; a source that started another sound is kept.
	/// </summary>
	public void PlayAndDispose(string key, GameObject obj)
	{
		if (obj.IsDestroyed()) {
			// Game object already destroyed. Not our problem.
			return;
		}
		LoadClip(key, (clip) => {
			var source = obj.GetOrAddComponent<AudioSource>();
			var soundData = _audioLibrary.GetSoundData(key);

			if (soundData == null) {
				Debug.LogErrorFormat("No sound data found for key {0}", key);
				return;
			}

			Play(clip, soundData, source, false, true);

			// Dispose of the AudioSource after the sound has played
			var timeout = clip.length + DISPOSAL_TIMEOUT;
			InvokeScaled(() => {
				if (!source.IsDestroyed() && !source.isPlaying) {
					Destroy(source);
				}
			}, timeout);
		});
	}

	private void Play(AudioClip clip, SoundData data, AudioSource source, bool loop, bool oneShot)
	{
		// Checked before the destroyed and null checks, so a muted source never queues anything.
		if (!CanPlaySounds(source)) {
			return;
		}

		if (source.IsDestroyed() || clip == null) {
			return;
		}

		var playCommand = CreatePlayCommand(clip, data, source, loop, oneShot);
		// OneShot sounds can always be player simultaneously with the audio source's
		// original sound (i.e. music or ambience sounds). Otherwise:
		if (source.isPlaying && !oneShot) {
			var commandStack = GetOrCreateCommandStack(source);

			// If the audio source is currently playing a looping audio stream
			// but the new sound is not meant to be looping, then stack
			// the current sound and play this sound instead. The stack
			// will be eventually popped to return to the loop.
			if (source.loop && !loop) {
				// The interrupted loop is pushed as a fresh command, so it restarts from the
				// beginning and with new random parameters when it resumes.
				var currentSoundData = GetSoundData(source.clip);
				if (currentSoundData != null) {
					commandStack.Push(CreatePlayCommand(source.clip, currentSoundData, source, true));
				}
				else {
					Debug.LogErrorFormat("Couldn't find sound data for clip {0}", source.clip.name);
				}
			}
			// Otherwise if the currently playing sound is not a looping sound, then
			// stack the new sound for later if it's supposed to be looping,
			// or else play it right away.
			else if (!source.loop) {
				// A non-looping sound over a non-looping one replaces it at once; only a new loop
				// waits its turn.
				if (loop) {
					commandStack.Push(playCommand);
					return;
				}
			}
		}
		playCommand.Invoke();
	}

	private Action CreatePlayCommand(AudioClip clip, SoundData data, AudioSource source, bool loop, bool oneShot = false)
	{
		return () => {
			if (source.IsDestroyed()) {
				return;
			}

			if (oneShot) {
				// One-shot sound effects never set the volume of the audio
				// source. We trust that the audio source already has the
				// appropriate volume set, unless the One-shot layer is played
				// (in which case the FX data is played).
				if (!IsLayerSource(source) && !source.loop) {
					ApplySoundParameters(source, data);
				}
				source.PlayOneShot(clip, data.randomVolume);
				// The clip is returned one second after its length, so overlapping one-shots do
				// not free it while it is still audible.
				InvokeScaled(() => {
					DisposeClip(clip);
				}, clip.length + 1);
			}
			else {
				ApplySoundParameters(source, data);
				// The previous clip is disposed only when it was not looping, because a looping
				// clip may still be referenced by a stacked command.
				if (!source.loop) {
					DisposeClip(source.clip);
				}
				source.clip = clip;
				source.loop = loop;
				source.Play();
				
				// Check whether the command stack has more commands to play after this one finished.
				if (!loop) {
					// Each non-looping play schedules a pop of the stack; with nothing stacked
					// this does nothing.
					InvokeScaled(() => {
						PlayFromStack(source);
					}, clip.length + 0.05f);		// Add a tiny delay to make it sound natural
				}
			}
		};
	}

	private bool CanPlaySounds(AudioSource source)
	{
		// Before initialization completes only the background, foreground and environment layers
		// may play, since settings are not yet readable.
		if (initPhase != LazyMonoBehaviour.Phase.DONE) {
			return source == GetLayer(Layer.BACKGROUND)
			    || source == GetLayer(Layer.FOREGROUND)
			    || source == GetLayer(Layer.ENVIRONMENT);
		}
		// Only the background layer follows the music setting; every other source, including
		// object sources, follows the sound setting.
		if (source == GetLayer(Layer.BACKGROUND))		return GameController.settings.musicEnabled;
		else											return GameController.settings.soundEnabled;
	}

	private bool IsLayerSource(AudioSource source)
	{
		return _layers.Contains(source);
	}

	private Stack<Action> GetOrCreateCommandStack(AudioSource source)
	{
		var instanceId = source.GetInstanceID();
		Stack<Action> commandStack = null;
		if (!_commandStacks.TryGetValue(instanceId, out commandStack)) {
			commandStack = new Stack<Action>();
			_commandStacks[instanceId] = commandStack;
		}
		return commandStack;
	}

	private bool HasCommandStack(AudioSource source)
	{
		var instanceId = source.GetInstanceID();
		return _commandStacks.ContainsKey(instanceId);
	}

	private void PlayFromStack(AudioSource source)
	{
		if (!CanPlaySounds(source)) {
			return;
		}
		var instanceId = source.GetInstanceID();
		Stack<Action> commandStack = null;
		if (_commandStacks.TryGetValue(instanceId, out commandStack)) {
			if (commandStack.Count > 0) {
				commandStack.Pop().Invoke();
				// An emptied stack is removed, so HasCommandStack reports only pending work.
				if (commandStack.Count == 0) {
					_commandStacks.Remove(instanceId);
				}
			}
		}
	}

	private void RestoreBackground()
	{
		// Restore music volume unless it was modified in the meantime
		AudioSource bgSource = GetLayer(Layer.BACKGROUND);
		// Exact float compare: any manual volume change or running fade cancels the restore.
		if (bgSource.clip != null && !IsChangingVolume(Layer.BACKGROUND) && bgSource.volume == BG_FADE_VOLUME) {
			SoundData data = _audioLibrary.GetSoundData(bgSource.clip.name);
			DoFade(Layer.BACKGROUND, data.randomVolume, 1f);
		}
	}

	private void DoFade(Layer layer, float fadeTo, float time)
	{
		StopInterpolation(layer);

		AudioSource audioLayer = GetLayer(layer);
		// Replaces the layer's interpolator; the previous one has already been stopped above.
		ValueInterpolator interpolator = new ValueInterpolator(new DecelerateInterpolator(), time);
		interpolator.Transform(new ValueInterpolator.NumberInterpolation(audioLayer.volume, fadeTo, (float v) => audioLayer.volume = v));
		_volumeInterpolators[(int)layer] = interpolator;
	}

	private void StopInterpolation(Layer layer)
	{
		int index = (int)layer;
		// Stop current transformation
		if (IsChangingVolume(layer)) {
			_volumeInterpolators[index].Stop();
		}
	}

	private bool IsChangingVolume(Layer layer)
	{
		int index = (int)layer;
		return _volumeInterpolators[index] != null && _volumeInterpolators[index].isTransforming;
	}

	private void AdjustEnvironmentLayer(float volumeFraction)
	{
		AudioSource envSource = GetLayer(Layer.ENVIRONMENT);
		if (envSource.clip != null) {
			SoundData data = GetSoundData(envSource.clip);
			if (data != null) {
				// Camera zoom maps linearly into the sound's volume range, e.g. min 0.2, max 0.6,
				// zoom 0.5 gives 0.2 + 0.4 * 0.5 = 0.4.
				float range = (data.volumeMax - data.volumeMin) * volumeFraction;
				envSource.volume = data.volumeMin + range;
			}
		}
	}
	
	public void StopSounds()
	{
		// Music sounds is left to play indefinitely
		
		// Stop Environment layer
		GetLayer(Layer.ENVIRONMENT).Stop();

		// Stop One-shot layers
		GetLayer(Layer.FOREGROUND).Stop();
		GetLayer(Layer.UI).Stop();
	}

	public void StopMusic()
	{
		GetLayer(Layer.BACKGROUND).Stop();
	}

	public void Stop(GameObject obj)
	{
		if (!obj.IsDestroyed()) Stop(obj.GetComponent<AudioSource>());
	}
	
	public void Stop(AudioSource source)
	{
		if (!source.IsDestroyed()) {
			source.Stop();
			DisposeClip(source.clip);
			source.clip = null;
			source.loop = false;
		}
	}
	
	public void SetMute(bool mute)
	{
		AudioListener.volume = mute ? 0 : 1;
	}

	private void DisposeClip(AudioClip clip)
	{
		if (DEBUG) {
			Destroy(clip);
		}
		else {
			ObjectPool.Dispose(clip);
		}
	}

	public bool ContainsKey(string key)
	{
		return _audioLibrary.ContainsKey(key);
	}

	private AudioSource GetLayer(Layer layer)
	{
		return _layers[(int)layer];
	}
	
	/// <summary>
	/// Also plays the sound.
	/// </summary>
	public void PlayClick()
	{
		Play("click", Layer.UI);
	}
	
	/// <summary>
	/// Also plays the sound.
	/// </summary>
	public void PlayFail()
	{
		Play("actionFail", Layer.UI);
	}
	
	/// <summary>
	/// Also plays the sound.
	/// </summary>
	public void PlayNotification()
	{
		Play("notification", Layer.FOREGROUND);
	}

	public void ReloadLibrary()
	{
		_audioLibrary.ReloadSounds();
	}
	
	public SoundData GetSoundData(AudioClip clip)
	{
		return GetSoundData(clip.name);
	}
	
	public SoundData GetSoundData(string key)
	{
		return _audioLibrary.GetSoundData(key);
	}

	private void ApplySoundParameters(AudioSource source, SoundData soundData)
	{
		source.dopplerLevel = 0f;
		source.pitch = UnityEngine.Random.Range(soundData.pitchMin, soundData.pitchMax);
		source.volume = soundData.randomVolume;
		source.minDistance = soundData.distanceMin;
		source.maxDistance = soundData.distanceMax;
		// Any distance range other than the defaults set in AddLayer (1 to 500) makes the sound
		// fully 3D.
		if (soundData.distanceMin != 1 || soundData.distanceMax != 500) {
			source.spatialBlend = 1;
		}
		else {
			source.spatialBlend = 0;
		}
		
		source.rolloffMode = AudioRolloffMode.Custom;
		source.SetCustomCurve(AudioSourceCurveType.CustomRolloff, DynamicResources.instance.soundRolloffCurve);
	}
	
	private void LoadClip(string key, Action<AudioClip> callback)
	{
		var soundData = _audioLibrary.GetSoundData(key);
		if (soundData == null) {
			Debug.LogWarning("No sound for key " + key);
			return;
		}
		if (DEBUG) {
			// Read clip from Streaming Assets folder on PC/Editor.
			StartCoroutine(LoadDebugClip(soundData, callback));
		}
		else {
			// Load clip from Streaming Assets folder on mobile platforms.
			// Note: file will be loaded/downloaded by the Downloader, so it's quick.
			string path = GetClipPath(soundData);
			
			// Remove ".wav" because we'll use the WWW class to load the final audio which is ".ogg" instead of ".wav"
			path = path.Substring(0, path.Length - 4);

			ObjectPool.GetObjectAsync(path, callback);
		}
	}

	private string GetClipPath(SoundData sound)
	{
		string path;
		// Variants are numbered from 1, e.g. "a/b.wav" with 3 variants becomes "a/b_2.wav"; a path
		// with more than one dot loses everything after the second dot.
		if (sound.variants > 1) {
			string suffix = "_" + UnityEngine.Random.Range(1, sound.variants + 1);
			var subpath = sound.filePath.Split('.');
			path = string.Format("{0}{1}.{2}", subpath[0], suffix, subpath[1]);
		}
		else {
			path = sound.filePath;
		}
		return path;
	}

	private IEnumerator LoadDebugClip(SoundData sound, Action<AudioClip> callback)
	{
		var url = LibraryReader.GetStreamingAssetsURL() + "/" + GetClipPath(sound);
		using (var www = new WWW(url)) {
			yield return www;
			if (www.error == null) {
				var audioClip = www.GetAudioClip(false);
				// The clip is named after the sound id so GetSoundData(clip) can find its data
				// later.
				audioClip.name = sound.id;
				callback(audioClip);
			}
			else {
				Debug.LogErrorFormat("Error loading clip at {0}", url);
			}
		}
	}

	private void HandleEvent(GameEvent ev)
	{
		switch (ev.type) {
			case GameEvent.Type.ANIMAL_FEED:
				Play("feeding");
				break;
		}
	}
}
