/*
 * Describes a quest template: id, description, icon, type, quota and optional subject ids. As a
 * QuestLookupInterface it reports no progress, giving a current amount of 0, not achieved, and a
 * ratio of 0. The handler chosen for the type adjusts the quota, so the type must be set before
 * the handler and the handler before the quota.
 */
using System;
using UnityEngine;

public class DataQuest : QuestLookupInterface {
	public int id {
		get {
			return _id;
		}
	}
	
	public int quota {
		get {
			return _quota;
		}
	}
	
	public int currentAmount {
		get {
			return 0;
		}
	}
	
	public bool isAchieved {
		get {
			return false;
		}
	}
	
	public float progressRatio {
		get {
			return 0.0f;
		}
	}

	
	private readonly int _id;
	public readonly string description;
	public readonly string icon;
	public readonly QuestType type;
	private readonly GuardedInteger _quota;
	public readonly BaseQuestHandler handler;
	
	private readonly int[] subjectIds;
	
	public DataQuest(int _id, string _description, string _icon, int _type, int _quota, string ids) {
		this._id = _id;
		this.description = _description;
		this.icon = _icon;
		this.subjectIds = CsvDataManager.CsvUtil.ParseIds(ids);
		this.type = (QuestType)_type;
		this.handler = QuestHandlerFactory.GetHandlerFor(this.type);
		this._quota = handler.AdjustQuota(_quota);
	}

    #region locallization
    private static readonly string DESCRIPTION_FORMAT = "QUEST_DESCRIPTION_";
    public string localizedDescription
    {
        get
        {
            // The key uses icon, not id, and the quota fills {0}.
            var format = Localization.Get(DESCRIPTION_FORMAT + icon);
            return string.Format(format, this.quota);
        }
    }
    #endregion

    /// <summary>
    /// Null or empty subject ids allow every id; with ids "5/9", 9 passes and 3 does not.
    /// </summary>
    public bool IsContainedIdOrAllowedAll(int id) {
		if(subjectIds == null) return true;
		if(subjectIds.Length == 0) return true;
		
		var index = Array.IndexOf(subjectIds, id);
		return index >= 0;
	}
}
