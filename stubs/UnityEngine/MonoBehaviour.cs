// Stands in for UnityEngine.MonoBehaviour and Unity's message dispatch (Awake, OnEnable, Start, Update, ... by reflection).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Started;
		internal bool m_OnEnableCalled;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) return null;
			if (m_Destroyed || !gameObject.activeInHierarchy || gameObject.isTemplate)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Coroutines.Start(this, routine);
		}
		public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, routine); }
		public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, routine); }

		public static void print(object message) { Debug.Log(message); }
	}

	// Finds Unity messages by name (any access level, most-derived declaration) and calls them.
	internal static class Messages
	{
		static readonly Dictionary<(Type, string, bool), MethodInfo> cache = new Dictionary<(Type, string, bool), MethodInfo>();

		// withArg: a one-parameter declaration also qualifies (OnTriggerEnter2D(Collider2D), animation events).
		internal static MethodInfo Find(Type type, string name, bool withArg)
		{
			if (cache.TryGetValue((type, name, withArg), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					int n = m.GetParameters().Length;
					if (m.Name != name || n > (withArg ? 1 : 0) || m.IsGenericMethodDefinition) continue;
					if (found == null || n == 0) found = m;
				}
				if (found != null) break;
			}
			cache[(type, name, withArg)] = found;
			return found;
		}

		internal static bool Send(object target, string name) { return Send(target, name, null, false); }
		internal static bool Send(object target, string name, object arg, bool hasArg)
		{
			MethodInfo m = Find(target.GetType(), name, hasArg);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				args = new[] { arg != null && pt.IsInstanceOfType(arg) ? arg : arg is string s && (pt.IsPrimitive || pt.IsEnum) ? (pt.IsEnum ? Enum.Parse(pt, s) : Convert.ChangeType(s, pt, System.Globalization.CultureInfo.InvariantCulture)) : pt.IsValueType ? Activator.CreateInstance(pt) : null };
			}
			object result = Call(m, target, args);
			if (result is IEnumerator routine && target is MonoBehaviour mb && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
				Coroutines.Start(mb, routine);
			return true;
		}

		internal static object Call(MethodInfo m, object target, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
		}
	}

	// Awake/OnEnable/OnDisable/OnDestroy bookkeeping and deferred destruction.
	internal static class Lifecycle
	{
		struct Pending { public Object obj; public double due; }
		static readonly List<Pending> pending = new List<Pending>();

		internal static void Reset() { pending.Clear(); }

		// Awake then OnEnable for a component on an active live object.
		internal static void Wake(MonoBehaviour mb)
		{
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Messages.Send(mb, "Awake");
			}
			if (!mb.m_Destroyed && mb.enabled && !mb.m_OnEnableCalled && mb.gameObject.activeInHierarchy)
			{
				mb.m_OnEnableCalled = true;
				Messages.Send(mb, "OnEnable");
			}
		}

		internal static void Activate(GameObject go)
		{
			if (go.isTemplate || go.m_Destroyed) return;
			foreach (Component c in go.components.ToArray())
			{
				if (!go.activeInHierarchy) return;
				if (c is MonoBehaviour mb && !mb.m_Destroyed) Wake(mb);
			}
			foreach (Transform ch in go.m_Transform.m_Children.ToArray())
				if (ch.m_GameObject.m_Active && go.activeInHierarchy) Activate(ch.m_GameObject);
		}

		internal static void Deactivate(GameObject go)
		{
			if (go.isTemplate) return;
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb)
				{
					Coroutines.StopAll(mb);
					if (mb.m_OnEnableCalled)
					{
						mb.m_OnEnableCalled = false;
						Messages.Send(mb, "OnDisable");
					}
				}
			}
			foreach (Transform ch in go.m_Transform.m_Children.ToArray())
				if (ch.m_GameObject.m_Active) Deactivate(ch.m_GameObject);
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			GameObject go = mb.gameObject;
			if (go == null || go.isTemplate || mb.m_Destroyed || !go.activeInHierarchy) return;
			if (mb.enabled) Wake(mb);
			else if (mb.m_OnEnableCalled)
			{
				mb.m_OnEnableCalled = false;
				Messages.Send(mb, "OnDisable");
			}
		}

		internal static void QueueDestroy(Object obj, float t)
		{
			pending.Add(new Pending { obj = obj, due = t > 0f ? Time.s_Time + t : double.MinValue });
		}

		// Runs at the end of each frame: destroys what is due.
		internal static void ProcessDestroys()
		{
			for (int i = 0; i < pending.Count; i++)
			{
				Pending p = pending[i];
				if (p.due > Time.s_Time) continue;
				pending.RemoveAt(i--);
				if (!Object.IsNull(p.obj)) DestroyNow(p.obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go) DestroyGameObject(go);
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
			else if (obj is Component c) DestroyComponent(c);
			else obj.m_Destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			GameObject go = c.gameObject;
			if (c is MonoBehaviour mb)
			{
				Coroutines.StopAll(mb);
				if (mb.m_OnEnableCalled)
				{
					mb.m_OnEnableCalled = false;
					Messages.Send(mb, "OnDisable");
				}
				if (mb.m_Awoken && !go.isTemplate) Messages.Send(mb, "OnDestroy");
			}
			c.m_Destroyed = true;
			go.components.Remove(c);
		}

		static void DestroyGameObject(GameObject go)
		{
			if (go.m_Destroyed) return;
			if (!go.isTemplate && go.activeInHierarchy) Deactivate(go);
			SendOnDestroy(go);
			MarkDestroyed(go);
			Transform p = go.m_Transform.m_Parent;
			if (p != null) p.m_Children.Remove(go.m_Transform);
			go.m_Transform.m_Parent = null;
		}

		static void SendOnDestroy(GameObject go)
		{
			if (!go.isTemplate)
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Messages.Send(mb, "OnDestroy");
			foreach (Transform ch in go.m_Transform.m_Children.ToArray()) SendOnDestroy(ch.m_GameObject);
		}

		static void MarkDestroyed(GameObject go)
		{
			go.m_Destroyed = true;
			foreach (Component c in go.components)
			{
				c.m_Destroyed = true;
				if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
			}
			GameObject.All.Remove(go);
			foreach (Transform ch in go.m_Transform.m_Children.ToArray()) MarkDestroyed(ch.m_GameObject);
		}
	}
}
