using System;
#if BACKEND_CS
using FullSerializer;
#endif

[Serializable]
public class GlobalEventInfo {

	public string eventType;

	public string startDate;

	public string endDate;

	public string bonusType;

	public float bonus;

	public int[] goals;

	public string leaderboard;

}
