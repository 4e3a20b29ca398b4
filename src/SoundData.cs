/*
 * Holds one parsed sound row: id, file path, pitch, volume and distance ranges, and a variant
 * count. All of these are fixed at construction and exposed read-only.
 */
using UnityEngine;
using System;
using System.Globalization;

public class SoundData
{
    private string _id;
    private string _filePath;

    private float _pitchMin;
    private float _pitchMax;

    private float _volumeMin;
    private float _volumeMax;

    private float _distanceMin;
    private float _distanceMax;

    private int _variants;

    public event System.Action<SoundData> AudioClipUpdated;

    public SoundData(string id, string filePath, string pitchMin, string pitchMax, string volumeMin, string volumeMax, string distanceMin, string distanceMax, string variants)
    {
        _id = id;
        _filePath = filePath;

        // Invariant culture makes "0.9" parse as 0.9 on every device locale. An empty or
        // non-numeric cell throws, and LibraryReader catches that per line, so only that row is
        // dropped.
        _pitchMin = (float)Convert.ToDouble(pitchMin, CultureInfo.InvariantCulture);
        _pitchMax = (float)Convert.ToDouble(pitchMax, CultureInfo.InvariantCulture);

        _volumeMin = (float)Convert.ToDouble(volumeMin, CultureInfo.InvariantCulture);
        _volumeMax = (float)Convert.ToDouble(volumeMax, CultureInfo.InvariantCulture);

        _distanceMin = (float)Convert.ToDouble(distanceMin, CultureInfo.InvariantCulture);
        _distanceMax = (float)Convert.ToDouble(distanceMax, CultureInfo.InvariantCulture);

        // Parsed without a culture and as an integer, so "3" gives 3 while "3.0" throws.
        _variants = Convert.ToInt32(variants);
    }

    public string id { get { return _id; } }
    public string filePath { get { return _filePath; } }

    public float pitchMin { get { return _pitchMin; } }
    public float pitchMax { get { return _pitchMax; } }

    public float volumeMin { get { return _volumeMin; } }
    public float volumeMax { get { return _volumeMax; } }

    public float distanceMin { get { return _distanceMin; } }
    public float distanceMax { get { return _distanceMax; } }

    public int variants { get { return _variants; } }

    /// <summary>
    /// Draws a new value on every read; a 0.5 to 1.0 range gives any float in between, both ends
    /// included.
    /// </summary>
    public float randomVolume { get { return UnityEngine.Random.Range(volumeMin, volumeMax); } }
}
