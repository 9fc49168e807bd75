// Stands in for UnityEngine.SceneManagement: a scene is a name; LoadScene swaps the objects at the end of the frame.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		readonly string m_Name;
		internal Scene(string name) { m_Name = name; }

		public string name { get { return m_Name; } }
		public bool IsValid() { return m_Name != null; }
		public string path { get { return m_Name == null ? null : "Assets/Scenes/" + m_Name + ".unity"; } }

		public static bool operator ==(Scene a, Scene b) { return a.m_Name == b.m_Name; }
		public static bool operator !=(Scene a, Scene b) { return a.m_Name != b.m_Name; }
		public override bool Equals(object o) { return o is Scene s && s == this; }
		public override int GetHashCode() { return m_Name == null ? 0 : m_Name.GetHashCode(); }
		public override string ToString() { return m_Name; }
	}

	public class SceneManager
	{
		internal const string DontDestroyOnLoadName = "DontDestroyOnLoad";
		internal const string StartSceneName = "";

		internal static string activeSceneName = StartSceneName;
		internal static readonly List<string> loaded = new List<string> { StartSceneName };
		struct Request { public string name; public LoadSceneMode mode; public AsyncOperation op; }
		static readonly List<Request> requests = new List<Request>();
		internal static bool inFrame;
		// Scene that new root objects join while a scene is being set up (else the active scene).
		internal static string newObjectsScene;

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;
		public static event UnityAction<Scene, Scene> activeSceneChanged;

		internal static void Reset()
		{
			activeSceneName = StartSceneName;
			loaded.Clear();
			loaded.Add(StartSceneName);
			requests.Clear();
			sceneLoaded = null;
			sceneUnloaded = null;
			activeSceneChanged = null;
			inFrame = false;
			newObjectsScene = null;
		}

		public static Scene GetActiveScene() { return new Scene(activeSceneName); }
		public static Scene GetSceneByName(string name) { return loaded.Contains(name) ? new Scene(name) : default(Scene); }

		public static bool SetActiveScene(Scene scene)
		{
			if (scene.name == null || !loaded.Contains(scene.name)) return false;
			if (scene.name == activeSceneName) return true;
			Scene old = GetActiveScene();
			activeSceneName = scene.name;
			activeSceneChanged?.Invoke(old, scene);
			return true;
		}

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			Request r = new Request { name = sceneName, mode = mode, op = new AsyncOperation() };
			if (inFrame) requests.Add(r);
			else DoLoad(r);
		}
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			Request r = new Request { name = sceneName, mode = mode, op = new AsyncOperation() };
			requests.Add(r);
			return r.op;
		}

		public static AsyncOperation UnloadSceneAsync(Scene scene) { return UnloadSceneAsync(scene.name); }
		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			AsyncOperation op = new AsyncOperation();
			if (sceneName == null || !loaded.Contains(sceneName)) { op.m_Done = true; return op; }
			Unload(sceneName);
			op.m_Done = true;
			return op;
		}

		static void Unload(string sceneName)
		{
			foreach (GameObject go in GameObject.All.ToArray())
				if (!go.m_Destroyed && go.m_Transform.m_Parent == null && go.sceneName == sceneName) Object.DestroyImmediate(go);
			loaded.Remove(sceneName);
			sceneUnloaded?.Invoke(new Scene(sceneName));
			if (activeSceneName == sceneName && loaded.Count > 0)
			{
				Scene old = new Scene(sceneName);
				activeSceneName = loaded[0];
				activeSceneChanged?.Invoke(old, GetActiveScene());
			}
		}

		// Called by the host at the end of each frame.
		internal static void ProcessRequests()
		{
			while (requests.Count > 0)
			{
				Request r = requests[0];
				requests.RemoveAt(0);
				DoLoad(r);
			}
		}

		static void DoLoad(Request r)
		{
			Scene old = GetActiveScene();
			if (r.mode == LoadSceneMode.Single)
			{
				foreach (string s in loaded.ToArray())
				{
					foreach (GameObject go in GameObject.All.ToArray())
						if (!go.m_Destroyed && go.m_Transform.m_Parent == null && go.sceneName == s) Object.DestroyImmediate(go);
				}
				string[] unloaded = loaded.ToArray();
				loaded.Clear();
				loaded.Add(r.name);
				activeSceneName = r.name;
				Time.s_LevelLoadTime = Time.s_Time;
				foreach (string s in unloaded) if (s != StartSceneName) Raise(() => sceneUnloaded?.Invoke(new Scene(s)));
			}
			else if (!loaded.Contains(r.name)) loaded.Add(r.name);
			Scene scene = new Scene(r.name);
			newObjectsScene = r.name;
			Raise(() => sceneLoaded?.Invoke(scene, r.mode));
			newObjectsScene = null;
			if (r.mode == LoadSceneMode.Single) Raise(() => activeSceneChanged?.Invoke(old, scene));
			r.op.m_Done = true;
			Lifecycle.ProcessDestroys(); // what a scene's Awake destroys is gone before its Start, as in Unity
		}

		// An exception in a handler is logged, as in Unity, and the load goes on.
		static void Raise(Action raise)
		{
			try { raise(); }
			catch (Exception e) { Debug.LogException(e); }
		}
	}
}
