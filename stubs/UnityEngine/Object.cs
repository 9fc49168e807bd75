// Stands in for UnityEngine.Object: fake null, Destroy (deferred), Instantiate (deep clone), DontDestroyOnLoad, FindObjectOfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int nextInstanceId;

		string m_Name = "";
		internal bool m_Destroyed;
		readonly int m_InstanceID = ++nextInstanceId;

		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value; }

		public int GetInstanceID() { return m_InstanceID; }

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override bool Equals(object other)
		{
			if (other == null) return IsNull(this);
			return other is Object o && this == o;
		}
		public override int GetHashCode() { return m_InstanceID; }
		public override string ToString() { return IsNull(this) ? "null" : name + " (" + GetType().FullName + ")"; }

		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

		// ---- destruction ----

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Lifecycle.QueueDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Lifecycle.DestroyNow(obj); }
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyImmediate(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			if (IsNull(target)) return;
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			go.transform.root.gameObject.sceneName = SceneManagement.SceneManager.DontDestroyOnLoadName;
		}

		// ---- finding ----

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in GameObject.All.ToArray())
			{
				if (IsNull(go) || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) return go;
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && !IsNull(c)) return c;
			}
			return null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject go in GameObject.All.ToArray())
			{
				if (IsNull(go) || !go.activeInHierarchy) continue;
				if (go is T g) found.Add(g);
				foreach (Component c in go.components)
					if (c is T t && !IsNull(c)) found.Add(t);
			}
			return found.ToArray();
		}

		// ---- instantiation ----

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent, false); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

		public static Object Instantiate(Object original)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			return Cloner.Instantiate(original, null, (t, src) => { t.position = src.position; t.rotation = src.rotation; });
		}
		public static Object Instantiate(Object original, Transform parent) { return Instantiate(original, parent, false); }
		public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			return Cloner.Instantiate(original, parent, (t, src) =>
			{
				if (worldPositionStays) { t.position = src.position; t.rotation = src.rotation; }
				else { t.localPosition = src.localPosition; t.localRotation = src.localRotation; }
			});
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Instantiate(original, position, rotation, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			return Cloner.Instantiate(original, parent, (t, src) => { t.position = position; t.rotation = rotation; });
		}
	}
}
