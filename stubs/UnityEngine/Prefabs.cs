// Stands in for Unity's serialization: Instantiate's deep copy, prefabs from <path>.prefab.json, ScriptableObjects from <path>.asset.json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
	// Finds types by simple or full name in the loaded assemblies (the stand-ins and the game).
	internal static class TypeFinder
	{
		static readonly Dictionary<string, Type> cache = new Dictionary<string, Type>();
		static bool triedGame;

		internal static List<Assembly> Assemblies()
		{
			if (!triedGame)
			{
				triedGame = true;
				try { Assembly.Load("Game"); } catch (Exception) { }
			}
			Assembly stubs = typeof(Object).Assembly;
			string stubsName = stubs.GetName().Name;
			List<Assembly> list = new List<Assembly>();
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (a == stubs || a.GetReferencedAssemblies().Any(r => r.Name == stubsName)) list.Add(a);
			}
			return list;
		}

		internal static Type Find(string name) { return Find(name, null); }
		internal static Type Find(string name, Type baseType)
		{
			string key = name + "|" + baseType;
			if (cache.TryGetValue(key, out Type found)) return found;
			List<Type> simple = new List<Type>();
			foreach (Assembly a in Assemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				foreach (Type t in types)
				{
					if (baseType != null && !baseType.IsAssignableFrom(t)) continue;
					if (t.FullName == name) { found = t; break; }
					if (t.Name == name) simple.Add(t);
				}
				if (found != null) break;
			}
			if (found == null && simple.Count > 0)
			{
				found = simple.FirstOrDefault(t => t.Assembly != typeof(Object).Assembly) ?? simple[0];
				if (simple.Count > 1) Debug.LogWarning("Type name '" + name + "' is ambiguous; using " + found.FullName + " (write the full name)");
			}
			cache[key] = found;
			return found;
		}

		// The stand-in type a placeholder gets for a field type (Collider2D -> BoxCollider2D, Graphic -> Image, ...).
		internal static Type Concrete(Type t)
		{
			if (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
			string preferred = t.FullName == "UnityEngine.Collider2D" ? "UnityEngine.BoxCollider2D"
				: t.FullName == "UnityEngine.Collider" ? "UnityEngine.BoxCollider"
				: t.FullName == "UnityEngine.Renderer" ? "UnityEngine.SpriteRenderer" : null;
			Type p = preferred == null ? null : typeof(Object).Assembly.GetType(preferred);
			if (p != null && t.IsAssignableFrom(p)) return p;
			if (!t.IsAbstract) return t;
			return typeof(Object).Assembly.GetTypes().Where(x => t.IsAssignableFrom(x) && !x.IsAbstract && !x.IsGenericTypeDefinition)
				.OrderBy(x => x.Name, StringComparer.Ordinal).FirstOrDefault();
		}
	}

	internal static class Serialization
	{
		internal static readonly object Skip = new object();
		static readonly Dictionary<Type, List<FieldInfo>> serializedCache = new Dictionary<Type, List<FieldInfo>>();
		static readonly Dictionary<Type, List<FieldInfo>> cloneCache = new Dictionary<Type, List<FieldInfo>>();
		static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform), typeof(GameObject) };

		internal static bool IsStub(Type t) { return t.Assembly == typeof(Object).Assembly; }
		static bool IsBcl(Type t) { return t.Assembly == typeof(object).Assembly || t.Namespace != null && t.Namespace.StartsWith("System"); }

		internal static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		// A class or struct whose fields Unity serializes inline.
		internal static bool IsSerializableClass(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsArray || t.IsInterface || t.IsAbstract || IsBcl(t)) return false;
			if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || t.IsGenericTypeDefinition) return false;
#pragma warning disable SYSLIB0050
			return (t.Attributes & TypeAttributes.Serializable) != 0 || IsStub(t);
