// Stands in for UnityEngine.Events: UnityAction delegates and UnityEvent with runtime and persistent (prefab) listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
	public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

	// A listener set in a prefab: a method by name on a target, with an optional fixed argument.
	[Serializable]
	internal class PersistentCall
	{
		public Object target;
		public string methodName;
		public object argument;
		public bool hasArgument;

		internal void Invoke(object[] eventArgs)
		{
			if (Object.IsNull(target)) return;
			object receiver = target;
			MethodInfo m = FindMethod(target.GetType());
			if (m == null && target is GameObject go)
			{
				foreach (Component c in go.components)
				{
					m = FindMethod(c.GetType());
					if (m != null) { receiver = c; break; }
				}
			}
			if (m == null) { Debug.LogError("UnityEvent: no method " + methodName + " on " + target.name); return; }
			object[] args = null;
			int n = m.GetParameters().Length;
			if (n == 1) args = new[] { hasArgument ? argument : (eventArgs.Length > 0 ? eventArgs[0] : null) };
			else if (n > 1) args = eventArgs;
			Messages.Call(m, receiver, args);
		}

		MethodInfo FindMethod(Type type)
		{
			for (Type t = type; t != null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == methodName && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) return m;
			return null;
		}
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		[SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
		[NonSerialized] internal List<Delegate> m_Runtime = new List<Delegate>();

		internal void AddPersistent(Object target, string method, object argument, bool hasArgument)
		{
			m_PersistentCalls.Add(new PersistentCall { target = target, methodName = method, argument = argument, hasArgument = hasArgument });
		}

		protected void AddDelegate(Delegate d) { if (d != null) m_Runtime.Add(d); }
		protected void RemoveDelegate(Delegate d) { m_Runtime.Remove(d); }

		protected void InvokeAll(object[] args)
		{
			foreach (PersistentCall p in m_PersistentCalls.ToArray()) p.Invoke(args);
			foreach (Delegate d in m_Runtime.ToArray())
			{
				try { d.DynamicInvoke(args.Length == 0 ? null : args); }
				catch (TargetInvocationException e) when (e.InnerException != null) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { AddDelegate(call); }
		public void RemoveListener(UnityAction call) { RemoveDelegate(call); }
		public void Invoke() { InvokeAll(new object[0]); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { AddDelegate(call); }
		public void RemoveListener(UnityAction<T0> call) { RemoveDelegate(call); }
		public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); }
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { AddDelegate(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { RemoveDelegate(call); }
		public void Invoke(T0 arg0, T1 arg1) { InvokeAll(new object[] { arg0, arg1 }); }
	}

	[Serializable]
	public class UnityEvent<T0, T1, T2> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1, T2> call) { AddDelegate(call); }
		public void RemoveListener(UnityAction<T0, T1, T2> call) { RemoveDelegate(call); }
		public void Invoke(T0 arg0, T1 arg1, T2 arg2) { InvokeAll(new object[] { arg0, arg1, arg2 }); }
	}
}
