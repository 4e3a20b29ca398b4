using System;
using UnityEngine;
#if BACKEND_CS
using FullSerializer;
#endif

[Serializable]
public class RoadsideShopInfo : SerializableObject {
	public RoadShopItem cover;
	public Player player;
	public int size;

	public RoadsideShopInfo() { }

	public virtual void ReadState (StateReader reader) {
		cover = new RoadShopItem();
		cover.ReadState(reader);
		player = new Player();
		player.ReadState(reader);
		size = reader.Read<int>();
	}

	public virtual void WriteState (ES2Writer writer) {
		cover.WriteState(writer);
		player.WriteState(writer);
		writer.Write(size);
	}
}

public class RoadsideShopInternalPromoAd : RoadsideShopInfo {

	StoreInventory.InternalPromo _internalPromo;

	public RoadsideShopInternalPromoAd(StoreInventory.InternalPromo internalPromo) {
		this._internalPromo = internalPromo;
	}

	public StoreInventory.InternalPromo internalPromo {
		get { return _internalPromo; }
	}

	public override void ReadState(StateReader reader) { }

	public override void WriteState(ES2Writer writer) { }
}

public class RoadsideShopSocialAd : RoadsideShopInfo {

	PlayerPreferences.SocialLike _socialLike;

	public RoadsideShopSocialAd(PlayerPreferences.SocialLike socialLike) {
		this._socialLike = socialLike;
	}

	public PlayerPreferences.SocialLike socialLike {
		get { return _socialLike; }
	}

	public override void ReadState(StateReader reader) { }

	public override void WriteState(ES2Writer writer) { }
}
