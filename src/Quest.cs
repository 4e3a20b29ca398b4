/*
 * Keeps one visitor's quest (its category, tasks, reward and flags) and saves and restores it. The
 * quest is done when every task is done, so a quest with no tasks counts as done at once.
 * WriteState and ReadState go through the fields in the same fixed order, and ReadState rebuilds
 * the task list and the reward from scratch.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A visitor's quest: the visitor of the category (a person of the QuestVisitorDescriptions
/// sheet) asks for tasks to be done and gives the reward when all are. Prioritized quests belong
/// to the guided path of the game; one waiting for its priority cannot start yet.
/// </summary>
public class Quest : SerializableObject
{
	private string _categoryName;
	private List<Task> _tasks = new List<Task>();
	private Reward _reward = new Reward();
	private bool _isPrioritized;
	private bool _isTutorial;
	private bool _waitingPriority;

	/// <summary>
	/// Lets Quests.ReadState build an empty quest through Activator with nonPublic set to true,
	/// before ReadState fills it in.
	/// </summary>
	private Quest()
	{
	}

	public Quest(string categoryName, List<Task> tasks, Reward reward, bool isPrioritized, bool isTutorial)
	{
		_categoryName = categoryName;
		_tasks = tasks;
		_reward = reward;
		_isPrioritized = isPrioritized;
		_isTutorial = isTutorial;
	}

	public string categoryName { get { return _categoryName; } }
	public List<Task> tasks { get { return _tasks; } }
	public Reward reward { get { return _reward; } }
	public bool isPrioritized { get { return _isPrioritized; } }
	public bool isTutorial { get { return _isTutorial; } }

	/// <summary>
	/// This flag is the only one with a setter, and it is saved and read back with the others.
	/// </summary>
	public bool waitingPriority
	{
		get { return _waitingPriority; }
		set { _waitingPriority = value; }
	}

	public bool isDone
	{
		get { return _tasks.All(t => t.isDone); }
	}

	/// <summary>
	/// Each write here must match a read in ReadState, in the same order: the four header values,
	/// then the task count and four values per task, then the reward count and a name and a count
	/// per item.
	/// </summary>
	public void WriteState(ES2Writer writer)
	{
		writer.Write(_categoryName);
		writer.Write(_isPrioritized);
		writer.Write(_isTutorial);
		writer.Write(_waitingPriority);
		writer.Write(_tasks.Count);
		foreach (Task task in _tasks)
		{
			writer.Write((int)task.action);
			// A task with no type is written as an empty string, and ReadState turns it back into
			// null by checking Length > 0.
			writer.Write(task.type != null ? task.type.Name : string.Empty);
			writer.Write(task.count);
			writer.Write(task.progress);
		}
		writer.Write(_reward.items.Count);
		foreach (ProductCount pc in _reward.items)
		{
			writer.Write(pc.type.Name);
			writer.Write(pc.count);
		}
	}

	public void ReadState(StateReader reader)
	{
		_categoryName = reader.Read<string>();
		_isPrioritized = reader.Read<bool>();
		_isTutorial = reader.Read<bool>();
		_waitingPriority = reader.Read<bool>();
		int count = reader.Read<int>();
		_tasks = new List<Task>();
		for (int i = 0; i < count; i++)
		{
			GameEvent.Type action = (GameEvent.Type)reader.Read<int>();
			string typeName = reader.Read<string>();
			// The count is read inside the constructor call, after the name, which keeps the
			// written order: action, name, count, progress.
			Task task = new Task(action, typeName.Length > 0 ? Type.GetType(typeName) : null, reader.Read<int>());
			task.progress = reader.Read<int>();
			_tasks.Add(task);
		}
		count = reader.Read<int>();
		// A fresh Reward makes the loaded items replace the ones given at construction instead of
		// adding to them.
		_reward = new Reward();
		for (int i = 0; i < count; i++)
		{
			Type type = Type.GetType(reader.Read<string>());
			_reward.Add(new ProductCount(type, reader.Read<int>()));
		}
	}
}
