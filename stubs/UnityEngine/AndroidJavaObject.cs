// Stand-in of the Unity engine: AndroidJavaObject, a Java object on the device; here a stand-in of the few Java objects the game calls.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		private readonly string _className;
		/// <summary>What the stand-in object holds: a path for a java.io.File.</summary>
		internal readonly object _value;

		public AndroidJavaObject(string className, params object[] args)
		{
			_className = className;
			if (className == "java.io.File" && args.Length == 1) {
				_value = args[0] as string;
			}
		}

		internal AndroidJavaObject(string className, object value)
		{
			_className = className;
			_value = value;
		}

		internal string className { get { return _className; } }

		public void Call(string methodName, params object[] args)
		{
			AndroidDevice.Call(this, methodName, args, typeof(void));
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			return (ReturnType)AndroidDevice.Call(this, methodName, args, typeof(ReturnType));
		}

		public void CallStatic(string methodName, params object[] args)
		{
			AndroidDevice.CallStatic(_className, methodName, args, typeof(void));
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			return (ReturnType)AndroidDevice.CallStatic(_className, methodName, args, typeof(ReturnType));
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			return (FieldType)AndroidDevice.GetStatic(_className, fieldName, typeof(FieldType));
		}

		public FieldType Get<FieldType>(string fieldName)
		{
			return (FieldType)AndroidDevice.Default(typeof(FieldType), _className + "." + fieldName);
		}

		public virtual void Dispose()
		{
		}
	}
}