#pragma warning restore SYSLIB0050
		}

		// Whether Unity would serialize a field of this type.
		internal static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && !IsList(t.GetElementType()) && IsSerializableType(t.GetElementType());
			if (IsList(t)) { Type e = t.GetGenericArguments()[0]; return !e.IsArray && !IsList(e) && IsSerializableType(e); }
			return IsSerializableClass(t);
		}

		static bool IsSerializedField(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
			return IsSerializableType(f.FieldType);
		}

		// Unity's serialized fields: public or [SerializeField], of a serializable type, base classes included.
		internal static List<FieldInfo> SerializedFields(Type type)
		{
			if (serializedCache.TryGetValue(type, out List<FieldInfo> list)) return list;
			list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && !engineBases.Contains(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsSerializedField(f)) list.Add(f);
			serializedCache[type] = list;
			return list;
		}

		// Fields Instantiate copies: the serialized ones; for stand-in types every field below the engine bases.
		internal static List<FieldInfo> CloneFields(Type type)
		{
			if (cloneCache.TryGetValue(type, out List<FieldInfo> list)) return list;
			list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && !engineBases.Contains(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (IsStub(t))
					{
						if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
						list.Add(f);
					}
					else if (IsSerializedField(f)) list.Add(f);
				}
			cloneCache[type] = list;
			return list;
		}

		internal static object NewInstance(Type t)
		{
			if (t.IsValueType) return Activator.CreateInstance(t);
			if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(t, true);
			return RuntimeHelpers.GetUninitializedObject(t);
		}

		// What Unity leaves in unset serialized fields: "" strings, empty arrays and lists, new serializable classes.
		internal static void FillDefaults(object target) { FillDefaults(target, 0); }
		static void FillDefaults(object target, int depth)
		{
			if (depth > 7) return;
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				object v = f.GetValue(target);
				if (v != null) continue;
				Type ft = f.FieldType;
				if (ft == typeof(string)) f.SetValue(target, "");
				else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
				else if (IsList(ft)) f.SetValue(target, Activator.CreateInstance(ft));
				else if (!ft.IsValueType && IsSerializableClass(ft))
				{
					object inst = NewInstance(ft);
					FillDefaults(inst, depth + 1);
					f.SetValue(target, inst);
				}
			}
		}

		// Deep copy of a field value for Instantiate: objects inside the copied hierarchy are re-pointed into the copy.
		internal static object CloneValue(object v, IDictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
			if (v is Delegate) return Skip;
			if (depth > 10) return Skip;
			if (t.IsValueType)
			{
				if (IsStub(t) || IsBcl(t)) return v;
				object copy = Activator.CreateInstance(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					object fv = CloneValue(f.GetValue(v), map, depth + 1);
					if (fv != Skip) f.SetValue(copy, fv);
				}
				return copy;
			}
			if (t.IsArray)
			{
				Array src = (Array)v;
				Array dst = Array.CreateInstance(t.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++)
				{
					object e = CloneValue(src.GetValue(i), map, depth + 1);
					if (e != Skip) dst.SetValue(e, i);
				}
				return dst;
			}
			if (IsList(t))
			{
				IList dst = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v)
				{
					object c = CloneValue(e, map, depth + 1);
					dst.Add(c == Skip ? null : c);
				}
				return dst;
			}
			if (IsSerializableClass(t))
			{
				object dst = NewInstance(t);
				CopyFields(v, dst, map, depth + 1);
				return dst;
			}
			return Skip;
		}

		internal static void CopyFields(object src, object dst, IDictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in CloneFields(src.GetType()))
			{
				object v = CloneValue(f.GetValue(src), map, depth);
				if (v != Skip) f.SetValue(dst, v);
			}
		}
	}

	// Instantiate: deep clone of a GameObject hierarchy with all components and field values.
	internal static class Cloner
	{
		internal static Object Instantiate(Object original, Transform parent, Action<Transform, Transform> applyPose)
		{
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				Object copy = original.ShallowCopy();
				if (original is ScriptableObject)
				{
					copy = (Object)Activator.CreateInstance(original.GetType(), true);
					Serialization.CopyFields(original, copy, new Dictionary<Object, Object>(), 0);
				}
				copy.m_Destroyed = false;
				copy.name = original.name + "(Clone)";
				return copy;
			}

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject clone;
			GameObject.templateDepth++;
			try
			{
				clone = CloneTree(srcGo, map);
				foreach (KeyValuePair<Object, Object> kv in map.ToArray())
				{
					if (kv.Key is Behaviour sb) ((Behaviour)kv.Value).enabled = sb.enabled;
					if (kv.Key is Component && !(kv.Key is Transform) || kv.Key is RectTransform)
						Serialization.CopyFields(kv.Key, kv.Value, map, 0);
				}
				clone.name = srcGo.name + "(Clone)";
				if (parent != null) clone.m_Transform.SetParent(parent, false);
				applyPose(clone.m_Transform, srcGo.m_Transform);
			}
			finally { GameObject.templateDepth--; }

			if (parent == null || !parent.m_GameObject.isTemplate)
			{
				Register(clone);
				if (clone.activeInHierarchy) Lifecycle.Activate(clone);
			}
			return original is Component ? map[original] : clone;
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name);
			go.m_Active = src.m_Active;
			go.layer = src.layer;
			go.tag = src.tag;
			map[src] = go;
			if (src.m_Transform is RectTransform) go.ReplaceTransform(new RectTransform());
			Transform st = src.m_Transform, dt = go.m_Transform;
			dt.m_LocalPosition = st.m_LocalPosition;
			dt.m_LocalRotation = st.m_LocalRotation;
			dt.m_LocalScale = st.m_LocalScale;
			map[st] = dt;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_GameObject = go;
				go.components.Add(n);
				map[c] = n;
			}
			foreach (Transform ch in st.m_Children)
			{
				if (ch.m_GameObject.m_Destroyed) continue;
				GameObject cc = CloneTree(ch.m_GameObject, map);
				cc.m_Transform.m_Parent = dt;
				dt.m_Children.Add(cc.m_Transform);
			}
			return go;
		}

		internal static void Register(GameObject go)
		{
			go.Register();
			foreach (Transform ch in go.m_Transform.m_Children) Register(ch.m_GameObject);
		}
	}

	// Prefab templates from JSON (see DESIGN.md "Prefabs") and ScriptableObjects from .asset.json.
	internal static class Prefabs
	{
		static readonly JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
		static readonly HashSet<string> loading = new HashSet<string>();

		class Context
		{
			public string file;
			public GameObject root;
			public readonly List<KeyValuePair<Object, JsonElement>> pending = new List<KeyValuePair<Object, JsonElement>>();
			public readonly HashSet<Component> autoAdded = new HashSet<Component>();
		}

		internal static GameObject LoadTemplate(string file, string path)
		{
			if (!loading.Add(file)) { Debug.LogError("Prefab " + path + " refers to itself"); return null; }
			GameObject.templateDepth++;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), options))
				{
					Context ctx = new Context { file = path };
					ctx.root = BuildNode(doc.RootElement, null, ctx);
					foreach (KeyValuePair<Object, JsonElement> p in ctx.pending) ApplyFields(p.Key, p.Value, ctx);
					foreach (Component c in AllComponents(ctx.root)) FillUnset(c, c.gameObject, 0);
					return ctx.root;
				}
			}
			catch (Exception e) when (!(e is OutOfMemoryException))
			{
				Debug.LogError("Prefab " + path + ": " + e.Message);
				return null;
			}
			finally
			{
				GameObject.templateDepth--;
				loading.Remove(file);
			}
		}

		internal static Object LoadScriptableObject(string file, string path, Type type)
		{
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), options))
				{
					JsonElement root = doc.RootElement;
					Type t = type;
					if (root.TryGetProperty("$type", out JsonElement tn)) t = TypeFinder.Find(tn.GetString(), typeof(ScriptableObject));
					else if (t.IsAbstract || t == typeof(ScriptableObject) || t == typeof(Object)) t = TypeFinder.Find(Path.GetFileName(path), typeof(ScriptableObject));
					if (t == null || !typeof(ScriptableObject).IsAssignableFrom(t)) { Debug.LogError("Asset " + path + ": no ScriptableObject type"); return null; }
					ScriptableObject so = (ScriptableObject)Activator.CreateInstance(t, true);
					Serialization.FillDefaults(so);
					so.name = Path.GetFileName(path);
					ApplyFields(so, root, new Context { file = path });
					Messages.Send(so, "Awake");
					Messages.Send(so, "OnEnable");
					return so;
				}
			}
			catch (Exception e) when (!(e is OutOfMemoryException))
			{
				Debug.LogError("Asset " + path + ": " + e.Message);
				return null;
			}
		}

		static IEnumerable<Component> AllComponents(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) yield return c;
			foreach (Transform ch in go.m_Transform.m_Children.ToArray())
				foreach (Component c in AllComponents(ch.m_GameObject)) yield return c;
		}

		static GameObject BuildNode(JsonElement el, Transform parent, Context ctx)
		{
			string name = el.TryGetProperty("name", out JsonElement n) ? n.GetString() : "GameObject";
			GameObject go = new GameObject(name);
			if (el.TryGetProperty("active", out JsonElement a)) go.m_Active = a.GetBoolean();
			if (el.TryGetProperty("layer", out JsonElement l)) go.layer = l.ValueKind == JsonValueKind.Number ? l.GetInt32() : LayerByName(l.GetString());
			if (el.TryGetProperty("tag", out JsonElement tg)) go.tag = tg.GetString();
			if (parent != null)
			{
				go.m_Transform.m_Parent = parent;
				parent.m_Children.Add(go.m_Transform);
			}
			if (el.TryGetProperty("components", out JsonElement comps))
			{
				foreach (JsonProperty p in comps.EnumerateObject())
				{
					Type t = TypeFinder.Find(p.Name, typeof(Component));
					if (t == null) { Debug.LogError("Prefab " + ctx.file + ": unknown component type " + p.Name); continue; }
					Component c;
					if (typeof(Transform).IsAssignableFrom(t)) c = go.AddComponent(t);
					else
					{
						c = go.components.FirstOrDefault(x => x.GetType() == t && ctx.autoAdded.Remove(x));
						if (c == null)
						{
							HashSet<Component> before = new HashSet<Component>(go.components);
							c = go.AddComponent(t);
							foreach (Component x in go.components) if (x != c && !before.Contains(x)) ctx.autoAdded.Add(x);
						}
					}
					ctx.pending.Add(new KeyValuePair<Object, JsonElement>(c, p.Value));
				}
			}
			Transform tr = go.m_Transform;
			if (el.TryGetProperty("position", out JsonElement pos)) tr.m_LocalPosition = (Vector3)Convert(pos, typeof(Vector3), ctx);
			if (el.TryGetProperty("rotation", out JsonElement rot)) tr.m_LocalRotation = (Quaternion)Convert(rot, typeof(Quaternion), ctx);
			if (el.TryGetProperty("scale", out JsonElement sc)) tr.m_LocalScale = (Vector3)Convert(sc, typeof(Vector3), ctx);
			if (el.TryGetProperty("children", out JsonElement children))
				foreach (JsonElement ch in children.EnumerateArray()) BuildNode(ch, tr, ctx);
			return go;
		}

		static int LayerByName(string name)
		{
			return Math.Max(0, LayerMask.NameToLayer(name));
		}

		static MemberInfo FindMember(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (f != null && !f.IsInitOnly) return f;
			}
			for (Type t = type; t != null; t = t.BaseType)
			{
				PropertyInfo p = t.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0) return p;
			}
			return null;
		}

		static void ApplyFields(object target, JsonElement fields, Context ctx)
		{
			if (fields.ValueKind != JsonValueKind.Object) return;
			foreach (JsonProperty p in fields.EnumerateObject())
			{
				if (p.Name == "$type") continue;
				MemberInfo m = FindMember(target.GetType(), p.Name);
				if (m == null) { Debug.LogError("Prefab " + ctx.file + ": " + target.GetType().Name + " has no field " + p.Name); continue; }
				Type mt = m is FieldInfo fi ? fi.FieldType : ((PropertyInfo)m).PropertyType;
				object value;
				if (typeof(UnityEventBase).IsAssignableFrom(mt))
				{
					object existing = m is FieldInfo f0 ? f0.GetValue(target) : ((PropertyInfo)m).GetValue(target);
					value = ConvertEvent(p.Value, mt, existing as UnityEventBase, ctx);
				}
				else value = Convert(p.Value, mt, ctx);
				if (m is FieldInfo f) f.SetValue(target, value);
				else ((PropertyInfo)m).SetValue(target, value);
			}
		}

		static UnityEventBase ConvertEvent(JsonElement e, Type t, UnityEventBase existing, Context ctx)
		{
			UnityEventBase ev = existing ?? (UnityEventBase)Serialization.NewInstance(t);
			if (e.ValueKind != JsonValueKind.Array) return ev;
			foreach (JsonElement item in e.EnumerateArray())
			{
				Object target = item.TryGetProperty("target", out JsonElement te) ? (Object)ResolveRef(te.GetString(), typeof(Object), ctx) : null;
				string method = item.TryGetProperty("method", out JsonElement me) ? me.GetString() : null;
				if (target == null || method == null) { Debug.LogError("Prefab " + ctx.file + ": bad listener " + item.GetRawText()); continue; }
				bool hasArg = item.TryGetProperty("arg", out JsonElement arg);
				object argValue = null;
				if (hasArg)
				{
					Type pt = ListenerParameterType(target, method);
					argValue = pt == null ? null : Convert(arg, pt, ctx);
				}
				ev.AddPersistent(target, method, argValue, hasArg);
			}
			return ev;
		}

		static Type ListenerParameterType(Object target, string method)
		{
			List<Type> types = new List<Type> { target.GetType() };
			if (target is GameObject go) types.AddRange(go.components.Select(c => c.GetType()));
			foreach (Type type in types)
				for (Type t = type; t != null; t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == method && m.GetParameters().Length == 1) return m.GetParameters()[0].ParameterType;
			return null;
		}

		static float F(JsonElement e) { return e.ValueKind == JsonValueKind.String ? float.Parse(e.GetString(), CultureInfo.InvariantCulture) : e.GetSingle(); }

		static float[] Floats(JsonElement e)
		{
			if (e.ValueKind == JsonValueKind.Number) return new[] { F(e) };
			return e.EnumerateArray().Select(F).ToArray();
		}
		static float At(float[] a, int i, float d) { return i < a.Length ? a[i] : d; }

		static object Convert(JsonElement e, Type t, Context ctx)
		{
			if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			if (t == typeof(bool)) return e.ValueKind == JsonValueKind.String ? bool.Parse(e.GetString()) : e.GetBoolean();
			if (t.IsEnum)
			{
				if (e.ValueKind == JsonValueKind.Number) return Enum.ToObject(t, e.GetInt64());
				return Enum.Parse(t, e.GetString().Replace('|', ','), true);
			}
			if (t.IsPrimitive || t == typeof(decimal))
			{
				if (e.ValueKind == JsonValueKind.String) return System.Convert.ChangeType(e.GetString(), t, CultureInfo.InvariantCulture);
				if (t == typeof(float)) return e.GetSingle();
				if (t == typeof(double)) return e.GetDouble();
				if (e.TryGetInt64(out long lv)) return System.Convert.ChangeType(lv, t, CultureInfo.InvariantCulture);
				return System.Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
			}
			if (e.ValueKind == JsonValueKind.Array || e.ValueKind == JsonValueKind.Number || e.ValueKind == JsonValueKind.String && t == typeof(Color))
			{
				if (t == typeof(Vector2)) { float[] a = Floats(e); return new Vector2(At(a, 0, 0f), At(a, 1, 0f)); }
				if (t == typeof(Vector3)) { float[] a = Floats(e); return new Vector3(At(a, 0, 0f), At(a, 1, 0f), At(a, 2, 0f)); }
				if (t == typeof(Vector4)) { float[] a = Floats(e); return new Vector4(At(a, 0, 0f), At(a, 1, 0f), At(a, 2, 0f), At(a, 3, 0f)); }
				if (t == typeof(Quaternion))
				{
					float[] a = Floats(e);
					return a.Length == 4 ? new Quaternion(a[0], a[1], a[2], a[3]) : Quaternion.Euler(At(a, 0, 0f), At(a, 1, 0f), At(a, 2, 0f));
				}
				if (t == typeof(Color) || t == typeof(Color32))
				{
					Color c;
					if (e.ValueKind == JsonValueKind.String)
					{
						string s = e.GetString().TrimStart('#');
						byte[] b = Enumerable.Range(0, s.Length / 2).Select(i => System.Convert.ToByte(s.Substring(i * 2, 2), 16)).ToArray();
						c = new Color(b[0] / 255f, b[1] / 255f, b[2] / 255f, b.Length > 3 ? b[3] / 255f : 1f);
					}
					else { float[] a = Floats(e); c = new Color(At(a, 0, 0f), At(a, 1, 0f), At(a, 2, 0f), At(a, 3, 1f)); }
					return t == typeof(Color) ? (object)c : (Color32)c;
				}
				if (t == typeof(Rect)) { float[] a = Floats(e); return new Rect(At(a, 0, 0f), At(a, 1, 0f), At(a, 2, 0f), At(a, 3, 0f)); }
				if (t == typeof(Bounds))
				{
					JsonElement[] parts = e.EnumerateArray().ToArray();
					return new Bounds((Vector3)Convert(parts[0], typeof(Vector3), ctx), (Vector3)Convert(parts[1], typeof(Vector3), ctx));
				}
			}
			// an object value for a stand-in asset (a Sprite: {}) makes one in place: blank art
			if (typeof(Object).IsAssignableFrom(t) && !(e.ValueKind == JsonValueKind.Object && Serialization.IsStub(t) && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject)))
				return e.ValueKind == JsonValueKind.String ? ResolveRef(e.GetString(), t, ctx) : null;
			if (t.IsArray)
			{
				Type et = t.GetElementType();
				JsonElement[] items = e.ValueKind == JsonValueKind.Array ? e.EnumerateArray().ToArray() : new[] { e };
				Array arr = Array.CreateInstance(et, items.Length);
				for (int i = 0; i < items.Length; i++) arr.SetValue(Convert(items[i], et, ctx), i);
				return arr;
			}
			if (Serialization.IsList(t))
			{
				Type et = t.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(t);
				if (e.ValueKind == JsonValueKind.Array) foreach (JsonElement item in e.EnumerateArray()) list.Add(Convert(item, et, ctx));
				return list;
			}
			if (typeof(UnityEventBase).IsAssignableFrom(t)) return ConvertEvent(e, t, null, ctx);
			if (e.ValueKind == JsonValueKind.Object)
			{
				object inst = Serialization.NewInstance(t);
				Serialization.FillDefaults(inst);
				ApplyFields(inst, e, ctx);
				return inst;
			}
			throw new FormatException("cannot read " + e.GetRawText() + " as " + t.Name);
		}

		// "a/b#Type": a path inside the prefab ("" = root), optionally naming one component; else a Resources path.
		static object ResolveRef(string s, Type t, Context ctx)
		{
			string path = s, typeName = null;
			int hash = s.IndexOf('#');
			if (hash >= 0) { path = s.Substring(0, hash); typeName = s.Substring(hash + 1); }
			Transform tr = ctx.root == null ? null : path.Length == 0 ? ctx.root.m_Transform : ctx.root.m_Transform.Find(path);
			if (tr == null)
			{
				Object res;
				if (typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject) || typeName != null)
				{
					GameObject rgo = Resources.Load<GameObject>(path);
					res = rgo == null ? null : typeName != null ? FindComponent(rgo, typeName) : t == typeof(GameObject) ? rgo : rgo.GetComponent(t);
					if (res is Component rc && t == typeof(GameObject)) res = rc.gameObject;
				}
				else res = Resources.Load(path, t);
				if (res == null) Debug.LogError((ctx.root == null ? "Asset " : "Prefab ") + ctx.file + ": reference '" + s + "' not found");
				return res != null && t.IsInstanceOfType(res) ? res : null;
			}
			GameObject go = tr.m_GameObject;
			if (typeName != null)
			{
				Component c = FindComponent(go, typeName);
				if (c == null) { Debug.LogError("Prefab " + ctx.file + ": no component " + typeName + " on '" + path + "'"); return null; }
				if (t == typeof(GameObject)) return go;
				return t.IsInstanceOfType(c) ? c : null;
			}
			if (t == typeof(GameObject) || t == typeof(Object)) return go;
			Component comp = go.GetComponent(t);
			if (comp == null) Debug.LogError("Prefab " + ctx.file + ": no " + t.Name + " on '" + path + "'");
			return comp;
		}

		static Component FindComponent(GameObject go, string typeName)
		{
			Component c = go.GetComponent(typeName);
			if (c != null) return c;
			Type t = TypeFinder.Find(typeName);
			return t == null ? null : go.GetComponent(t);
		}

		// Unset serialized fields: "" / empty / new, and a blank placeholder child for a stand-in component reference.
		static void FillUnset(object target, GameObject owner, int depth)
		{
			if (depth > 6) return;
			foreach (FieldInfo f in Serialization.SerializedFields(target.GetType()))
			{
				Type ft = f.FieldType;
				object v = f.GetValue(target);
				if (v is Object uo ? !Object.IsNull(uo) : v != null)
				{
					if (!ft.IsValueType && Serialization.IsSerializableClass(ft) && !(v is UnityEventBase)) FillUnset(v, owner, depth + 1);
					continue;
				}
				if (ft == typeof(string)) f.SetValue(target, "");
				else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
				else if (Serialization.IsList(ft)) f.SetValue(target, Activator.CreateInstance(ft));
				else if (!ft.IsValueType && Serialization.IsSerializableClass(ft))
				{
					object inst = Serialization.NewInstance(ft);
					f.SetValue(target, inst);
					FillUnset(inst, owner, depth + 1);
				}
				else if (typeof(Component).IsAssignableFrom(ft) && Serialization.IsStub(ft) && depth < 3)
				{
					Type concrete = TypeFinder.Concrete(ft);
					if (concrete == null) continue;
					GameObject ph = new GameObject(f.Name);
					ph.m_Transform.m_Parent = owner.m_Transform;
					owner.m_Transform.m_Children.Add(ph.m_Transform);
					Component c = ph.AddComponent(concrete);
					f.SetValue(target, c);
					foreach (Component pc in ph.components.ToArray()) FillUnset(pc, ph, depth + 1);
				}
			}
		}
	}
}
