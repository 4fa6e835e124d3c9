// Stand-in for the Unity engine's Input: the touches and keys of this frame, set by the player's
// commands (stubs/Player).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
		public int tapCount;
		public float deltaTime;
	}

	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Menu = 319 }

	public static class Input
	{
		static readonly List<Touch> current = new List<Touch>();
		static readonly HashSet<string> keysDown = new HashSet<string>();
		static Vector3 mouse;

		internal static void Reset() { current.Clear(); keysDown.Clear(); mouse = Vector3.zero; }

		/// <summary>Sets the one finger of the next frame (the player's touch and drag commands).</summary>
		public static void SetTouch(TouchPhase phase, Vector2 position)
		{
			var t = new Touch { fingerId = 0, phase = phase, position = position, tapCount = 1, deltaTime = Time.deltaTime };
			t.deltaPosition = phase == TouchPhase.Began ? Vector2.zero : position - (Vector2)mouse;
			current.Clear();
			current.Add(t);
			mouse = position;
		}
		/// <summary>Presses a key for the next frame (the player's key command).</summary>
		public static void PressKey(string name) { keysDown.Add(name.ToLowerInvariant()); }
		internal static void EndFrame() { current.Clear(); keysDown.Clear(); }

		public static int touchCount { get { return current.Count; } }
		public static Touch GetTouch(int i) { return current[i]; }
		public static Touch[] touches { get { return current.ToArray(); } }
		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetKey(KeyCode k) { return keysDown.Contains(k.ToString().ToLowerInvariant()); }
		public static bool GetKeyDown(KeyCode k) { return GetKey(k); }
		public static bool GetKeyDown(string k) { return keysDown.Contains(k.ToLowerInvariant()); }
	}
}
