using System;
#if BACKEND_CS
using FullSerializer;
#endif

[Serializable]
public class RoadsideShopRequest {

	public Player seller;

	public RoadShopItem item;

	public RoadsideShopRequest() {}

	public RoadsideShopRequest(Player seller, RoadShopItem item) {
		this.seller = seller;
		this.item = item;
	}
}
