/// <summary>
/// Easy Save type of Animal: the object saves itself (SerializableObject); see ES2UserTypeSupport.
/// </summary>
public class ES2UserType_Animal : ES2Type
{
	public ES2UserType_Animal() : base(typeof(Animal))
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
