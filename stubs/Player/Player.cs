// The console player: stands in for the Unity player that loads the game's scene. It lays out the
// scene's root objects, runs the frames and takes the player's input as typed commands (README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public class Player
{
	public const string Version = "1.0.0";
	public GameObject Controller { get; private set; }

	/// <summary>Starts the game: a new scene whose Controller wakes up and opens the title.</summary>
	public static Player Start(string dataFolder, string country = "us", string facebookName = "Player", int seed = 1)
	{
		UnityEngine.Engine.Reset();
		ResetStatics();
		UnityEngine.Random.InitState(seed);
		Application.DataFolder = Path.GetFullPath(dataFolder);
		AndroidJavaObject.Country = country;
		FB.PlayerName = facebookName;
		FB.Logout();
		var p = new Player();
		p.BuildScene();
		return p;
	}

	/// <summary>A new start is a new process: the game's and the plug-ins' static state starts over.</summary>
	static unsafe void ResetStatics()
	{
		foreach (var asm in new[] { typeof(Game).Assembly, typeof(FB).Assembly })
			foreach (var t in asm.GetTypes())
			{
				if (t.IsGenericTypeDefinition || t.Namespace == "UnityEngine") continue;
				foreach (var f in t.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
					if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
				// The type initializer runs again through its entry point (reflection would not re-run it).
				if (t.TypeInitializer != null) ((delegate*<void>)t.TypeInitializer.MethodHandle.GetFunctionPointer())();
			}
	}

	void BuildScene()
	{
		Controller = new GameObject("Controller");
		Controller.SetActive(false);
		Controller.AddComponent<global::Controller>().version = Version;
		Controller.AddComponent<FacebookControl>();
		var uiRoot = new GameObject("UI Root");
		uiRoot.layer = 5;
		uiRoot.transform.parent = Controller.transform;

		var main = new GameObject("Main Camera");
		main.tag = "MainCamera";
		main.AddComponent<Camera>().cullingMask = 1;
		main.AddComponent<UICamera>().eventReceiverMask = 1;
		var ui = new GameObject("UiCamera");
		ui.layer = 5;
		ui.AddComponent<Camera>().cullingMask = 1 << 5;
		ui.AddComponent<UICamera>().eventReceiverMask = 1 << 5;
		new GameObject("3DCamera").AddComponent<Camera>().cullingMask = 1 << 8;
		new GameObject("BackCamera").AddComponent<Camera>().cullingMask = 1 << 9;
		new GameObject("3D Root");

		Controller.SetActive(true);
	}

	public void Frame() { UnityEngine.Engine.Frame(); }

	public void Run(float seconds)
	{
		int frames = Math.Max(1, (int)Math.Round(seconds / UnityEngine.Engine.FrameTime));
		for (int i = 0; i < frames && !UnityEngine.Engine.QuitRequested; i++) Frame();
	}

	/// <summary>An active object by name, or by a path whose first part is an active object's name.</summary>
	public static GameObject Find(string path)
	{
		var parts = path.Split(new[] { '/' }, 2);
		foreach (var g in UnityEngine.Engine.AllSceneObjects())
		{
			if (g.name != parts[0] || !g.activeInHierarchy) continue;
			if (parts.Length == 1) return g;
			var t = g.transform.Find(parts[1]);
			if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
		}
		return null;
	}

	/// <summary>What a bound button, slider or event does: calls METHOD on the object's scripts (a button
	/// without one calls the screen above it that takes METHOD), then runs a frame.</summary>
	public bool Send(string path, string method, string arg = null)
	{
		var g = Find(path);
		if (g == null) { Debug.Log("send: no active object " + path); return false; }
		// A tap can't reach a button whose own collider is off.
		var collider = g.GetComponent<Collider>();
		if (collider != null && !collider.enabled) { Debug.Log("send: " + path + " refused, its collider is disabled"); return false; }
		var target = g;
		while (target != null && !target.GetComponents<MonoBehaviour>().Any(m => Messages.HasMethod(m, method))) target = target.transform.parent?.gameObject;
		bool any = Messages.Send(target ?? g, method, arg, false);
		Frame();
		return any;
	}

	/// <summary>A tap at a screen point: a frame with the finger down, a frame with it up.</summary>
	public void Touch(float x, float y)
	{
		Input.SetTouch(TouchPhase.Began, new Vector2(x, y));
		Frame();
		Input.SetTouch(TouchPhase.Ended, new Vector2(x, y));
		Frame();
	}

	/// <summary>One finger through the screen points, one frame a point.</summary>
	public void Drag(params Vector2[] points)
	{
		for (int i = 0; i < points.Length; i++)
		{
			Input.SetTouch(i == 0 ? TouchPhase.Began : TouchPhase.Moved, points[i]);
			Frame();
		}
		Input.SetTouch(TouchPhase.Ended, points[points.Length - 1]);
		Frame();
	}

	public void Key(string name)
	{
		Input.PressKey(name);
		Frame();
	}

	/// <summary>Screen point of an object (origin at the bottom left, one unit a pixel).</summary>
	public static Vector3 ScreenPosition(GameObject g)
	{
		var p = g.transform.position;
		return new Vector3(p.x + Screen.width / 2f, p.y + Screen.height / 2f, p.z);
	}

	/// <summary>The active hierarchy (or one object's), with screen positions, components, label texts and sprite names.</summary>
	public string Show(string path = null)
	{
		var sb = new StringBuilder();
		if (path != null)
		{
			var g = Find(path);
			if (g == null) return "no active object " + path + "\n";
			Show(g, 0, sb);
		}
		else foreach (var r in UnityEngine.Engine.Roots) if (r.activeInHierarchy) Show(r, 0, sb);
		return sb.ToString();
	}

	static void Show(GameObject g, int depth, StringBuilder sb)
	{
		var p = ScreenPosition(g);
		sb.Append(new string(' ', depth * 2)).Append(g.name)
			.Append(string.Format(CultureInfo.InvariantCulture, " ({0:0},{1:0})", p.x, p.y));
		var parts = new List<string>();
		foreach (var c in g.GetComponents<Component>())
		{
			if (c is Transform) continue;
			string s = c.GetType().Name;
			if (c is UILabel l) s += " \"" + l.text.Replace("\n", "\\n") + "\"";
			else if (c is UISprite sp && sp.spriteName != "") s += " [" + sp.spriteName + "]";
			else if (c is SpriteRenderer sr && sr.sprite != null) s += " [" + sr.sprite.name + "]";
			else if (c is UITexture tx && tx.mainTexture != null) s += " [" + tx.mainTexture.name + "]";
			else if (c is Piece pc) s += " type " + pc.pieceType;
			else if (c is Animator an && an.CurrentState != null) s += " <" + an.CurrentState + ">";
			else if (c is Animation am && am.CurrentClip != null) s += " <" + am.CurrentClip + ">";
			if (c is Behaviour b && !b.enabled) s += " (off)";
			parts.Add(s);
		}
		if (parts.Count > 0) sb.Append(": ").Append(string.Join(", ", parts));
		sb.Append('\n');
		foreach (Transform t in g.transform) if (t.gameObject.activeSelf) Show(t.gameObject, depth + 1, sb);
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>Runs one command line; false when the player should end.</summary>
	public bool Execute(string line, TextWriter output)
	{
		var w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return true;
		switch (w[0])
		{
			case "run": Run(F(w[1])); break;
			case "send": Send(w[1], w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null); break;
			case "touch": Touch(F(w[1]), F(w[2])); break;
			case "drag":
				var pts = new List<Vector2>();
				for (int i = 1; i + 1 < w.Length; i += 2) pts.Add(new Vector2(F(w[i]), F(w[i + 1])));
				Drag(pts.ToArray());
				break;
			case "key": Key(w[1]); break;
			case "show": output.Write(Show(w.Length > 1 ? string.Join(" ", w.Skip(1)) : null)); break;
			case "quit": return false;
			default: output.WriteLine("unknown command: " + w[0]); break;
		}
		return !UnityEngine.Engine.QuitRequested;
	}
}
