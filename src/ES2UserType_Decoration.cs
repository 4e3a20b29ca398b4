/// <summary>
/// Easy Save type of Decoration: the object saves itself (SerializableObject); see ES2UserTypeSupport.
/// </summary>
public class ES2UserType_Decoration : ES2Type
{
	public ES2UserType_Decoration() : base(typeof(Decoration))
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
