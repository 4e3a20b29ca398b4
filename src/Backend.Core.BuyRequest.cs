using System;
#if BACKEND_CS
using FullSerializer;
#endif

[Serializable]
public class BuyRequest : RoadsideShopRequest {

	public Player buyer;

	public BuyRequest() {}

	public BuyRequest(Player buyer, Player seller, RoadShopItem item) : base(seller, item) {
		this.buyer = buyer;
	}
}
