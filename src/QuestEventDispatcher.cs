using System.Collections.Generic;

/// <summary>
/// Hands game events to the quests registered for the event type their handler requires.
/// The game calls Raise(type, args) with the arguments the handlers of that type read.
/// </summary>
public class QuestEventDispatcher : SingletonWithoutMono<QuestEventDispatcher>
{
	readonly Dictionary<OzEventType, List<QuestFromCsv>> listeners = new Dictionary<OzEventType, List<QuestFromCsv>>();

	QuestEventDispatcher()
	{ }

	/// <summary>
	/// A quest is known by its stored data, so a second wrapper of the same data replaces the first.
	/// </summary>
	public void Register(OzEventType type, QuestFromCsv quest)
	{
		Unregister(type, quest);
		List<QuestFromCsv> list;
		if (!listeners.TryGetValue(type, out list))
		{
			list = new List<QuestFromCsv>();
			listeners.Add(type, list);
		}
		list.Add(quest);
	}

	public void Unregister(OzEventType type, QuestFromCsv quest)
	{
		List<QuestFromCsv> list;
		if (listeners.TryGetValue(type, out list))
		{
			list.RemoveAll(item => item.datas.encryptedJson == quest.datas.encryptedJson);
		}
	}

	public void Raise(OzEventType type, params object[] args)
	{
		List<QuestFromCsv> list;
		if (!listeners.TryGetValue(type, out list))
		{
			return;
		}
		// Quests that complete unregister themselves while the event is handed out.
		foreach (QuestFromCsv quest in list.ToArray())
		{
			quest.HandleEvent(args);
		}
	}
}
