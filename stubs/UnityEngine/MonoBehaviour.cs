// Stand-in for the Unity engine's MonoBehaviour: coroutines and Invoke (run by Engine).
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		static long created;
		/// <summary>Creation order: the newest behaviours run first in each step of a frame.</summary>
		internal readonly long order = ++created;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string method, object value = null)
		{
			var r = Messages.Call(this, method, value, true);
			if (r is IEnumerator e) return Engine.StartCoroutine(this, e, method);
			if (!Messages.HasMethod(this, method)) Debug.Log("StartCoroutine " + method + " has no receiver (" + name + ")");
			return null;
		}
		public void StopCoroutine(string method) { Engine.StopCoroutines(this, c => c.name == method); }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.stack.Contains(routine)); }
		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }

		public void Invoke(string method, float time) { Engine.AddInvoke(this, method, time); }

		public static void print(object message) { Debug.Log(message); }
	}
}
