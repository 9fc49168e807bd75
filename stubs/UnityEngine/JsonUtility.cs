// Stands in for UnityEngine.JsonUtility: Unity's field rules (public and [SerializeField] fields, no properties, no dictionaries).
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static string ToJson(object obj) { return ToJson(obj, false); }
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			using (MemoryStream ms = new MemoryStream())
			{
				using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
					WriteObject(w, obj, 0);
				return System.Text.Encoding.UTF8.GetString(ms.ToArray());
			}
		}

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
		public static object FromJson(string json, Type type)
		{
			if (typeof(Object).IsAssignableFrom(type) && !typeof(ScriptableObject).IsAssignableFrom(type))
				throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			if (string.IsNullOrEmpty(json)) return null;
			object obj = Serialization.NewInstance(type);
			FromJsonOverwrite(json, obj);
			return obj;
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
			using (JsonDocument doc = JsonDocument.Parse(json))
				ReadObject(doc.RootElement, objectToOverwrite);
		}

		static void WriteObject(Utf8JsonWriter w, object obj, int depth)
		{
			w.WriteStartObject();
			if (depth < 10)
				foreach (FieldInfo f in Serialization.SerializedFields(obj.GetType()))
				{
					w.WritePropertyName(f.Name);
					WriteValue(w, f.GetValue(obj), f.FieldType, depth);
				}
			w.WriteEndObject();
		}

		static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
		{
			if (t.IsEnum) { w.WriteNumberValue(System.Convert.ToInt64(v)); return; }
			if (v == null)
			{
				if (t == typeof(string)) w.WriteStringValue("");
				else if (t.IsArray || Serialization.IsList(t)) { w.WriteStartArray(); w.WriteEndArray(); }
				else if (typeof(Object).IsAssignableFrom(t)) { w.WriteStartObject(); w.WriteNumber("instanceID", 0); w.WriteEndObject(); }
				else WriteObject(w, Serialization.NewInstance(t), depth + 1);
				return;
			}
			switch (v)
			{
				case string s: w.WriteStringValue(s); return;
				case bool b: w.WriteBooleanValue(b); return;
				case float f: w.WriteNumberValue(f); return;
				case double d: w.WriteNumberValue(d); return;
				case int i: w.WriteNumberValue(i); return;
				case long l: w.WriteNumberValue(l); return;
				case uint ui: w.WriteNumberValue(ui); return;
				case ulong ul: w.WriteNumberValue(ul); return;
				case short sh: w.WriteNumberValue(sh); return;
				case ushort us: w.WriteNumberValue(us); return;
				case byte by: w.WriteNumberValue(by); return;
				case sbyte sb: w.WriteNumberValue(sb); return;
				case char c: w.WriteNumberValue(c); return;
				case Object o: w.WriteStartObject(); w.WriteNumber("instanceID", Object.IsNull(o) ? 0 : o.GetInstanceID()); w.WriteEndObject(); return;
			}
			if (v is IList list && (t.IsArray || Serialization.IsList(t)))
			{
				Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				w.WriteStartArray();
				foreach (object e in list) WriteValue(w, e, et, depth + 1);
				w.WriteEndArray();
				return;
			}
			WriteObject(w, v, depth + 1);
		}

		static void ReadObject(JsonElement e, object target)
		{
			if (e.ValueKind != JsonValueKind.Object) return;
			var fields = Serialization.SerializedFields(target.GetType());
			foreach (JsonProperty p in e.EnumerateObject())
			{
				FieldInfo f = fields.FirstOrDefault(x => x.Name == p.Name);
				if (f == null) continue;
				f.SetValue(target, ReadValue(p.Value, f.FieldType, f.GetValue(target)));
			}
		}

		static object ReadValue(JsonElement e, Type t, object existing)
		{
			if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.ValueKind == JsonValueKind.Null ? null : e.GetRawText();
			if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0;
			if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : Enum.ToObject(t, e.GetInt64());
			if (t.IsPrimitive)
			{
				if (e.ValueKind != JsonValueKind.Number) return existing;
				if (t == typeof(float)) return e.GetSingle();
				if (t == typeof(double)) return e.GetDouble();
				if (e.TryGetInt64(out long l)) return System.Convert.ChangeType(l, t);
				if (e.TryGetUInt64(out ulong ul)) return System.Convert.ChangeType(ul, t);
				return System.Convert.ChangeType(Math.Round(e.GetDouble()), t);
			}
			if (typeof(Object).IsAssignableFrom(t)) return existing;
			if (t.IsArray || Serialization.IsList(t))
			{
				if (e.ValueKind != JsonValueKind.Array) return existing;
				Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				JsonElement[] items = e.EnumerateArray().ToArray();
				IList list;
				if (t.IsArray) list = Array.CreateInstance(et, items.Length);
				else list = (IList)Activator.CreateInstance(t);
				for (int i = 0; i < items.Length; i++)
				{
					object item = ReadValue(items[i], et, et.IsValueType ? Activator.CreateInstance(et) : null);
					if (t.IsArray) list[i] = item; else list.Add(item);
				}
				return list;
			}
			if (e.ValueKind != JsonValueKind.Object) return existing;
			object obj = existing ?? Serialization.NewInstance(t);
			ReadObject(e, obj);
			return obj;
		}
	}
}
