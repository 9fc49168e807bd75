// Stands in for UnityEngine.Assertions (imported by one script; nothing in it is used).
namespace UnityEngine.Assertions
{
	public static class Assert
	{
		public static bool raiseExceptions = false;
		public static void IsTrue(bool condition) { if (!condition) Debug.LogError("Assertion failed"); }
		public static void IsTrue(bool condition, string message) { if (!condition) Debug.LogError("Assertion failed: " + message); }
	}
}
