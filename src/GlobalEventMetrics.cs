using System;

/// <summary>
/// The player's competition medals. The medal leaderboard score packs them with the farm level:
/// gold * 10^9 + silver * 10^6 + bronze * 10^3 + level, so gold counts most.
/// </summary>
public class GlobalEventMetrics : SerializableObject
{
	public enum Medal
	{
		None,
		Bronze,
		Silver,
		Gold
	}

	private const long GOLD_FACTOR = 1000000000L;
	private const long SILVER_FACTOR = 1000000L;
	private const long BRONZE_FACTOR = 1000L;

	/// <summary>
	/// Ranks up to these numbers get a gold, silver or bronze medal.
	/// </summary>
	private const int GOLD_RANK = 1;
	private const int SILVER_RANK = 3;
	private const int BRONZE_RANK = 10;

	private static GlobalEventMetrics _instance;

	private int _gold;
	private int _silver;
	private int _bronze;
	private bool _requiresAttention;

	private GlobalEventMetrics()
	{
		GameSerializer.RegisterController(this);
	}

	public static GlobalEventMetrics instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GlobalEventMetrics();
			}
			return _instance;
		}
	}

	/// <summary>
	/// The medal leaderboard's id.
	/// </summary>
	public static string GetMedalLeaderboard()
	{
		return "medals";
	}

	/// <summary>
	/// The chest a medal is rewarded with.
	/// </summary>
	public static Type GetMedalReward(Medal medal)
	{
		switch (medal)
		{
			case Medal.Gold: return typeof(TreasureChestGold);
			case Medal.Silver: return typeof(TreasureChestSilver);
			default: return typeof(TreasureChestPurple);
		}
	}

	/// <summary>
	/// True while a medal arrived that the player has not looked at.
	/// </summary>
	public bool requiresAttention
	{
		get { return _requiresAttention; }
	}

	/// <summary>
	/// The player's medal score at the current farm level.
	/// </summary>
	public long myScore
	{
		get { return GetEncodedMedalsScore(GameController.farmLevel); }
	}

	public void OnAttentionPay()
	{
		_requiresAttention = false;
	}

	public Medal GetMedalForRank(int rank)
	{
		if (rank <= 0) return Medal.None;
		if (rank <= GOLD_RANK) return Medal.Gold;
		if (rank <= SILVER_RANK) return Medal.Silver;
		if (rank <= BRONZE_RANK) return Medal.Bronze;
		return Medal.None;
	}

	/// <summary>
	/// Gives the player a medal.
	/// </summary>
	public void AddMedal(Medal medal)
	{
		switch (medal)
		{
			case Medal.Gold: _gold++; break;
			case Medal.Silver: _silver++; break;
			case Medal.Bronze: _bronze++; break;
			default: return;
		}
		_requiresAttention = true;
		Events.Trigger(GameEvent.Type.MEDAL_GIVEN, medal);
	}

	public long GetEncodedMedalsScore(int level)
	{
		return _gold * GOLD_FACTOR + _silver * SILVER_FACTOR + _bronze * BRONZE_FACTOR + level;
	}

	public int DecodeLevel(long score)
	{
		return (int)(score % BRONZE_FACTOR);
	}

	public int DecodeBronzeMedals(long score)
	{
		return (int)(score % SILVER_FACTOR / BRONZE_FACTOR);
	}

	public int DecodeSilverMedals(long score)
	{
		return (int)(score % GOLD_FACTOR / SILVER_FACTOR);
	}

	public int DecodeGoldMedals(long score)
	{
		return (int)(score / GOLD_FACTOR);
	}

	public void WriteState(ES2Writer writer)
	{
		writer.Write(_gold);
		writer.Write(_silver);
		writer.Write(_bronze);
		writer.Write(_requiresAttention);
	}

	public void ReadState(StateReader reader)
	{
		_gold = reader.Read<int>();
		_silver = reader.Read<int>();
		_bronze = reader.Read<int>();
		_requiresAttention = reader.Read<bool>();
	}
}
