using System;
using System.Globalization;

/// <summary>
/// Reading the DURATION of limited store items.
/// </summary>
public partial class StoreInventory
{
	/// <summary>
	/// Reads a duration written as "start/end" with two dates (yyyy-MM-dd, optionally with
	/// HH:mm). An item with a single date runs from that date for one day.
	/// </summary>
	static void ParseDuration(string duration, out DateTime startTime, out DateTime endTime)
	{
		string[] parts = duration.Split('/');
		startTime = ParseDurationDate(parts[0]);
		endTime = parts.Length > 1 ? ParseDurationDate(parts[1]) : startTime.AddDays(1);
	}

	static DateTime ParseDurationDate(string text)
	{
		string[] formats = { "yyyy-MM-dd HH:mm", "yyyy-MM-dd" };
		return DateTime.ParseExact(text.Trim(), formats, CultureInfo.InvariantCulture, DateTimeStyles.None);
	}
}
