// Stand-in for NGUI (global namespace, as NGUI has them): widgets keep their values (text, sprite
// name, size, colour) for the player's show command and the game's reads; nothing is drawn.
// Tweens move their object over their duration and then call onFinished.
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;
	public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }
	public void Execute() { if (target != null) Messages.Call(target, methodName, null); }
	public static void Execute(List<EventDelegate> list) { foreach (var d in list.ToArray()) d.Execute(); }
	public static void Add(List<EventDelegate> list, EventDelegate d) { list.Add(d); }
	public static void Set(List<EventDelegate> list, EventDelegate d) { list.Clear(); list.Add(d); }
}

public class UIRect : MonoBehaviour
{
	public float alpha = 1f;
}

public class UIWidget : UIRect
{
	public int width = 100;
	public int height = 100;
	public int depth;
	public Color color = Color.white;
	public Vector2 localSize { get { return new Vector2(width, height); } }
	public virtual void MakePixelPerfect() { }
	public void SetRect(float x, float y, float w, float h) { width = (int)w; height = (int)h; transform.localPosition = new Vector3(x + w / 2, y + h / 2, transform.localPosition.z); }
}

public class UILabel : UIWidget
{
	public string text = "";
	/// <summary>
	/// Estimates 22 units per character and 55 per line, where NGUI measures the text with the
	/// label's font.
	/// </summary>
	public Vector2 printedSize { get { return new Vector2(text.Length * 22, 55f * Math.Max(1, text.Split('\n').Length)); } }
}

public class UISprite : UIWidget
{
	public string spriteName = "";
	public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIDrawCall
{
	public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }
}

public class UIPanel : UIRect
{
	public UIDrawCall.Clipping clipping;
	public Vector2 clipSoftness;
	public Vector4 clipRange;
	public int sortingOrder;
}

public class UIScrollView : MonoBehaviour
{
	/// <summary>
	/// Does nothing here, while NGUI's version moves the scroll view's content back to its start.
	/// </summary>
	public void ResetPosition() { }
}

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f, cellHeight = 200f;
	public bool repositionNow;
	public void Reposition()
	{
		repositionNow = false;
		int i = 0;
		// Stacks the active children in one column, cellHeight apart, and ignores cellWidth, where
		// NGUI's grid lays them out by its arrangement.
		foreach (Transform t in transform) if (t.gameObject.activeSelf) t.localPosition = new Vector3(0, -cellHeight * i++, 0);
	}
	void Update() { if (repositionNow) Reposition(); }
}

public class UIButtonScale : MonoBehaviour { }

public class UISlider : MonoBehaviour
{
	float sliderValue = 1f;
	/// <summary>The method bound to the slider and the object that takes it (from the prefab list).</summary>
	public GameObject eventReceiver;
	public string functionName;
	/// <summary>The thumb's position, 0 to 1 (the player moves it with: send SLIDER set_value V).</summary>
	public float value { get { return sliderValue; } set { sliderValue = Mathf.Clamp01(value); } }
	/// <summary>As NGUI does, the bound method is called once when the slider starts.</summary>
	void Start() { if (eventReceiver != null && !string.IsNullOrEmpty(functionName)) eventReceiver.SendMessage(functionName); }
}

public class UIPlayAnimation : MonoBehaviour
{
	public Animation target;
	public Animator animator;
	public string clipName;
	/// <summary>Plays the target's clip (its end sends the clip's animation events).</summary>
	public void Play(bool forward)
	{
		// The forward flag is ignored, while NGUI plays the clip in reverse when it is false.
		if (target != null) target.Play(clipName);
		if (animator != null) animator.Play(clipName);
	}
}

public class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
	public enum Style { Once, Loop, PingPong }
	public Method method;
	public Style style;
	public float duration = 1f;
	public float delay;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	[NonSerialized] protected float elapsed;
	[NonSerialized] protected bool forward = true;

	public void PlayForward() { forward = true; elapsed = 0; enabled = true; }
	public void PlayReverse() { forward = false; elapsed = 0; enabled = true; }
	protected virtual void Sample(float factor) { }

	void Update()
	{
		elapsed += Time.deltaTime;
		float t = duration <= 0 ? 1f : Mathf.Clamp01((elapsed - delay) / duration);
		if (elapsed < delay) return;
		// The factor stays linear because method is never applied, unlike NGUI, which eases by it.
		Sample(forward ? t : 1f - t);
		if (t >= 1f && style == Style.Once)
		{
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
		else if (t >= 1f) { elapsed = delay; if (style == Style.PingPong) forward = !forward; }
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	protected override void Sample(float f) { transform.localPosition = Vector3.Lerp(from, to, f); }
}

public class UICamera : MonoBehaviour
{
	public LayerMask eventReceiverMask = -1;
}

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		var go = (GameObject)UnityEngine.Object.Instantiate(prefab);
		if (parent != null)
		{
			var t = go.transform;
			t.SetParent(parent.transform, false);
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}
	public static Camera FindCameraForLayer(int layer)
	{
		foreach (var g in Engine.AllSceneObjects())
		{
			var c = g.GetComponent<Camera>();
			if (c != null && g.activeInHierarchy && (g.layer == layer || (c.cullingMask & (1 << layer)) != 0)) return c;
		}
		return null;
	}
}
