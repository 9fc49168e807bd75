// Stands in for UnityEngine.Debug: lines go to EngineHost.Log (and the console when EngineHost.Echo).
using System;

namespace UnityEngine
{
	public class Debug
	{
		public static void Log(object message) { EngineHost.AddLog(ToText(message)); }
		public static void LogWarning(object message) { EngineHost.AddLog("[Warning] " + ToText(message)); }
		public static void LogError(object message) { EngineHost.AddLog("[Error] " + ToText(message)); }
		public static void LogException(Exception exception) { EngineHost.AddLog("[Error] " + exception); }

		static string ToText(object message) { return message == null ? "Null" : message.ToString(); }
	}
}
