using System;

/// <summary>
/// One step of a quest: do the action (a GameEvent type), for things of the type when one is
/// given, count times.
/// </summary>
public class Task
{
	public GameEvent.Type action;
	public Type type;
	public int count;
	public int progress;

	public Task(GameEvent.Type action, Type type, int count)
	{
		this.action = action;
		this.type = type;
		this.count = count;
	}

	public bool isDone
	{
		get { return progress >= count; }
	}

	/// <summary>
	/// Counts the event when it is this task's action and, with a type, about a thing of it.
	/// </summary>
	public bool Progress(GameEvent ev)
	{
		if (isDone || ev.type != action)
		{
			return false;
		}
		if (type != null)
		{
			object obj = ev.GetObject();
			Type objType = obj as Type ?? (obj != null ? obj.GetType() : null);
			if (objType == null || !type.IsAssignableFrom(objType))
			{
				return false;
			}
		}
		progress++;
		return true;
	}
}
