// Stands in for UnityEngine.Input (mouse button 0, touches, accelerometer, keys), fed by EngineHost.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 rawPosition { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Menu = 319
	}

	public class Input
	{
		// Host-side state (what the host asked for) and this frame's view of it.
		struct PointerEvent { public Vector2 pos; public bool down; }
		static readonly Queue<PointerEvent> pointerQueue = new Queue<PointerEvent>();
		static Vector2[] requestedTouches = new Vector2[0];
		static bool touchesFromPointer;
		static readonly HashSet<KeyCode> keysRequested = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		static bool mouseHeld, mouseDownThisFrame, mouseUpThisFrame;
		static Vector3 s_MousePosition;
		static Vector3 s_Acceleration = new Vector3(0f, 0f, -1f);
		static Touch[] s_Touches = new Touch[0];

		internal static void Reset()
		{
			pointerQueue.Clear();
			requestedTouches = new Vector2[0];
			touchesFromPointer = false;
			keysRequested.Clear();
			keysDown.Clear();
			mouseHeld = mouseDownThisFrame = mouseUpThisFrame = false;
			s_MousePosition = Vector3.zero;
			s_Acceleration = new Vector3(0f, 0f, -1f);
			s_Touches = new Touch[0];
		}

		internal static void HostSetPointer(Vector2 pos, bool down) { pointerQueue.Enqueue(new PointerEvent { pos = pos, down = down }); }
		internal static void HostSetTouches(Vector2[] positions) { requestedTouches = positions ?? new Vector2[0]; touchesFromPointer = false; }
		internal static void HostSetAcceleration(Vector3 a) { s_Acceleration = a; }
		internal static void HostPressKey(KeyCode k) { keysRequested.Add(k); }

		// Called by the host at the start of each frame.
		internal static void BeginFrame()
		{
			mouseDownThisFrame = mouseUpThisFrame = false;
			bool held = mouseHeld;
			while (pointerQueue.Count > 0)
			{
				PointerEvent e = pointerQueue.Dequeue();
				s_MousePosition = new Vector3(e.pos.x, e.pos.y, 0f);
				if (e.down != held)
				{
					held = e.down;
					if (held) mouseDownThisFrame = true; else mouseUpThisFrame = true;
					requestedTouches = held ? new[] { e.pos } : new Vector2[0];
					touchesFromPointer = true;
					break;
				}
				if (held && (touchesFromPointer || requestedTouches.Length == 0)) { requestedTouches = new[] { e.pos }; touchesFromPointer = true; }
			}
			mouseHeld = held;

			Touch[] old = s_Touches;
			Touch[] now = new Touch[requestedTouches.Length];
			for (int i = 0; i < now.Length; i++)
			{
				Vector2 p = requestedTouches[i];
				Touch t = new Touch { fingerId = i, position = p, rawPosition = p, tapCount = 1, deltaTime = Time.unscaledDeltaTime };
				if (i < old.Length && old[i].phase != TouchPhase.Ended)
				{
					t.deltaPosition = p - old[i].position;
					t.phase = t.deltaPosition == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
				}
				else t.phase = TouchPhase.Began;
				now[i] = t;
			}
			// as in Unity, a lifted touch is still there, Ended, in the frame it lifts
			List<Touch> touches = new List<Touch>(now);
			for (int i = now.Length; i < old.Length; i++)
				if (old[i].phase != TouchPhase.Ended) { Touch t = old[i]; t.phase = TouchPhase.Ended; t.deltaPosition = Vector2.zero; touches.Add(t); }
			s_Touches = touches.ToArray();

			keysDown.Clear();
			foreach (KeyCode k in keysRequested) keysDown.Add(k);
			keysRequested.Clear();
		}

		public static Vector3 mousePosition { get { return s_MousePosition; } }
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDownThisFrame; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUpThisFrame; }

		public static int touchCount { get { return s_Touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
		public static Touch GetTouch(int index) { return s_Touches[index]; }

		public static Vector3 acceleration { get { return s_Acceleration; } }

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
	}
}
