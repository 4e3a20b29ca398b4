/*
 * Holds the wanted products as a list of product counts and saves them as their number followed by
 * each type name and count, the order ReadState reads them back in.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A buyer's order: the products wanted, paid with their sell price and experience on delivery.
/// </summary>
public class Order : SerializableObject
{
	private List<ProductCount> _products = new List<ProductCount>();

	private Order()
	{
	}

	public Order(IEnumerable<ProductCount> products)
	{
		// ToList copies the sequence, so the order keeps its own list.
		_products = products.ToList();
	}

	public List<ProductCount> products
	{
		get { return _products; }
	}

	public override string ToString()
	{
		return "Order: " + string.Join(", ", _products.Select(p => p.ToString()).ToArray());
	}

	public void WriteState(ES2Writer writer)
	{
		writer.Write(_products.Count);
		foreach (ProductCount pc in _products)
		{
			writer.Write(pc.type.Name);
			writer.Write(pc.count);
		}
	}

	public void ReadState(StateReader reader)
	{
		int count = reader.Read<int>();
		// Reading replaces the list rather than adding to it.
		_products = new List<ProductCount>();
		for (int i = 0; i < count; i++)
		{
			System.Type type = System.Type.GetType(reader.Read<string>());
			_products.Add(new ProductCount(type, reader.Read<int>()));
		}
	}
}
