using System;
using UnityEngine;

/// <summary>
/// The farm's weather: each calendar day gets a weather type, drawn when the day is first seen
/// and saved with the farm. Its effects (a child of this object named after the type, for example
/// "Rain") are shown while weather effects are enabled in the settings.
/// </summary>
public class WeatherController : MonoBehaviour, SerializableObject
{
	/// <summary>
	/// Base of the weather types; the types' names name their sprites and effects.
	/// </summary>
	public abstract class WeatherType
	{
	}

	public class Sunny : WeatherType
	{
	}

	public class Cloudy : WeatherType
	{
	}

	public class Rain : WeatherType
	{
	}

	private static readonly Type[] TYPES = { typeof(Sunny), typeof(Cloudy), typeof(Rain) };

	private Type _currentWeather = typeof(Sunny);
	private DateTime _weatherDate = DateTime.MinValue;
	private bool _effectsEnabled = true;

	/// <summary>
	/// Today's weather type.
	/// </summary>
	public Type currentWeather
	{
		get
		{
			DateTime today = Utils.CurrentTime().Date;
			if (today != _weatherDate)
			{
				_weatherDate = today;
				_currentWeather = TYPES[UnityEngine.Random.Range(0, TYPES.Length)];
				RefreshEffects();
			}
			return _currentWeather;
		}
	}

	void Start()
	{
		RefreshEffects();
	}

	public void SetWeatherEffectsEnabled(bool enabled)
	{
		_effectsEnabled = enabled;
		RefreshEffects();
	}

	private void RefreshEffects()
	{
		foreach (Type type in TYPES)
		{
			Transform effect = transform.Find(type.Name);
			if (effect != null)
			{
				effect.gameObject.SetActive(_effectsEnabled && type == _currentWeather);
			}
		}
	}

	public void WriteState(ES2Writer writer)
	{
		writer.Write(_currentWeather.Name);
		writer.Write(_weatherDate.Ticks);
	}

	public void ReadState(StateReader reader)
	{
		string name = reader.Read<string>();
		_currentWeather = Array.Find(TYPES, t => t.Name == name) ?? typeof(Sunny);
		_weatherDate = new DateTime(reader.Read<long>());
		RefreshEffects();
	}
}
