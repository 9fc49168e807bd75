// Stand-in for UnityEngine.Animator: parameters, current state per layer, a normalizedTime that advances with time, and the controller data a prefab gives it (state lengths, clip events, transitions on triggers, integers and bools).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal string m_name;
		internal float m_length;
		internal float m_normalizedTime;

		public float length { get { return m_length; } }
		public float normalizedTime { get { return m_normalizedTime; } }

		public bool IsName(string name)
		{
			return m_name == name;
		}
	}

	public class Animator : Behaviour
	{
		[Serializable]
		private class StateLength
		{
			public string speedParameter = ""; // the float parameter the state's speed is multiplied by (its Multiplier parameter), if given
			public string name = "";
			public float length = 1f;
			public bool loop;
			public ClipEvent[] events = new ClipEvent[0];
			public string next = ""; // the state that follows when the clip ends (exit time); itself to loop
		}

		// An animation event of a state's clip: at normalized time `time` it calls `function` (with `arg`, if given: a string, or the int/float/enum the function takes) on this object.
		[Serializable]
		private class ClipEvent
		{
			public float time;
			public string function = "";
			public string arg;
		}

		// A transition of the controller: when `trigger` is set, layer 0 goes to state `to` and the trigger is used up;
		// with `parameter`, when that integer (a bool as 1 or 0) equals `equals` and layer 0 is not in `to` yet; with `from`, only out of that state.
		[Serializable]
		private class Transition
		{
			public string trigger = "";
			public string from = "";
			public string to = "";
			public string parameter = "";
			public int equals;
		}

		private class LayerState
		{
			public string name = "";
			public float normalizedTime;
		}

		// Stand-in data: layer names, the state each layer starts in, and clip lengths per state (1 s when not listed).
		[SerializeField] private string[] m_layers = { "Base Layer" };
		[SerializeField] private string m_defaultState = "";
		[SerializeField] private StateLength[] m_states = new StateLength[0];
		[SerializeField] private Transition[] m_transitions = new Transition[0];
		[SerializeField] private bool m_hasController = true;
		[NonSerialized] private int m_lastTickFrame = -1;

		private float m_speed = 1f;
		private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		private readonly Dictionary<int, LayerState> layerStates = new Dictionary<int, LayerState>();

		public float speed { get { return m_speed; } set { m_speed = value; } }

		public bool hasBoundPlayables { get { return m_hasController && enabled && gameObject.activeInHierarchy; } }

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public void SetTrigger(string name) { parameters[name] = true; }
		public void ResetTrigger(string name) { parameters[name] = false; }

		public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
		public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) && v is float f ? f : 0f; }
		public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }

		// A name's hash, the same in every run (CRC-32, as Unity's).
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
			}
			return (int)~crc;
		}

		public int GetLayerIndex(string layerName)
		{
			return Array.IndexOf(m_layers, layerName);
		}

		public bool IsInTransition(int layerIndex)
		{
			return false;
		}

		public void Play(string stateName)
		{
			Play(stateName, -1, float.NegativeInfinity);
		}

		// normalizedTime -Infinity: keep the time when already in the state, else start at 0.
		public void Play(string stateName, int layer, float normalizedTime = float.NegativeInfinity)
		{
			if (gameObject.activeInHierarchy && m_lastTickFrame < Time.frameCount - 1) { layerStates.Clear(); m_lastTickFrame = Time.frameCount; } // just (re)enabled: start over now, keep this Play
			LayerState state = Layer(layer < 0 ? 0 : layer);
			if (float.IsNegativeInfinity(normalizedTime))
				normalizedTime = state.name == stateName ? state.normalizedTime : 0f;
			state.name = stateName;
			state.normalizedTime = normalizedTime;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			LayerState state = Layer(layerIndex);
			return new AnimatorStateInfo { m_name = state.name, m_length = LengthOf(state.name), m_normalizedTime = state.normalizedTime };
		}

		public void Update(float deltaTime)
		{
			foreach (Transition t in m_transitions)
				if ((t.parameter != "" ? (GetBool(t.parameter) ? 1 : GetInteger(t.parameter)) == t.equals && Layer(0).name != t.to : GetBool(t.trigger)) && (t.from == "" || t.from == Layer(0).name))
				{
					ResetTrigger(t.trigger);
					Play(t.to, 0, 0f);
				}
			foreach (LayerState state in new List<LayerState>(layerStates.Values))
			{
				float prev = state.normalizedTime;
				state.normalizedTime += deltaTime * m_speed * SpeedOf(state.name) / LengthOf(state.name);
				foreach (StateLength s in m_states)
					if (s.name == state.name)
						foreach (ClipEvent e in s.events)
							if (s.loop ? Math.Floor(prev - e.time) < Math.Floor(state.normalizedTime - e.time) : (prev < e.time || (prev == 0f && e.time == 0f && deltaTime > 0f)) && e.time <= state.normalizedTime)
								EngineHost.SendMessage(gameObject, e.function, e.arg);
				foreach (StateLength s in m_states)
					if (s.name == state.name && s.next != "" && state.normalizedTime >= 1f)
					{
						state.name = s.next;
						state.normalizedTime = 0f;
						break;
					}
			}
		}

		public void Rebind()
		{
			parameters.Clear();
			layerStates.Clear();
		}

		internal override void EngineUpdate(float dt)
		{
			if (m_lastTickFrame < Time.frameCount - 1) layerStates.Clear(); // (re)enabled: back to the default state
			m_lastTickFrame = Time.frameCount;
			Layer(0);
			Update(dt);
		}

		private LayerState Layer(int index)
		{
			LayerState state;
			if (!layerStates.TryGetValue(index, out state))
			{
				state = new LayerState { name = index == 0 ? m_defaultState : "" };
				layerStates[index] = state;
			}
			return state;
		}

		private float LengthOf(string stateName)
		{
			foreach (StateLength s in m_states)
				if (s.name == stateName && s.length > 0f)
					return s.length;
			return 1f;
		}

		private float SpeedOf(string stateName)
		{
			foreach (StateLength s in m_states)
				if (s.name == stateName && s.speedParameter != "")
					return GetFloat(s.speedParameter);
			return 1f;
		}
	}
}
