/// <summary>
/// Interface of classes that can be pooled or recycled
/// </summary>
public interface ReusableObject
{
	/// <summary>
	/// Called by the ObjectsPool when retrieved
	/// </summary>
	void OnReuse();

	/// <summary>
	/// Called when destroyed or disposed
	/// </summary>
	void OnDispose();
}
