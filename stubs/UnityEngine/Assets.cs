// Stand-in for the Unity engine's assets and platform: Resources (text files under Resources/,
// prefabs from the prefab list, blank sprites and textures), TextAsset, Sprite, Texture,
// SpriteRenderer, GUI, Application, PlayerPrefs, the Android device and Handheld.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public byte[] bytes { get; internal set; }
	}

	public class Texture : Object
	{
		public int width = 1, height = 1;
	}

	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>
		/// Pixels are not kept: SetPixel and Apply do nothing here, unlike Unity, which stores the
		/// pixels and uploads them on Apply.
		/// </summary>
		public void SetPixel(int x, int y, Color c) { }
		public void Apply() { }
	}

	public class Sprite : Object
	{
		public Texture2D texture = new Texture2D(1, 1);
		public Rect rect = new Rect(0, 0, 1, 1);
		public Rect textureRect = new Rect(0, 0, 1, 1);
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class GUIStyleState { public Texture2D background; public Color textColor; }
	public class GUIStyle { public GUIStyleState normal = new GUIStyleState(); }
	public static class GUI
	{
		public static int depth;
		/// <summary>
		/// Nothing is drawn here, unlike Unity's GUI.Label.
		/// </summary>
		public static void Label(Rect r, Texture t, GUIStyle s) { }
		public static void Label(Rect r, string text) { }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		/// <summary>The folder of the game's Resources (copied beside the build's output).</summary>
		public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

		internal static void Reset() { loaded.Clear(); }

		public static Object Load(string path)
		{
			if (loaded.TryGetValue(path, out var o)) return o;
			foreach (var ext in new[] { ".txt", ".csv", ".bytes", ".xml", ".json" })
			{
				var file = Path.Combine(Root, path + ext);
				if (File.Exists(file))
				{
					var bytes = File.ReadAllBytes(file);
					return loaded[path] = new TextAsset { name = Path.GetFileName(path), bytes = bytes, text = System.Text.Encoding.UTF8.GetString(bytes) };
				}
			}
			var prefab = Prefabs.Load(path);
			if (prefab != null) return loaded[path] = prefab;
			Debug.LogWarning("Resources.Load: nothing at " + path);
			return null;
		}
		public static Object Load(string path, Type type)
		{
			// A blank sprite or texture is made for any path, even one with no file, where Unity
			// returns null for a missing asset.
			if (type == typeof(Sprite)) return Blank<Sprite>(path);
			if (type == typeof(Texture) || type == typeof(Texture2D)) return Blank<Texture2D>(path);
			var o = Load(path);
			return o != null && type.IsInstanceOfType(o) ? o : null;
		}
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		static Object Blank<T>(string path) where T : Object, new()
		{
			var key = typeof(T).Name + ":" + path;
			if (!loaded.TryGetValue(key, out var o)) loaded[key] = o = new T { name = Path.GetFileName(path) };
			return o;
		}
		public static T[] LoadAll<T>(string path) where T : Object
		{
			return Prefabs.SheetSprites(path).Select(n => (T)Load(path + "/" + n, typeof(T))).Where(x => x != null).ToArray();
		}
		public static void UnloadUnusedAssets() { }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

	public static class Application
	{
		/// <summary>The player's data folder (save file, PlayerPrefs, the stand-ins' stores).</summary>
		public static string DataFolder = Path.Combine(Path.GetTempPath(), "game-data");
		/// <summary>
		/// The platform is always Android here, whatever the machine; Unity reports the one
		/// actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		/// <summary>As on Android: a "files" folder (the game stores its save beside it, in its parent's "files").</summary>
		public static string persistentDataPath { get { var p = Path.Combine(DataFolder, "files"); Directory.CreateDirectory(p); return p.Replace('\\', '/'); } }
		/// <summary>
		/// dataPath gives the same folder as persistentDataPath here, unlike Unity, where the two
		/// are different folders.
		/// </summary>
		public static string dataPath { get { return persistentDataPath; } }
		public static string temporaryCachePath { get { var p = Path.Combine(DataFolder, "cache"); Directory.CreateDirectory(p); return p; } }
		public static void Quit() { PlayerPrefs.Save(); Engine.QuitRequested = true; Debug.Log("Application.Quit"); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					values = new Dictionary<string, string>();
					if (File.Exists(FilePath))
						foreach (var line in File.ReadAllLines(FilePath))
						{
							int i = line.IndexOf('=');
							if (i > 0) values[line.Substring(0, i)] = line.Substring(i + 1);
						}
				}
				return values;
			}
		}
		/// <summary>
		/// Each set writes the whole file at once, where Unity by default writes preferences to
		/// disk only on Save or when the application quits.
		/// </summary>
		static void Set(string key, string v) { Values[key] = v; Save(); }
		public static void SetInt(string key, int v) { Set(key, v.ToString()); }
		public static void SetFloat(string key, float v) { Set(key, v.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
		/// <summary>
		/// Line breaks in a string become spaces here, since each entry is one line of the file;
		/// Unity keeps the string as it was set.
		/// </summary>
		public static void SetString(string key, string v) { Set(key, v.Replace("\n", " ")); }
		public static int GetInt(string key, int def = 0) { return Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : def; }
		public static float GetFloat(string key, float def = 0) { return Values.TryGetValue(key, out var v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f) ? f : def; }
		public static string GetString(string key, string def = "") { return Values.TryGetValue(key, out var v) ? v : def; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void Save() { if (values != null) File.WriteAllLines(FilePath, values.Select(p => p.Key + "=" + p.Value)); }
	}

	/// <summary>The Android device: the current activity hands out the telephony manager as its "phone"
	/// service (it has no public constructor), and that answers the country setting.</summary>
	public class AndroidJavaObject
	{
		/// <summary>The device's country code (the player's setting).</summary>
		public static string Country = "us";
		const string Telephony = "android.telephony.TelephonyManager";
		readonly string className;
		public AndroidJavaObject(string className, params object[] args) : this(className, true)
		{
			if (className == Telephony) throw new InvalidOperationException("java.lang.NoSuchMethodError: " + Telephony + " has no public constructor");
		}
		/// <summary>An object the device hands out.</summary>
		internal AndroidJavaObject(string className, bool fromDevice) { this.className = className; }
		public T Call<T>(string method, params object[] args)
		{
			if (className == "android.app.Activity" && method == "getSystemService" && (string)args[0] == "phone")
				return (T)(object)new AndroidJavaObject(Telephony, true);
			if (className == Telephony && (method == "getNetworkCountryIso" || method == "getSimCountryIso"))
				return (T)(object)Country;
			// Any other class or method throws here, where on a device the Java call would run.
			throw new InvalidOperationException("AndroidJavaObject " + className + "." + method + " is not on this device");
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, true) { }
		public T GetStatic<T>(string field)
		{
			if (field == "currentActivity") return (T)(object)new AndroidJavaObject("android.app.Activity", true);
			throw new InvalidOperationException("AndroidJavaClass." + field + " is not on this device");
		}
	}

	public static class Handheld
	{
		public static void Vibrate() { Debug.Log("Handheld.Vibrate"); }
	}
}

namespace UnityEngine
{
	/// <summary>Stand-in for WWW: there is no network here, so every download fails; a file:// address
	/// of a file that exists loads into a texture named after the file (a PNG's size read from its header).</summary>
	public class WWW : IDisposable
	{
		public string url;
		readonly Texture2D loaded;
		public WWW(string url)
		{
			this.url = url;
			if (url == null || !url.StartsWith("file://") || !File.Exists(url.Substring(7))) return;
			var bytes = File.ReadAllBytes(url.Substring(7));
			loaded = new Texture2D(1, 1) { name = Path.GetFileNameWithoutExtension(url) };
			if (bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
			{
				loaded.width = bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19];
				loaded.height = bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23];
			}
		}
		public string error { get { return loaded != null ? null : "no network"; } }
		public Texture2D texture { get { return loaded; } }
		public void Dispose() { }
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
	}
}
