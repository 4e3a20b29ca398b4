using System.Collections.Generic;

/// <summary>
/// Easy Save type of Reward: its list of product counts.
/// </summary>
public class ES2UserType_Reward : ES2Type
{
	public ES2UserType_Reward() : base(typeof(Reward))
	{
	}

	public override void Write(object obj, ES2Writer writer)
	{
		Reward data = (Reward)obj;
		writer.Write(data.items);
	}

	public override object Read(ES2Reader reader)
	{
		List<ProductCount> items = reader.ReadList<ProductCount>();
		return new Reward(items);
	}
}
