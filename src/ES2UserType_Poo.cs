using UnityEngine;

/// <summary>
/// Easy Save type of Poo: a dropping is only where it lies, so a record is its position; reading
/// places a new dropping there.
/// </summary>
public class ES2UserType_Poo : ES2Type
{
	public ES2UserType_Poo() : base(typeof(Poo))
	{
	}

	public override void Write(object obj, ES2Writer writer)
	{
		Poo data = (Poo)obj;
		writer.Write(data.transform.position);
	}

	public override object Read(ES2Reader reader)
	{
		Vector3 position = reader.Read<Vector3>();
		Poo data = (Poo)ES2UserTypeSupport.CreateComponent(typeof(Poo));
		data.transform.position = position;
		return data;
	}
}
