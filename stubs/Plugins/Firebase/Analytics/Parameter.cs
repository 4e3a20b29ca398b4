// Stand-in of the Firebase Analytics SDK: one named parameter of a logged event.
namespace Firebase.Analytics
{
	public class Parameter
	{
		public Parameter(string parameterName, string parameterValue)
		{
			Name = parameterName;
			Value = parameterValue;
		}

		public Parameter(string parameterName, long parameterValue)
		{
			Name = parameterName;
			Value = parameterValue;
		}

		public string Name { get; private set; }

		public object Value { get; private set; }
	}
}
