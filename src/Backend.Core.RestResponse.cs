using System;
#if BACKEND_CS
using FullSerializer;
#endif

[Serializable]
public class RestResponse<T> {

	public int status;

	public string error;

	public T result;

	public RestResponse() {
		var type = typeof(T);
		if (!type.IsPrimitive && type != typeof(string)) {
			if (type.IsArray) {
				result = Utils.Cast<T>(Array.CreateInstance(type.GetElementType(), 0));
			} else {
				result = Activator.CreateInstance<T>();
			}
		}
	}
}
