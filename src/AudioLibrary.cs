/*
 * Loads sound definitions from a CSV through a LibraryReader component added in Awake, keeps the
 * resulting id-to-SoundData dictionary and answers lookups from it. After each load it notifies
 * OnSoundsReloaded subscribers and hands RunWhen an action that plays "enterGame".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AudioLibrary : Handler 
{
    [SerializeField] bool _streamingAssetsSounds = true;
    [SerializeField] string _csvPath = "Audio/SoundsData.csv";

    Dictionary<string, SoundData> _sounds;
    public System.Action OnSoundsReloaded;

    private LibraryReader _reader;

    protected void Awake()
    {
        _reader = gameObject.AddComponent<LibraryReader>();

        ReloadSounds();
    }

    public void ReloadSounds()
    {
        if (_streamingAssetsSounds)
        {
			if(Utils.DEBUG_MODE)
        		Debug.Log("===== LOADING SOUNDS");
            // If the file is missing or empty, the reader only logs a warning and never calls
            // UpdateSounds, so the previous dictionary stays.
            _reader.Load(_csvPath, UpdateSounds);
        }
    }

    public void UpdateSounds(Dictionary<string, SoundData> data)
    {
        _sounds = data;

        if (OnSoundsReloaded != null)
            OnSoundsReloaded();

        RunWhen(()=>
            {
                // GetInt yields 0 for a missing key, so a first run plays the sound; stored values
                // other than 0 or 1 skip it.
                int isOn = PlayerPrefs.GetInt("music");
                if (isOn == 0 || isOn == 1)
                    SoundManager.instance.Play("enterGame", SoundManager.Layer.FOREGROUND, false);
            },()=>
            {
                return ObjectPool.isInitialized;
            }, 0f);
		if(Utils.DEBUG_MODE)
        	Debug.Log("===== FINISHED LOADING SOUNDS");
    }

    /// <summary>
    /// Returns a sound data from the current library.
    /// It can be null if this sound is not registred.
    /// </summary>
    public SoundData GetSoundData(string key)
    {
        if (ContainsKey(key))
            return _sounds[key];
        return null;
    }

    public bool ContainsKey(string key)
    {
        // _sounds stays null until the first load finishes, so lookups report false rather than
        // throwing.
        return _sounds != null && _sounds.ContainsKey(key);
    }

    private void PlaySound(string name)
    {
       SoundManager.instance.Play(name);
    }
}
