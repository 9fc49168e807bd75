// Stands in for UnityEngine.Resources (prefabs, assets, text, PNG textures), TextAsset, ScriptableObject, AsyncOperation and ResourceRequest (files under Assets/Resources).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly string m_Text;
		readonly byte[] m_Bytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_Text = text ?? ""; m_Bytes = System.Text.Encoding.UTF8.GetBytes(m_Text); }
		internal TextAsset(string text, byte[] bytes) { m_Text = text; m_Bytes = bytes; }
		public string text { get { return m_Text; } }
		public byte[] bytes { get { return m_Bytes; } }
		public override string ToString() { return m_Text; }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			Serialization.FillDefaults(so);
			Messages.Send(so, "Awake");
			Messages.Send(so, "OnEnable");
			return so;
		}
		public static ScriptableObject CreateInstance(string className)
		{
			Type t = TypeFinder.Find(className);
			return t == null ? null : CreateInstance(t);
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		internal int m_DoneFrame = -1;
		public bool isDone { get { return m_Done || (m_DoneFrame >= 0 && Time.frameCount >= m_DoneFrame); } }
		public float progress { get { return isDone ? 1f : 0f; } }
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object m_Asset;
		public Object asset { get { return isDone ? m_Asset : null; } }
	}

	public class Resources
	{
		internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Assets", "Resources"); } }

		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		internal static void Reset() { cache.Clear(); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			path = path.Replace('\\', '/').Trim('/');
			string full = Path.Combine(Root, path);
			string prefab = full + ".prefab.json";
			string asset = full + ".asset.json";
			bool wantsComponent = typeof(Component).IsAssignableFrom(type);

			if ((type == typeof(Object) || type == typeof(GameObject) || wantsComponent) && File.Exists(prefab))
			{
				GameObject root = (GameObject)Cached("prefab:" + path, () => Prefabs.LoadTemplate(prefab, path));
				if (root == null) return null;
				if (wantsComponent) return root.GetComponent(type);
				return root;
			}
			if ((type == typeof(Object) || typeof(ScriptableObject).IsAssignableFrom(type)) && File.Exists(asset))
			{
				Object so = Cached("asset:" + path + ":" + type.FullName, () => Prefabs.LoadScriptableObject(asset, path, type));
				return type.IsInstanceOfType(so) ? so : null;
			}
			if (type.IsAssignableFrom(typeof(Texture2D)) && File.Exists(full + ".png"))
				return Cached("png:" + path, () => { Texture2D tex = new Texture2D(0, 0) { name = Path.GetFileName(path) }; tex.LoadImage(File.ReadAllBytes(full + ".png")); return tex; });
			if (type == typeof(Object) || type == typeof(TextAsset))
			{
				string file = FindTextFile(full);
				if (file != null)
					return Cached("text:" + path, () =>
					{
						byte[] bytes = File.ReadAllBytes(file);
						return new TextAsset(File.ReadAllText(file), bytes) { name = Path.GetFileName(path) };
					});
			}
			return null;
		}

		static Object Cached(string key, Func<Object> make)
		{
			if (cache.TryGetValue(key, out Object o) && !Object.IsNull(o)) return o;
			o = make();
			if (o != null) cache[key] = o;
			return o;
		}

		static string FindTextFile(string full)
		{
			string dir = Path.GetDirectoryName(full);
			string name = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir))
			{
				string fn = Path.GetFileName(f);
				if (fn.EndsWith(".prefab.json") || fn.EndsWith(".asset.json") || fn.EndsWith(".meta")) continue;
				if (Path.GetFileNameWithoutExtension(fn) == name || fn == name) return f;
			}
			return null;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in LoadAll(path, typeof(T))) list.Add((T)o);
			return list.ToArray();
		}
		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static Object[] LoadAll(string path, Type type)
		{
			path = path.Replace('\\', '/').Trim('/');
			string dir = Path.Combine(Root, path);
			List<Object> list = new List<Object>();
			if (!Directory.Exists(dir)) return list.ToArray();
			SortedSet<string> names = new SortedSet<string>(StringComparer.Ordinal);
			foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
			{
				string rel = Path.GetRelativePath(Root, f).Replace('\\', '/');
				if (rel.EndsWith(".meta") || rel.EndsWith(".cs")) continue;
				if (rel.EndsWith(".prefab.json")) rel = rel.Substring(0, rel.Length - ".prefab.json".Length);
				else if (rel.EndsWith(".asset.json")) rel = rel.Substring(0, rel.Length - ".asset.json".Length);
				else
				{
					int dot = rel.LastIndexOf('.');
					if (dot > rel.LastIndexOf('/')) rel = rel.Substring(0, dot);
				}
				names.Add(rel);
			}
			foreach (string n in names)
			{
				Object o = Load(n, type);
				if (o != null) list.Add(o);
			}
			return list.ToArray();
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			return new ResourceRequest { m_Asset = Load(path, type), m_DoneFrame = Time.frameCount + 1 };
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { m_Done = true }; }
	}
}
