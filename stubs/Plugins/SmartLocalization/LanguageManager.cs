// Replacement of the SmartLocalization plugin: loads the language files from Resources/Localization and answers text keys in the current language.
using System.Collections.Generic;
using UnityEngine;

namespace SmartLocalization
{
	/// <summary>
	/// The current language and its texts. Resources/Localization/Languages.txt lists the supported
	/// languages, one `code|English name|native name` a line; each has a file
	/// Resources/Localization/Language_&lt;code&gt;.txt of `key=value` lines (`\n` in a value is a
	/// line break, lines starting with # are comments). English is loaded first.
	/// </summary>
	public class LanguageManager
	{
		private const string DEFAULT_LANGUAGE = "en";
		private const string RESOURCE_FOLDER = "Localization/";

		private static LanguageManager _instance;

		private readonly List<SmartCultureInfo> _supportedLanguages = new List<SmartCultureInfo>();
		private Dictionary<string, string> _texts = new Dictionary<string, string>();
		private SmartCultureInfo _currentCulture;

		public static LanguageManager Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new LanguageManager();
				}
				return _instance;
			}
		}

		private LanguageManager()
		{
			TextAsset list = Resources.Load<TextAsset>(RESOURCE_FOLDER + "Languages");
			foreach (string line in SplitLines(list.text))
			{
				string[] parts = line.Split('|');
				_supportedLanguages.Add(new SmartCultureInfo(parts[0].Trim(), parts[1].Trim(), parts[2].Trim()));
			}
			ChangeLanguage(DEFAULT_LANGUAGE);
		}

		public SmartCultureInfo CurrentlyLoadedCulture
		{
			get { return _currentCulture; }
		}

		public List<SmartCultureInfo> GetSupportedLanguages()
		{
			return new List<SmartCultureInfo>(_supportedLanguages);
		}

		/// <summary>The supported language with this code, or null.</summary>
		public SmartCultureInfo GetCultureInfo(string languageCode)
		{
			return _supportedLanguages.Find(c => c.languageCode == languageCode);
		}

		/// <summary>
		/// Loads the texts of a supported language; an unsupported code leaves the current language.
		/// </summary>
		public void ChangeLanguage(string languageCode)
		{
			SmartCultureInfo culture = GetCultureInfo(languageCode);
			if (culture == null)
			{
				Debug.LogError("LanguageManager: language not supported: " + languageCode);
				return;
			}
			TextAsset file = Resources.Load<TextAsset>(RESOURCE_FOLDER + "Language_" + languageCode);
			var texts = new Dictionary<string, string>();
			foreach (string line in SplitLines(file.text))
			{
				int separator = line.IndexOf('=');
				if (separator <= 0)
					continue;
				texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Replace("\\n", "\n");
			}
			_texts = texts;
			_currentCulture = culture;
		}

		public bool HasKey(string key)
		{
			return key != null && _texts.ContainsKey(key);
		}

		/// <summary>
		/// The text of a key in the current language; an empty string (and a logged warning) when
		/// the language has no such key, as the callers test for an empty result.
		/// </summary>
		public string GetTextValue(string key)
		{
			string value;
			if (key != null && _texts.TryGetValue(key, out value))
				return value;
			Debug.LogWarning("LanguageManager: no text for key " + key);
			return string.Empty;
		}

		private static IEnumerable<string> SplitLines(string text)
		{
			foreach (string raw in text.Split('\n'))
			{
				string line = raw.TrimEnd('\r');
				if (line.Trim().Length == 0 || line.StartsWith("#"))
					continue;
				yield return line;
			}
		}
	}
}
