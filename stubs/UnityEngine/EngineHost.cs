// Stand-in only (not Unity API): the host's handle on the engine — start, step frames, feed input, read the log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		public const float FrameTime = 1f / 60f;

		public static List<string> Log { get; } = new List<string>();
		public static bool Echo { get; set; }
		public static bool QuitRequested { get { return Application.s_QuitRequested; } }

		static List<(MethodInfo m, RuntimeInitializeLoadType when)> inits;

		internal static void AddLog(string line)
		{
			Log.Add(line);
			if (Echo) Console.WriteLine(line);
		}

		// Destroys every object, resets the engine, opens the PlayerPrefs file, seeds Random and runs the
		// [RuntimeInitializeOnLoadMethod] methods of the loaded assemblies.
		public static void Start(string prefsFile, int seed = 0)
		{
			for (int pass = 0; pass < 5 && GameObject.All.Count > 0; pass++)
				foreach (GameObject go in GameObject.All.ToArray())
					if (!go.m_Destroyed && go.m_Transform.m_Parent == null) Object.DestroyImmediate(go);
			foreach (GameObject go in GameObject.All.ToArray())
			{
				go.m_Destroyed = true;
				foreach (Component c in go.components) c.m_Destroyed = true;
			}
			GameObject.All.Clear();
			PlayerPrefs.Flush();

			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
			CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.InvariantCulture;
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;

			Lifecycle.Reset();
			Coroutines.Reset();
			Time.Reset();
			Input.Reset();
			SceneManager.Reset();
			Resources.Reset();
			Application.s_QuitRequested = false;
			Log.Clear();
			PlayerPrefs.Open(prefsFile);
			Random.Seed(seed);

			if (inits == null)
			{
				inits = new List<(MethodInfo, RuntimeInitializeLoadType)>();
				foreach (Assembly a in TypeFinder.Assemblies())
				{
					Type[] types;
					try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
					foreach (Type t in types)
						foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						{
							RuntimeInitializeOnLoadMethodAttribute attr = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
							if (attr != null && m.GetParameters().Length == 0) inits.Add((m, attr.loadType));
						}
				}
			}
			int Order(RuntimeInitializeLoadType w)
			{
				switch (w)
				{
					case RuntimeInitializeLoadType.SubsystemRegistration: return 0;
					case RuntimeInitializeLoadType.AfterAssembliesLoaded: return 1;
					case RuntimeInitializeLoadType.BeforeSplashScreen: return 2;
					case RuntimeInitializeLoadType.BeforeSceneLoad: return 3;
					default: return 4;
				}
			}
			foreach (var init in inits.OrderBy(i => Order(i.when))) Messages.Call(init.m, null, null);
		}

		// Steps frames of 1/60 s: input, fixed steps (FixedUpdate, physics), Start, Update, coroutines, LateUpdate,
		// end-of-frame coroutines, deferred destroys, scene loads.
		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++) Frame();
		}

		public static void Run(float seconds)
		{
			Step((int)Math.Ceiling(seconds / FrameTime - 1e-4));
		}

		static void Frame()
		{
			SceneManager.inFrame = true;
			try
			{
				Time.s_FrameCount++;
				Time.s_UnscaledDeltaTime = FrameTime;
				Time.s_UnscaledTime += FrameTime;
				Time.s_DeltaTime = FrameTime * Time.s_TimeScale;
				Time.s_Time += Time.s_DeltaTime;
				Input.BeginFrame();

				while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-6)
				{
					Time.s_FixedTime += Time.fixedDeltaTime;
					Time.s_InFixedStep = true;
					try
					{
						ForEachLive(c =>
						{
							if (c is MonoBehaviour mb && mb.m_OnEnableCalled && mb.m_Started) Messages.Send(mb, "FixedUpdate");
						});
						ForEachLive(c => { if (!(c is Behaviour b) || b.enabled) c.EngineFixedUpdate(Time.fixedDeltaTime); });
						PhysicsStep();
					}
					finally { Time.s_InFixedStep = false; }
				}

				ForEachLive(c =>
				{
					if (c is MonoBehaviour mb && mb.m_OnEnableCalled && !mb.m_Started)
					{
						mb.m_Started = true;
						Messages.Send(mb, "Start");
					}
				});
				ForEachLive(c => { if (c is MonoBehaviour mb && mb.m_OnEnableCalled && mb.m_Started) Messages.Send(mb, "Update"); });
				ForEachLive(c => { if (!(c is Behaviour b) || b.enabled) Guard(() => c.EngineUpdate(Time.deltaTime)); });
				Coroutines.Step(false);
				ForEachLive(c => { if (c is MonoBehaviour mb && mb.m_OnEnableCalled && mb.m_Started) Messages.Send(mb, "LateUpdate"); });
				Coroutines.Step(true);
				Lifecycle.ProcessDestroys();
			}
			finally { SceneManager.inFrame = false; }
			SceneManager.ProcessRequests();
			PlayerPrefs.Flush();
		}

		static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		// Calls f on every component of every active live object (a snapshot taken at the start of the pass).
		static void ForEachLive(Action<Component> f)
		{
			foreach (GameObject go in GameObject.All.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					if (c.m_Destroyed || !go.activeInHierarchy) continue;
					f(c);
				}
			}
		}

		static void PhysicsStep()
		{
			try { PhysicsWorld.FixedStep(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		// ---- input ----

		// Mouse button 0 and touch 0 together, at a screen point.
		public static void SetPointer(Vector2 screenPos, bool down) { Input.HostSetPointer(screenPos, down); }
		public static void SetTouches(params Vector2[] screenPositions) { Input.HostSetTouches(screenPositions); }
		public static void SetAcceleration(Vector3 acceleration) { Input.HostSetAcceleration(acceleration); }
		// GetKeyDown(key) is true during the next frame.
		public static void PressKey(KeyCode key) { Input.HostPressKey(key); }

		// Invokes onClick of the active, interactable Button on the active GameObject of that name.
		public static bool Click(string objectName)
		{
			foreach (GameObject go in GameObject.All.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy || go.name != objectName) continue;
				foreach (Component c in go.components.ToArray())
				{
					if (!IsButton(c.GetType()) || c is Behaviour b && !b.enabled) continue;
					PropertyInfo interactable = c.GetType().GetProperty("interactable", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					if (interactable != null && !(bool)interactable.GetValue(c)) continue;
					PropertyInfo onClick = c.GetType().GetProperty("onClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					if (onClick?.GetValue(c) is UnityEvent ev)
					{
						try { ev.Invoke(); }
						catch (Exception e) { Debug.LogException(e); }
						return true;
					}
				}
			}
			return false;
		}

		static bool IsButton(Type t)
		{
			for (; t != null; t = t.BaseType) if (t.FullName == "UnityEngine.UI.Button") return true;
			return false;
		}

		// Calls a method by name (any access, no arguments or the one given) on every script (MonoBehaviour) of go, like an animation event.
		public static void SendMessage(GameObject go, string method, object arg = null)
		{
			if (Object.IsNull(go)) return;
			foreach (Component c in go.components.ToArray())
				if (!c.m_Destroyed && c is MonoBehaviour) Messages.Send(c, method, arg, true);
		}
	}
}
