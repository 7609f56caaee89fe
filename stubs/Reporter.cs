// Stand-in for the in-game log viewer (Reporter): no viewer is drawn; it keeps itself across level
// loads and, while enabled, every log the engine reports (Application.logMessageReceived), in order,
// as Reporter.Log entries. Its save button is the message SaveLogs: ReporterExtension saves them.
using System.Collections.Generic;
using UnityEngine;

public class Reporter : MonoBehaviour
{
	public enum _LogType { Error = LogType.Error, Exception = LogType.Exception, Log = LogType.Log }

	public class Log
	{
		public _LogType logType;
		public string condition;
		public string stacktrace;
	}

	public List<Log> logs = new List<Log>();

	void Awake() { DontDestroyOnLoad(gameObject); }

	void SaveLogs() { Debug.Log("Logs saved to " + ReporterExtension.save(logs)); }

	void OnEnable() { Application.logMessageReceived += CaptureLog; }

	void OnDisable() { Application.logMessageReceived -= CaptureLog; }

	void CaptureLog(string condition, string stacktrace, LogType type)
	{
		logs.Add(new Log { logType = (_LogType)type, condition = condition, stacktrace = stacktrace });
	}
}
