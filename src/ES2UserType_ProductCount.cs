using System;

/// <summary>
/// Easy Save type of ProductCount: the product's type name, then the count.
/// </summary>
public class ES2UserType_ProductCount : ES2Type
{
	public ES2UserType_ProductCount() : base(typeof(ProductCount))
	{
	}

	public override void Write(object obj, ES2Writer writer)
	{
		ProductCount data = (ProductCount)obj;
		writer.Write(data.type.Name);
		writer.Write(data.count);
	}

	public override object Read(ES2Reader reader)
	{
		Type type = Type.GetType(reader.Read<string>());
		int count = reader.Read<int>();
		return new ProductCount(type, count);
	}
}
