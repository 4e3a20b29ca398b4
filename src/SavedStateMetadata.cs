/*
 * Summary of a saved game (version, farm level, experience, farm name, last play time and player
 * ids) that describes a state without loading all of it. It is built from the running game, from
 * cloud key-value storage, from a state stream, or by merging a current and a cloud instance, and
 * is written back with Persist or WriteState. WriteState and ReadState must keep the same field
 * order; the version is not written but taken from the reader's header. An instance whose lastPlay
 * has zero ticks counts as empty.
 */
using System;
using VoxelBusters.NativePlugins;

public class SavedStateMetadata : SerializableObject
{
	/// <summary>
	/// Private, so instances come only from the static factories.
	/// </summary>
	private SavedStateMetadata()
	{
	}

	public static SavedStateMetadata fromKeyValueStorage(CloudServices storage) {
		var metadata = new SavedStateMetadata();
		metadata.version = (int)storage.GetLong ("version");
		metadata.farmLevel = (int)storage.GetLong ("farmLevel");
		metadata.experience = storage.GetLong ("experience");
		metadata.experienceToNextLevel = storage.GetLong ("experienceToNextLevel");
		metadata.farmName = storage.GetString ("farmName");
		// Math.Max turns a negative stored tick count into 0, which DateTime accepts and isEmpty
		// reports as empty.
		metadata.lastPlay = new DateTime(Math.Max(0, storage.GetLongSafe ("lastPlay")));
		metadata.lastResolvedStateTime = new DateTime(Math.Max(0, storage.GetLongSafe ("lastPlay")));
		metadata.playerId = storage.GetString ("playerId");
		metadata.localId = storage.GetString ("localId");
		return metadata;
	}

	public static SavedStateMetadata fromCurrentState() {
		// Before the state is loaded an all-default instance is returned, so isEmpty is true.
		if (LazyMonoBehaviour.isStateLoaded) {
			var serializer = GameController.serializer;
			var lastPlay = serializer == null ? DateTime.MinValue : serializer.lastSaveTime;
			// With no serializer or no save yet (DateTime.MinValue has 0 ticks) the current time
			// is used, so the result is never empty.
			if (lastPlay.Ticks == 0) {
				lastPlay = Utils.CurrentTime ();
			}
			var lastResolvedStateTime = DateTime.MinValue;
			var serializedState = serializer == null ? null : serializer.lastSavedStateMetadata;
			if (serializedState != null) {
				lastResolvedStateTime = serializedState.lastResolvedStateTime;
			}
			var metadata = new SavedStateMetadata();
			metadata.version = Utils.GetCurrentStateVersion();
			metadata.farmLevel = GameController.farmLevel;
			metadata.experience = GameController.farmLevelController.experience;
			metadata.experienceToNextLevel = GameController.farmLevelController.experienceForNextLevel;
			metadata.farmName = GameController.farmName;
			metadata.lastPlay = lastPlay;
			metadata.lastResolvedStateTime = lastResolvedStateTime;
			metadata.playerId = GameController.playerManager.playerId;
			metadata.localId = GameController.playerManager.localId;
			return metadata;
		} else {
			return new SavedStateMetadata ();
		}
	}

	public static SavedStateMetadata fromStateReader(StateReader reader) {
		var metadata = new SavedStateMetadata ();
		metadata.ReadState (reader);
		return metadata;
	}

	public static SavedStateMetadata MigrateCurrentToCloud(SavedStateMetadata current, SavedStateMetadata cloud) {
		var migrated = new SavedStateMetadata ();
		migrated.version = cloud.version;
		// Only the player and local ids come from the current instance; every other field is the
		// cloud's.
		migrated.playerId = current.playerId;
		migrated.localId = current.localId;
		migrated.farmLevel = cloud.farmLevel;
		migrated.experience = cloud.experience;
		migrated.experienceToNextLevel = cloud.experienceToNextLevel;
		migrated.farmName = cloud.farmName;
		migrated.lastPlay = cloud.lastPlay;
		migrated.lastResolvedStateTime = cloud.lastResolvedStateTime;
		return migrated;
	}

	public int version { get; private set; }
		
	public string playerId { get; private set; }
		
	public string localId { get; private set; }
		
	public int farmLevel { get; private set; }
		
	public long experience { get; private set; }
		
	public long experienceToNextLevel { get; private set; }
		
	public string farmName { get; private set; }
		
	public DateTime lastPlay { get; private set; }

	/// <summary>
	/// The only property with a public setter.
	/// </summary>
	public DateTime lastResolvedStateTime { get; set; }
		
	public bool isEmpty { get { return lastPlay.Ticks == 0; }}

	public void Persist(CloudServices storage) {
		storage.SetLong ("version", version);
		storage.SetString ("farmName", farmName);
		storage.SetLong ("farmLevel", farmLevel);
		storage.SetLong ("experience", experience);
		storage.SetLong ("experienceToNextLevel", experienceToNextLevel);
		storage.SetLongSafe ("lastPlay", lastPlay.Ticks);
		storage.SetString ("playerId", playerId);
		storage.SetString ("localId", localId);
	}

	public void WriteState(ES2Writer writer) {
		writer.Write (farmName);
		writer.Write (farmLevel);
		writer.Write (experience);
		writer.Write (experienceToNextLevel);
		writer.Write (lastPlay.Ticks);
		writer.Write (playerId);
		writer.Write (localId);
		// later added fields
		writer.Write (lastResolvedStateTime.Ticks);
	}

	public void ReadState(StateReader reader) {
		version = reader.stateVersion;
		farmName = reader.Read<string> ();
		farmLevel = reader.Read<int> ();
		experience = reader.Read<long> ();
		experienceToNextLevel = reader.Read<long> ();
		lastPlay = new DateTime(reader.Read<long> ());
		playerId = reader.Read<string> ();
		localId = reader.Read<string> ();
		// later added fields
		lastResolvedStateTime = new DateTime(reader.ReadAfterVersion<long> (1010, 0));
	}
}
