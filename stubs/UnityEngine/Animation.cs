// Stand-in for the Unity engine's Animator and legacy Animation: a state or clip plays for a fixed
// short time; when it reaches an animation event's time (by default its end), the events that the
// prefab list names for it are sent to the animated object. No curves are evaluated (nothing is drawn).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal string state;
		public float normalizedTime;
		public int nameHash { get { return Animator.StringToHash(state ?? ""); } }
		public bool IsName(string name) { return state == name || (state != null && name.EndsWith("." + state)); }
	}

	/// <summary>Shared clip clock of Animator and Animation.</summary>
	public abstract class Animated : Behaviour
	{
		/// <summary>Length of every clip in seconds.</summary>
		public const float ClipLength = 0.5f;
		/// <summary>"Clip=Event" or "Clip=Event:argument", "Clip@seconds=..." for an event before the clip's end (from the prefab list).</summary>
		public List<string> events = new List<string>();
		/// <summary>The state or clip that plays when the object becomes active.</summary>
		public string defaultClip;
		/// <summary>Clips that loop and never end.</summary>
		public List<string> loops = new List<string>();
		[NonSerialized] internal string current;
		[NonSerialized] internal float startTime;
		[NonSerialized] internal bool ended = true;
		[NonSerialized] internal bool initialized;
		/// <summary>The time in the clip up to which its events have been sent.</summary>
		[NonSerialized] float eventTime;
		public float speed = 1f;

		internal float Normalized { get { return current == null ? 0 : (Time.time - startTime) * speed / ClipLength; } }

		internal void StartClip(string clip, float normalizedTime = 0)
		{
			initialized = true;
			current = clip;
			startTime = Time.time - normalizedTime * ClipLength / (speed == 0 ? 1 : speed);
			ended = clip == null || loops.Contains(clip);
			eventTime = normalizedTime <= 0 ? -1 : normalizedTime * ClipLength;
		}

		internal void Tick()
		{
			if (!initialized) { initialized = true; if (defaultClip != null) StartClip(defaultClip); }
			if (ended) return;
			string clip = current;
			float now = Math.Min(Normalized, 1f) * ClipLength;
			var due = new List<string>();
			foreach (var e in events)
			{
				var parts = e.Split('=');
				var at = parts[0].Split('@');
				float time = at.Length > 1 ? float.Parse(at[1], CultureInfo.InvariantCulture) : ClipLength;
				if (at[0] == clip && time > eventTime && time <= now) due.Add(parts[1]);
			}
			eventTime = now;
			if (now >= ClipLength) { ended = true; OnClipEnd(clip); }
			foreach (var d in due)
			{
				var ev = d.Split(':');
				gameObject.SendMessage(ev[0], ev.Length > 1 ? (object)ev[1] : null);
			}
		}
		internal virtual void OnClipEnd(string clip) { }
	}

	public class Animator : Animated
	{
		[NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		/// <summary>"Trigger=State": the state a trigger or a true bool moves to (from the prefab list).</summary>
		public List<string> transitions = new List<string>();

		public static int StringToHash(string name) { unchecked { int h = 17; foreach (char c in name) h = h * 31 + c; return h; } }
		public void Play(string state, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			StartClip(state, float.IsNegativeInfinity(normalizedTime) ? 0 : normalizedTime);
		}
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			if (!initialized) { initialized = true; if (defaultClip != null) StartClip(defaultClip); }
			return new AnimatorStateInfo { state = current, normalizedTime = Normalized };
		}
		void Move(string name)
		{
			foreach (var t in transitions)
			{
				var p = t.Split('=');
				if (p[0] == name) { Play(p[1]); return; }
			}
		}
		public void SetTrigger(string name) { parameters[name] = true; Move(name); }
		public void ResetTrigger(string name) { parameters.Remove(name); }
		public void SetBool(string name, bool value) { parameters[name] = value; if (value) Move(name); }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out var v) && v is bool b && b; }
		/// <summary>The state playing now (for the player's show command and tests).</summary>
		public string CurrentState { get { return current; } }
	}

	public class AnimationState
	{
		internal Animation owner;
		internal string clipName;
		public string name { get { return clipName; } }
		public float speed { get { return owner.speed; } set { owner.speed = value; } }
		public float time { get { return owner.current == clipName ? owner.Normalized * Animated.ClipLength : 0; } set { owner.StartClip(clipName, value / Animated.ClipLength); } }
		public float normalizedTime { get { return owner.current == clipName ? owner.Normalized : 0; } set { owner.StartClip(clipName, value); } }
		public float length { get { return Animated.ClipLength; } }
	}

	public class Animation : Animated
	{
		public AnimationState this[string clip] { get { return new AnimationState { owner = this, clipName = clip }; } }
		public bool isPlaying { get { return current != null && !ended; } }
		public bool Play() { StartClip(defaultClip); return defaultClip != null; }
		public bool Play(string clip) { StartClip(clip); return true; }
		public void Stop() { ended = true; current = null; }
		public void Stop(string clip) { if (current == clip) Stop(); }
		public string CurrentClip { get { return current; } }
		internal override void OnClipEnd(string clip) { current = null; }
	}
}
