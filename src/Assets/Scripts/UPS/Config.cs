/*
 * Reads typed server-managed variables from the Upsight SDK and caches each value by key on first
 * read. When the SDK reports a variable sync, the whole cache is cleared so later reads fetch
 * fresh values, and onServerConfigUpdate is then told which variables changed.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace UPS
{
public class Config
{
	public delegate void OnServerConfigUpdateF(List<string> changedVariables);

	public enum KeyType
	{
		Integer = 0,
		String = 1,
		Boolean = 2,
		Float = 3,
	};

	public Config(bool debugLogging)
	{
		this.debugLogging = debugLogging;
		this.logger = new DebugLogging(debugLogging ? DebugLogging.DebugTypes.Editor : DebugLogging.DebugTypes.None);

		keyValues = new Dictionary<string, object>();
		Upsight.setShouldSynchronizeManagedVariables(true);

		// Cleared before notifying, so handlers that read config get the synchronized values.
		UpsightManager.managedVariablesDidSynchronizeEvent += (List<string> variables) =>
		{
			Debug.Log ("Config updated from server");
			keyValues.Clear();

			// dispatch event
			if (onServerConfigUpdate != null)
			{
				onServerConfigUpdate(variables);
			}
		};
	}

	public object Get(string key, KeyType type)
	{
		switch (type)
		{
		// Maps the type tag to the matching typed getter; an unknown tag returns null.
		case KeyType.Boolean: return GetBool(key);
		case KeyType.Float: return GetFloat(key);
		case KeyType.Integer: return GetInt(key);
		case KeyType.String: return GetString(key);
		default:
			return null;
		}
	}

	public string ToString(string key, KeyType type)
	{
		var obj = Get(key, type);
		// An empty string is returned when Get gives null, as for an unknown type or a null
		// managed string.
		return obj != null ? obj.ToString() : string.Empty;
	}

	private void AssertEditorKey(string key)
	{
	}

	public int GetInt(string key)
	{
		AssertEditorKey (key);

		object val;
		// The cache is keyed by name only. A key first read as one type is converted from that
		// cached value. Example: a cached int 1 read by GetBool gives true, and GetString on it
		// gives null.
		if (keyValues.TryGetValue (key, out val))
		{
			return Convert.ToInt32 (val);
		}

		int ret = Upsight.getManagedInt(key);
		// Add cannot clash here because TryGetValue just missed this key.
		keyValues.Add (key, ret);
		return ret;
	}

	public string GetString(string key)
	{
		AssertEditorKey (key);

		object val;
		if (keyValues.TryGetValue (key, out val))
		{
			// Might be null
			return val as string;
		}

		string ret = Upsight.getManagedString(key);
		keyValues.Add (key, ret);
		return ret;
	}

	public bool GetBool(string key)
	{
		AssertEditorKey (key);

		object val;
		if(keyValues.TryGetValue(key, out val))
		{
			return Convert.ToBoolean (val);
		}

		bool ret = Upsight.getManagedBool(key);
		keyValues.Add(key, ret);
		return ret;
	}

	public float GetFloat(string key)
	{
		AssertEditorKey (key);

		object val;
		if (keyValues.TryGetValue (key, out val))
		{
			return Convert.ToSingle (val);
		}

		float ret = Upsight.getManagedFloat (key);
		keyValues.Add (key, ret);
		return ret;
	}

	public string Dump()
	{
		return "Dump only supported in editor";
	}

	public OnServerConfigUpdateF onServerConfigUpdate;

	private DebugLogging logger;
	private Dictionary<string, object> keyValues;

	private readonly bool debugLogging;
};
}
