using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// Reporter 오브젝트에서 새로운 기능을 담은 함수들.
/// extension 으로 설계되어 있으므로
/// Reporter 오브젝트에 사용하지 않고 ReporterExtension의 인터페이스로 사용해야한다.
/// </summary>
public static class ReporterExtension
{
	/// <summary>
	/// 현재까지 수신된 로그를 파일로 저장한다.
	/// (MiniJSON을 이용해 JSON 형태로 저장)
	/// </summary>
	/// <param name="logs">저장할 로그 목록</param>
	/// <returns>저장된 파일 경로(full path)</returns>
	public static string save(List<Reporter.Log> logs)
	{
		// The list is sized to the log count up front, so it never has to grow while filling.
		var jsonLogList = new List<object>(logs.Count);
		foreach (var log in logs)
		{
			jsonLogList.Add(ReporterExtension.ToJson(log));
		}

		string jsonString = MiniJSON.Json.Serialize(jsonLogList);

		// The name is stamped to the second in local time, so two saves within the same second
		// write the same path and the later one replaces the earlier.
		string outPath = UnityEngine.Application.persistentDataPath + "/logs_" + DateTime.Now.ToString("yyMMdd_HHmmss") + ".txt";
		File.WriteAllText(outPath, jsonString);
		return outPath;
	}
	private static string ToCsv(Reporter.Log log)
	{
		return log.logType + ",\"" + log.condition + "\",\"" + log.stacktrace + "\"";
	}
	private static Dictionary<string, object> ToJson(Reporter.Log log)
	{
		Dictionary<string, object> ret = new Dictionary<string, object>();
		ret["type"] = log.logType.ToString();
		// Single quotes become double quotes in both text fields, and a null condition or
		// stacktrace throws here.
		ret["message"] = log.condition.Replace("'", "\"");
		ret["stacktrace"] = log.stacktrace.Replace("'", "\"");
		return ret;
	}
}
