/// <summary>
/// A quest defined by a row of the quest table. Its progress is kept in its own data and advanced
/// by the handler of its quest type through QuestEventDispatcher.
/// </summary>
public class QuestFromCsv : BaseQuest
{
	const string CURRENT_AMOUNT = "current";

	DataQuest questData;

	public QuestFromCsv(JsonEncryptor datas) : base(datas)
	{ }

	public QuestFromCsv(int id) : base(id)
	{ }

	protected virtual DataQuest GetQuestData(int id)
	{
		return SingletonWithoutMono<CsvDataManager.Quest>.Instance.GetQuest(id);
	}

	public DataQuest data
	{
		get
		{
			if (questData == null)
			{
				questData = GetQuestData(id);
			}
			return questData;
		}
	}

	public override int quota
	{
		get { return data.quota; }
	}

	public override int currentAmount
	{
		get { return datas.Get(CURRENT_AMOUNT, 0); }
	}

	protected override void RegisterInternal()
	{
		SingletonWithoutMono<QuestEventDispatcher>.Instance.Register(data.handler.requireEventType, this);
	}

	protected override void UnregisterInternal()
	{
		SingletonWithoutMono<QuestEventDispatcher>.Instance.Unregister(data.handler.requireEventType, this);
	}

	public void HandleEvent(object[] args)
	{
		datas.Set(CURRENT_AMOUNT, data.handler.HandleEvent(args, data, currentAmount));
		CheckComplete();
	}
}
