/// <summary>
/// Easy Save type of Tractor: the object saves itself (SerializableObject); see ES2UserTypeSupport.
/// </summary>
public class ES2UserType_Tractor : ES2Type
{
	public ES2UserType_Tractor() : base(typeof(Tractor))
	{
	}

	public override void Write(object obj, ES2Writer writer)
	{
		ES2UserTypeSupport.WriteObject(obj, writer);
	}

	public override object Read(ES2Reader reader)
	{
		return ES2UserTypeSupport.ReadObject(reader);
	}
}
