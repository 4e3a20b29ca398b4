/// <summary>
/// Holds one roadside shop slot, made up of an optional sale item and an extender flag, and saves
/// the item behind a flag that marks it as null.
/// </summary>
public class ShopBox : SerializableObject {
	public RoadShopItem item;
	public bool isExtender;

	public ShopBox() {
	}

	public ShopBox(RoadShopItem item) {
		this.item = item;
	}

	public bool isEmpty {
		get { return item == null || Utils.IsEmpty(item.type); }
	}
    public void WriteState(ES2Writer writer)
    {
        // The flag is written first so that ReadState knows whether item data follows.
        writer.Write(item == null);
        if (item != null) item.WriteState(writer);
    }
    public void ReadState(StateReader reader)
    {
        bool isNull = reader.Read<bool>();
        if (!isNull) {
            item = new RoadShopItem();
            item.ReadState(reader);
        }
    }
}
