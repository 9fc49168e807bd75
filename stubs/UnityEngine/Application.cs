// Stands in for UnityEngine.Application, Screen, SystemInfo, RuntimePlatform, SystemLanguage and UnityException.
using System;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16
	}

	public enum SystemLanguage
	{
		Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8, Dutch = 9,
		English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17, Icelandic = 19,
		Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27,
		Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35,
		Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42, Hungarian = 18
	}

	public class Application
	{
		internal static bool s_QuitRequested;

		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxEditor;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static string version { get; set; } = "1.0";
		public static void Quit() { s_QuitRequested = true; }
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	public class Screen
	{
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
		public static float dpi { get; set; } = 326f;
	}

	public class SystemInfo
	{
		public static int systemMemorySize { get; set; } = 4096;
		public static int graphicsMemorySize { get; set; } = 1024;
	}

	public class UnityException : SystemException
	{
		public UnityException() : base("A Unity Runtime error occurred!") { }
		public UnityException(string message) : base(message) { }
		public UnityException(string message, Exception innerException) : base(message, innerException) { }
	}
}
