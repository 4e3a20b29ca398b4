using System;
#if BACKEND_CS
using FullSerializer;
#endif

[Serializable]
public class RoadShopItem : SerializableObject {

	public int boxIndex;

	public string type;

	public int quantity;

	public int price;

	public int requiredLevel;

	public bool isSold;

	public bool isCover;

	public bool timedOut;

	public string id = string.Empty;

	public RoadShopItem() { }

	public RoadShopItem(ProductCount productCount, int price, bool isCover) {
		type = productCount.type.Name;
		quantity = productCount.count;
		requiredLevel = productCount.product.GetMinLevel();
		this.price = price;
		this.isCover = isCover;
	}

	public ProductCount GetProductToSell() {
		return new ProductCount(Type.GetType(type), quantity);
	}

	public ProductCount GetPrice() {
		return new ProductCount(new Coins(), price);
	}

	public Type GetProductType() {
		return Type.GetType(type);
	}

	public void WriteState (ES2Writer writer) {
		writer.Write(id);
		writer.Write(boxIndex);
		writer.Write(type);
		writer.Write(quantity);
		writer.Write(price);
		writer.Write(isSold);
		writer.Write(isCover);
		writer.Write(timedOut);
	}

	public void ReadState (StateReader reader) {
		id = reader.Read<string>();
		boxIndex = reader.Read<int>();
		type = reader.Read<string>();
		quantity = reader.Read<int>();
		price = reader.Read<int>();
		isSold = reader.Read<bool>();
		isCover = reader.Read<bool>();
		timedOut = reader.Read<bool>();
	}
}
