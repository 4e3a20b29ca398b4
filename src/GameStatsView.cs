using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

/// <summary>
/// A farm's statistics, one "name: value" line each; the object is the GameStats.
/// </summary>
public class GameStatsView : View {
	private Text _text;

	private void Awake() {
		_text = FindOrCreate<Text>("Text");
	}

	protected override void ApplyObject(object obj) {
		List<KeyValuePair<string, string>> stats = ((GameStats) obj).GetStatsForDisplay();
		_text.text = string.Join("\n", stats.Select(s => string.Format("{0}: {1}", s.Key, s.Value)).ToArray());
	}
}
