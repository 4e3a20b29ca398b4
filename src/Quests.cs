using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The visitors' quests: one quest per visitor category (the QuestVisitorDescriptions sheet)
/// at a time. The game's events count for the tasks; a finished quest gives its reward, raises
/// QUEST_FINISHED and is replaced by a new one of the same visitor.
/// </summary>
public class Quests : LazyMonoBehaviour, SerializableObject
{
	// Only actions the game raises: nothing delivers a truck order (OrdersBoard.Deliver) or collects
	// love (FarmAnimal.OnLove with animate), so such a quest could never finish.
	private static readonly GameEvent.Type[] QUEST_ACTIONS = {
		GameEvent.Type.PRODUCTION_RESULT_COLLECTED,
		GameEvent.Type.ANIMAL_FEED,
		GameEvent.Type.FISH_CAUGHT,
		GameEvent.Type.PET_PLAY_FINISHED
	};

	/// <summary>
	/// A quest is about to start (its visitor comes).
	/// </summary>
	public Action<Quest> onBeginQuestStart = delegate { };

	/// <summary>
	/// A started quest was read from the saved state.
	/// </summary>
	public Action<Quest> onStartedQuestLoaded = delegate { };

	public Action<Quest> onQuestStarted = delegate { };
	public event Action<Quest> onQuestUpdated = delegate { };

	/// <summary>
	/// A quest went; the second quest is the one replacing it, or null.
	/// </summary>
	public event Action<Quest, Quest> onQuestRemoved = delegate { };

	private List<Quest> _quests = new List<Quest>();

	public List<Quest> quests
	{
		get { return _quests; }
	}

	protected override void Awake()
	{
		GameSerializer.RegisterController(this);
		Events.Register(OnGameEvent, QUEST_ACTIONS);
		Events.Register(OnPetChosen, GameEvent.Type.PET_CHOSEN);
		base.Awake();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		Events.Unregister(OnGameEvent, QUEST_ACTIONS);
		Events.Unregister(OnPetChosen, GameEvent.Type.PET_CHOSEN);
	}

	/// <summary>
	/// The pet chosen for the pet quest comes to the farm, and the quest counts the choice.
	/// </summary>
	private void OnPetChosen(GameEvent ev)
	{
		((Pet)ES2UserTypeSupport.CreateComponent(ev.GetObject<Type>())).OnBeforeMapPlace();
		OnGameEvent(ev);
	}

	protected override void OnStateLoaded()
	{
		base.OnStateLoaded();
		_quests.ForEach(q => onStartedQuestLoaded(q));
	}

	protected override void OnGamePostLoad()
	{
		base.OnGamePostLoad();
		PostLoadInitialize();
	}

	/// <summary>
	/// Starts a quest for every visitor that has none.
	/// </summary>
	public void PostLoadInitialize()
	{
		foreach (string category in GameController.instance.persons.Keys.Where(p => p != "PromoGuy"))
		{
			if (!_quests.Any(q => q.categoryName == category))
			{
				StartQuest(CreateQuest(category));
			}
		}
	}

	/// <summary>
	/// The number of the prioritized quest among its visitor's prioritized quests so far.
	/// </summary>
	public int GetPrioritizedQuestId(Quest quest)
	{
		return quest.isPrioritized ? _quests.Count(q => q.isPrioritized && q.categoryName == quest.categoryName) : 0;
	}

	private Quest CreateQuest(string category)
	{
		GameEvent.Type action = QUEST_ACTIONS[UnityEngine.Random.Range(0, QUEST_ACTIONS.Length)];
		int count = 2 + Mathf.Max(0, GameController.GenerateDifficultyLevel());
		List<Task> tasks = new List<Task> { new Task(action, null, count) };
		Reward reward = new Reward().SetCoins(count * 15).SetExperience(count * 3);
		return new Quest(category, tasks, reward, false, false);
	}

	private void StartQuest(Quest quest)
	{
		onBeginQuestStart(quest);
		_quests.Add(quest);
		onQuestStarted(quest);
		ShowTip(quest);
	}

	/// <summary>
	/// The quest's visitor, once parked, tells who they are in a bubble until a quest is finished;
	/// a tap on it opens the quest.
	/// </summary>
	private void ShowTip(Quest quest)
	{
		Person person;
		if (GameController.instance.persons.TryGetValue(quest.categoryName, out person) && person.visitor.farmEvent == quest)
		{
			UIController.instance.CreatePanel<VisitorTipBubble>("Prefabs/UI/VisitorTipBubble", tip =>
				tip.SetText(person.GetDescription()).SetDismissEvent(GameEvent.Type.QUEST_FINISHED).Show(person.visitor));
		}
	}

	private void OnGameEvent(GameEvent ev)
	{
		if (!isGameLoaded)
		{
			return;
		}
		foreach (Quest quest in _quests.ToList())
		{
			if (quest.tasks.Count(t => t.Progress(ev)) == 0)
			{
				continue;
			}
			onQuestUpdated(quest);
			if (quest.isDone)
			{
				FinishQuest(quest);
			}
		}
	}

	private void FinishQuest(Quest quest)
	{
		quest.reward.Collect();
		_quests.Remove(quest);
		Events.Trigger(GameEvent.Type.QUEST_FINISHED, quest);
		Quest next = CreateQuest(quest.categoryName);
		onQuestRemoved(quest, next);
		StartQuest(next);
	}

	public void WriteState(ES2Writer writer)
	{
		writer.Write(_quests.Count);
		_quests.ForEach(q => q.WriteState(writer));
	}

	public void ReadState(StateReader reader)
	{
		_quests = new List<Quest>();
		int count = reader.Read<int>();
		for (int i = 0; i < count; i++)
		{
			Quest quest = (Quest)Activator.CreateInstance(typeof(Quest), true);
			quest.ReadState(reader);
			_quests.Add(quest);
		}
	}
}
