/// <summary>
/// Easy Save type of Quest: the object saves itself (SerializableObject); see ES2UserTypeSupport.
/// </summary>
public class ES2UserType_DailyQuest : ES2Type
{
	public ES2UserType_DailyQuest() : base(typeof(Quest))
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
