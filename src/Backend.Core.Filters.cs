using System;
#if BACKEND_CS
using FullSerializer;
#endif

[Serializable]
public class InFilter {
	public string[] array;
	public string propertyName;
	public string[] projection;
}

[Serializable]
public class LeaderboardFilter : InFilter {
	public string leaderboard;
	public string[] playerIds;
}
