using System;

/// <summary>
/// Easy Save type of AnimalState: a pet's fun, health, fed and energy levels and the time they
/// were last updated (the order Pet.WriteState uses).
/// </summary>
public class ES2UserType_AnimalState : ES2Type
{
	public ES2UserType_AnimalState() : base(typeof(AnimalState))
	{
	}

	public override void Write(object obj, ES2Writer writer)
	{
		AnimalState data = (AnimalState)obj;
		writer.Write(data.fun);
		writer.Write(data.health);
		writer.Write(data.fed);
		writer.Write(data.energy);
		writer.Write(data.lastUpdate.Ticks);
	}

	public override object Read(ES2Reader reader)
	{
		AnimalState data = new AnimalState();
		data.fun = reader.Read<float>();
		data.health = reader.Read<float>();
		data.fed = reader.Read<float>();
		data.energy = reader.Read<float>();
		data.lastUpdate = new DateTime(reader.Read<long>());
		return data;
	}
}
