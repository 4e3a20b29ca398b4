using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// This class allows to load a CSV file and gives access
/// to all values inside it.
/// 
/// Values inside the cells are seperated by a comma.
/// Lines that are beginning by '=' will be ignored.
/// </summary>
internal class LibraryReader : MonoBehaviour
{
    private Action<Dictionary<string, SoundData>> _onSoundsLoadedCallback;

    // -------------------------------------------
    /// <summary>
    /// Loads the sound data CSV file.
    /// </summary>
    // -------------------------------------------
    public void Load(string csvPath, Action<Dictionary<string, SoundData>> callback)
    {
        _onSoundsLoadedCallback = callback;

		if (Utils.DEBUG_MODE)
		{
			Debug.Log("Load for path: " + csvPath);
		}

		try 
		{
			// Only exceptions thrown while starting the coroutine are caught here; errors after
			// its first yield are not.
			StartCoroutine(GetSoundsData(csvPath, Read));
		}
		catch(Exception e)
		{
			Debug.LogException(e);
		}
    }

    // -------------------------------------------
    /// <summary>
    /// (IEnumerator) Gets dictionary of all sounds that are registred in the CSV file.
    /// </summary>
    // -------------------------------------------
    public IEnumerator GetSoundsData(string csvPath,Action<string> callback)
    {
        if (SoundManager.DEBUG)
        {
            csvPath = GetStreamingAssetsURL() + "/" + csvPath;
            WWW csvRequest = new WWW(csvPath);

            yield return csvRequest;

            string audioData = csvRequest.text;
            // On an empty or missing file the callback is never invoked, so the sound library
            // keeps its previous contents.
            if (audioData != string.Empty)
                callback(audioData);
            else
                Debug.LogWarning("There is no file at " + csvPath + " or this file is empty!");
            yield break;
        }

        //Cut off the '.csv' extension that unity need an extension only for othe files than '.csv'
        csvPath = csvPath.Substring(0, csvPath.Length - 4);
		if (Utils.DEBUG_MODE)
		{
			Debug.Log(csvPath);
		}
		//There no more '.csv' extension, Unity finnaly can load the file
		ResourceRequest request = Resources.LoadAsync<TextAsset>(csvPath);
        yield return request;
        TextAsset textAsset = request.asset as TextAsset;
        string csvText = textAsset != null ? textAsset.text : string.Empty;
        if (csvText != string.Empty)
            callback(csvText);
        else
            Debug.LogWarning("There is no file at " + csvPath + " or this file is empty!");
    }

    // -------------------------------------------
    /// <summary>
    /// Reads all sounds that are registred in the CSV file.
    /// </summary>
    // -------------------------------------------
    private void Read(string audioData)
    {
        Dictionary<string, SoundData> data = new Dictionary<string, SoundData>();
        try
        {
            // split the items into lines
            List<string> lines = Regex.Split(audioData, Environment.NewLine).ToList().Where(s => !string.IsNullOrEmpty(s) && !s.StartsWith("=")).ToList();
            // A header row matching this exact text is dropped; any other first line is parsed as
            // data and fails on conversion or column count.
            if(lines.Count>0 && lines[0] == "id,filePath,pitchMin,pitchMax,volumeMin,volumeMax,distanceMin,distanceMax,variants")
                lines.RemoveAt(0);
            foreach (string line in lines)
            {
                try
                {
                    var values = Regex.Split(line, ",");
                    if (IsValid(values))
                    {
                        // Duplicate ids are reported per line and the first definition is kept;
                        // later rows never replace it.
                        if (data.ContainsKey(values[0]))
                            throw new Exception("Key " + values[0] + " is already loaded!");

                        SoundData soundData = new SoundData(values[0], values[1], values[2], values[3], values[4], values[5], values[6], values[7], values[8]);
                        data.Add(values[0], soundData);
                    }
                }
                catch (Exception e)
                {
                    // One bad line only costs that entry; the rest of the file still loads.
                    Debug.LogWarning("Warning while decoding CSV line! " + e.Message);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Error while decoding CSV! " + e.Message);
        }

        // The callback runs even after a whole-file error, so listeners may receive an empty
        // dictionary.
        if (_onSoundsLoadedCallback != null)
            _onSoundsLoadedCallback(data);
    }

    // --------------------------------------------
    /// <summary>
    /// Check if there is a valid amount values of entries of a given line.
    /// </summary>
    // --------------------------------------------
    private static bool IsValid(string[] values)
    {
        // A wrong column count throws so the line is logged as a warning, while an empty id
        // silently skips the line.
        if (values.Length != 9)
            throw new Exception("Line have " + values.Length + " values instead of 9.");
        if (string.IsNullOrEmpty(values[0]))
            return false;
        return true;
    }

    // -------------------------------------------
    /// <summary>
    /// Returns the streaming assets URL text for Android.
    /// </summary>
    // -------------------------------------------
    public static string GetStreamingAssetsURL()
    {
        // This URL form points inside the Android APK, so the debug branch only resolves on
        // Android.
        return "jar:file://" + Application.dataPath + "!/assets/";
    }
}
