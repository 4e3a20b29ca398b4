/// <summary>
/// Easy Save type of Duty: the object saves itself (SerializableObject); see ES2UserTypeSupport.
/// </summary>
public class ES2UserType_Duty : ES2Type
{
	public ES2UserType_Duty() : base(typeof(Duty))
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
