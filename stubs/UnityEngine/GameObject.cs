// Stands in for UnityEngine.GameObject: components, activation, hierarchy registry, messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		// Every live scene object (prefab templates are not in it).
		internal static List<GameObject> All = new List<GameObject>();
		// While > 0, new GameObjects are templates: not in All, no messages (prefab loading, cloning).
		internal static int templateDepth;

		internal readonly List<Component> components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_Active = true;
		internal bool isTemplate;
		internal string sceneName;
		string m_GoName;

		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			m_GoName = name ?? "";
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			components.Add(m_Transform);
			isTemplate = templateDepth > 0;
			if (!isTemplate) Register();
		}
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}

		internal void Register()
		{
			isTemplate = false;
			if (sceneName == null) sceneName = SceneManagement.SceneManager.newObjectsScene ?? SceneManagement.SceneManager.activeSceneName;
			All.Add(this);
		}

		internal override string GetName() { return m_GoName; }
		internal override void SetName(string value) { m_GoName = value ?? ""; }

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_Active; } }
		public bool activeInHierarchy
		{
			get
			{
				if (!m_Active) return false;
				Transform p = m_Transform.m_Parent;
				return p == null || p.m_GameObject.activeInHierarchy;
			}
		}
		public SceneManagement.Scene scene { get { return new SceneManagement.Scene(m_Transform.root.m_GameObject.sceneName); } }

		public bool CompareTag(string t) { return tag == t; }

		public void SetActive(bool value)
		{
			if (m_Active == value || m_Destroyed) return;
			bool was = activeInHierarchy;
			m_Active = value;
			bool now = activeInHierarchy;
			if (!was && now) Lifecycle.Activate(this);
			else if (was && !now) Lifecycle.Deactivate(this);
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (m_Destroyed) return null;
			if (type == typeof(Transform)) return m_Transform;
			if (type == typeof(RectTransform))
			{
				if (m_Transform is RectTransform existing) return existing;
				RectTransform rt = new RectTransform();
				ReplaceTransform(rt);
				return rt;
			}
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type req in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (req != null && !req.IsAbstract && !req.IsInterface && GetComponent(req) == null) AddComponent(req);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			components.Add(c);
			Serialization.FillDefaults(c);
			if (!isTemplate && activeInHierarchy && c is MonoBehaviour mb) Lifecycle.Wake(mb);
			return c;
		}

		internal void ReplaceTransform(Transform rt)
		{
			Transform old = m_Transform;
			rt.m_GameObject = this;
			rt.m_LocalPosition = old.m_LocalPosition;
			rt.m_LocalRotation = old.m_LocalRotation;
			rt.m_LocalScale = old.m_LocalScale;
			rt.m_Parent = old.m_Parent;
			if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
			rt.m_Children.AddRange(old.m_Children);
			foreach (Transform ch in rt.m_Children) ch.m_Parent = rt;
			components[components.IndexOf(old)] = rt;
			m_Transform = rt;
			old.m_Destroyed = true;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if ((c.GetType().Name == type || c.GetType().FullName == type) && !c.m_Destroyed) return c;
			return null;
		}
		public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components) if (c is T t && !c.m_Destroyed) list.Add(t);
			return list.ToArray();
		}
		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) list.Add(c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return null;
			Component c = GetComponent(type);
			if (c != null) return c;
			foreach (Transform ch in m_Transform.m_Children.ToArray())
			{
				c = ch.m_GameObject.GetComponentInChildren(type, includeInactive);
				if (c != null) return c;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			CollectInChildren(list, includeInactive);
			return list.ToArray();
		}
		void CollectInChildren<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in components) if (c is T t && !c.m_Destroyed) list.Add(t);
			foreach (Transform ch in m_Transform.m_Children.ToArray()) ch.m_GameObject.CollectInChildren(list, includeInactive);
		}

		public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }
		public T GetComponentInParent<T>(bool includeInactive)
		{
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
			{
				if (!includeInactive && !t.m_GameObject.activeInHierarchy) continue;
				T c = t.m_GameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
				if (includeInactive || t.m_GameObject.activeInHierarchy) list.AddRange(t.m_GameObject.GetComponents<T>());
			return list.ToArray();
		}

		// ---- finding ----

		public static GameObject Find(string name)
		{
			foreach (GameObject go in All.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				if (name.Contains("/"))
				{
					string path = name.TrimStart('/');
					int slash = path.IndexOf('/');
					if (go.m_Transform.m_Parent == null && go.name == path.Substring(0, slash))
					{
						Transform t = go.m_Transform.Find(path.Substring(slash + 1));
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				}
				else if (go.name == name) return go;
			}
			return null;
		}

		// ---- messages ----

		// Calls the named message (one argument) on every enabled MonoBehaviour of this object.
		internal void SendMessageToComponents(string name, object arg)
		{
			if (m_Destroyed || isTemplate) return;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb && !mb.m_Destroyed && mb.enabled) Messages.Send(mb, name, arg, true);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb && !mb.m_Destroyed) Messages.Send(mb, methodName, value, value != null);
		}
		public void BroadcastMessage(string methodName)
		{
			SendMessage(methodName);
			foreach (Transform ch in m_Transform.m_Children.ToArray()) ch.m_GameObject.BroadcastMessage(methodName);
		}
	}
}
