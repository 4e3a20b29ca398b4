using System;
#if BACKEND_CS
using FullSerializer;
#endif

[Serializable]
public class PlayerRelationship {

	public const int TYPE_FOLLOWER = 0;

	public const int TYPE_FRIEND = 1;

	public const int TYPE_FACEBOOK_FRIEND = 2;

	public const int TYPE_FAKE_FRIEND = 3;

	public const int STATUS_ACCEPTED = 0;

	public const int STATUS_SENT = 1;

	public const int STATUS_RECEIVED = 2;

	public long id;

	public Player relatedPlayer;

	public int type;

	public int status;

	public string date;

	DateTime _parsedDate = DateTime.MinValue;

	public bool IsSent() {
		return status == STATUS_SENT;
	}

	public bool IsReceived() {
		return status == STATUS_RECEIVED;
	}

	public bool IsAccepted() {
		return status == STATUS_ACCEPTED;
	}

	public bool IsMutual() {
		return type == TYPE_FRIEND;
	}

	public DateTime time {
		get {
			if (_parsedDate == DateTime.MinValue && !Utils.IsEmpty(date)) {
				_parsedDate = Utils.ParseDateUtc(date);
			}
			return _parsedDate;
		}
	}
}
