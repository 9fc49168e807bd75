// Stands in for UnityEngine.Debug: lines go to EngineHost.Log (and the console when EngineHost.Echo).
using System;

namespace UnityEngine
{
	public class Debug
	{
		public static void Log(object message) { EngineHost.AddLog(ToText(message)); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { EngineHost.AddLog("[Warning] " + ToText(message)); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { EngineHost.AddLog("[Error] " + ToText(message)); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { EngineHost.AddLog("[Error] " + exception); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

		static string ToText(object message) { return message == null ? "Null" : message.ToString(); }
	}
}
