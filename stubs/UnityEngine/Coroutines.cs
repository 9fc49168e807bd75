// Stands in for Unity's coroutine scheduler and yield instructions (Coroutine, WaitForSeconds, WaitForSecondsRealtime, ...).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float m_WaitUntil;
		public float waitTime { get; set; }
		public WaitForSecondsRealtime(float time) { waitTime = time; m_WaitUntil = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < m_WaitUntil; } }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return !m_Predicate(); } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return m_Predicate(); } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitFor;
		internal int yieldFrame;
		internal double waitUntil;
		internal bool done;
		internal Coroutine() { }
	}

	internal static class Coroutines
	{
		static readonly List<Coroutine> running = new List<Coroutine>();

		internal static void Reset() { running.Clear(); }

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner, root = routine };
			co.stack.Push(routine);
			running.Add(co);
			Advance(co);
			return co;
		}

		internal static void Stop(MonoBehaviour owner, Coroutine co)
		{
			if (co == null || co.owner != owner) return;
			Finish(co);
		}

		internal static void Stop(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine co in running.ToArray())
				if (co.owner == (object)owner && co.root == routine) Finish(co);
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			for (int i = running.Count - 1; i >= 0; i--)
				if (ReferenceEquals(running[i].owner, owner)) { running[i].done = true; running.RemoveAt(i); }
		}

		static void Finish(Coroutine co)
		{
			co.done = true;
			running.Remove(co);
		}

		// Runs the coroutine until its next yield (or its end).
		static void Advance(Coroutine co)
		{
			while (!co.done)
			{
				if (co.stack.Count == 0) { Finish(co); return; }
				IEnumerator top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Finish(co); return; }
				if (co.done) return;
				if (!moved) { co.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.stack.Push(nested); continue; }
				co.waitFor = y;
				co.yieldFrame = Time.frameCount;
				if (y is WaitForSeconds ws) co.waitUntil = Time.s_Time + ws.m_Seconds;
				return;
			}
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object y = co.waitFor;
			if (y is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (y is CustomYieldInstruction cy) return !cy.keepWaiting;
			if (Time.frameCount <= co.yieldFrame) return false;
			if (y is WaitForSeconds) return Time.s_Time >= co.waitUntil;
			if (y is Coroutine other) return other.done;
			if (y is AsyncOperation op) return op.isDone;
			return true;
		}

		// Called once per frame after Update (endOfFrame false) and after LateUpdate (endOfFrame true).
		internal static void Step(bool endOfFrame)
		{
			foreach (Coroutine co in running.ToArray())
			{
				if (co.done) continue;
				MonoBehaviour mb = co.owner;
				if (Object.IsNull(mb) || !mb.gameObject.activeInHierarchy) { Finish(co); continue; }
				if (Ready(co, endOfFrame)) Advance(co);
			}
		}
	}
}
