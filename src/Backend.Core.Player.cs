using System;
using UnityEngine;
#if BACKEND_CS
using FullSerializer;
#endif

[Serializable]
public class Player : SerializableObject {

	public const int AVATAR_FAKE_FRIEND = -10;

	public const int AVATAR_DEFAULT = 0;

	public const int BASIC_AVATARS_COUNT = 17;

	public const int IOS = 0;

	public const int Android = 1;

#if BACKEND_CS
	[fsIgnore]
#endif
	public long roadsideShopIdLong {
		get {
			long roadsideShopId = 0;
			long.TryParse(this.roadsideShopId, out roadsideShopId);
			return roadsideShopId;
		}
	}

	public string id = string.Empty;

	public string roadsideShopId;

	public string localId = string.Empty;

	public string facebookId = string.Empty;

	public string gameCenterId = string.Empty;

	public string webPlayId = string.Empty;

	public string name = string.Empty;

	public short avatarIndex = 4;

	public int level;

	public int platform;

	public int localTimeOffset;

	public int networkTimeOffset;

	public long score;

	public long likes;

	public long medalScore;

	public long version;

	public bool banned;

	public bool modified;

#if BACKEND_CS
	[fsIgnore]
#endif
	public Sprite avatar;

	public string[] signatures;

	public Player () {
		platform = (Application.platform == RuntimePlatform.IPhonePlayer) ? IOS : Android;
	}

	public bool IsValid() {
		return !Utils.IsEmpty(id) && !Utils.IsEmpty(localId) && !Utils.IsEmpty(name);
	}

	public bool IsFakeFriend() {
		return id == "fakeFriend";
	}

	public void WriteState (ES2Writer writer) {
		writer.Write(id);
		writer.Write(localId);
		writer.Write(facebookId);
		writer.Write(name);
		writer.Write(roadsideShopIdLong);
		writer.Write(level);
		writer.Write(platform);
		writer.Write(localTimeOffset);
		writer.Write(networkTimeOffset);
		writer.Write(score);
		writer.Write(likes);
		writer.Write(medalScore);
		writer.Write(avatarIndex);
	}

	public void ReadState (StateReader reader) {
		id = reader.Read<string>();
		localId = reader.Read<string>();
		facebookId = reader.Read<string>();
		name = reader.Read<string>();
		roadsideShopId = reader.Read<long>().ToString();
		level = reader.Read<int>();
		platform = reader.Read<int>();
		localTimeOffset = reader.Read<int>();
		networkTimeOffset = reader.Read<int>();
		score = reader.ReadAfterVersion(1017, 0L);
		likes = reader.ReadAfterVersion(1021, 0L);
		medalScore = reader.ReadAfterVersion(1021, 0L);
		avatarIndex = reader.ReadAfterVersion(1141, (short) 0);
	}

	public override bool Equals (object obj) {
		if (obj is Player) {
			var o = obj as Player;
			return Utils.NullEquals(id, o.id);
		}
		return false;
	}

	public override int GetHashCode () {
		return id.GetHashCode() * 31;
	}

	public override string ToString() {
		return string.Format("Player {0}, id: {1}, localId: {2}, gamecenterId: {3}, facebookId: {4}, webPlayId: {5}, level: {6}, score: {7}, likes: {8}, banned: {9}, modified: {10}", name, id, localId, gameCenterId, facebookId, webPlayId, level, score, likes, banned, modified);
	}
}
