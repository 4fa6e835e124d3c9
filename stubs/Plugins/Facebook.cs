// Stand-in for the Facebook SDK (FB, FBResult, Facebook.HttpMethod, Facebook.MiniJSON.Json): a plain
// local sign-in. Login signs in the local player named by FB.PlayerName; the Graph calls the game
// makes are answered from a small store, facebook.json in the data folder (the player, friends and
// their posted scores); a posted score is stored; a picture's address is the file
// pictures/ID.png beside the store when there is one, else an address that points nowhere (no network).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Facebook.MiniJSON;

namespace Facebook
{
	public enum HttpMethod { GET, POST, DELETE }
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate(FBResult result);

	namespace MiniJSON
	{
		/// <summary>JSON to Dictionary&lt;string, object&gt; / List&lt;object&gt; / long / double / string / bool, by System.Text.Json.</summary>
		public static class Json
		{
			public static object Deserialize(string json)
			{
				if (json == null) return null;
				try { using (var doc = JsonDocument.Parse(json)) return Convert(doc.RootElement); }
				catch (JsonException) { return null; }
			}
			static object Convert(JsonElement e)
			{
				switch (e.ValueKind)
				{
					case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value));
					case JsonValueKind.Array: return e.EnumerateArray().Select(Convert).ToList();
					case JsonValueKind.String: return e.GetString();
					case JsonValueKind.Number: return e.TryGetInt64(out var l) ? (object)l : e.GetDouble();
					case JsonValueKind.True: return true;
					case JsonValueKind.False: return false;
					default: return null;
				}
			}
			public static string Serialize(object o) { return JsonSerializer.Serialize(o); }
		}
	}
}

public class FBResult
{
	public string Text { get; private set; }
	public string Error { get; private set; }
	public UnityEngine.Texture2D Texture { get { return null; } }
	public FBResult(string text, string error = null) { Text = text; Error = error; }
}

public static class FB
{
	/// <summary>The local player's name (the player's setting).</summary>
	public static string PlayerName = "Player";
	static bool loggedIn;

	public static bool IsLoggedIn { get { return loggedIn; } }
	public static string UserId { get { return loggedIn ? "local-player" : ""; } }

	class Store
	{
		public Dictionary<string, string> names { get; set; } = new Dictionary<string, string>();
		public List<string> friends { get; set; } = new List<string>();
		public Dictionary<string, long> scores { get; set; } = new Dictionary<string, long>();
	}
	static string StorePath { get { return Path.Combine(UnityEngine.Application.persistentDataPath, "facebook.json"); } }
	static Store Load() { return File.Exists(StorePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(StorePath)) : new Store(); }
	static void Save(Store s) { File.WriteAllText(StorePath, JsonSerializer.Serialize(s)); }

	/// <summary>Adds a friend to the store (for tests; a user edits facebook.json).</summary>
	public static void AddFriend(string id, string name, long? score)
	{
		var s = Load();
		s.names[id] = name;
		if (!s.friends.Contains(id)) s.friends.Add(id);
		if (score.HasValue) s.scores[id] = score.Value;
		Save(s);
	}

	public static void Init(Facebook.InitDelegate onInitComplete, Facebook.HideUnityDelegate onHideUnity = null, string authResponse = null)
	{
		if (onInitComplete != null) onInitComplete();
	}

	public static void Login(string scope = "", Facebook.FacebookDelegate callback = null)
	{
		loggedIn = true;
		var s = Load();
		s.names["local-player"] = PlayerName;
		Save(s);
		if (callback != null) callback(new FBResult("{\"access_token\":\"local\"}"));
	}

	public static void Logout() { loggedIn = false; }

	public static void API(string query, Facebook.HttpMethod method, Facebook.FacebookDelegate callback = null, Dictionary<string, string> formData = null)
	{
		if (!loggedIn) { if (callback != null) callback(new FBResult(null, "not logged in")); return; }
		var s = Load();
		string text;
		string path = query.TrimStart('/').Split('?')[0];
		if (path == "me/scores" && method == Facebook.HttpMethod.POST)
		{
			s.scores["local-player"] = long.Parse(formData["score"]);
			Save(s);
			text = "true";
		}
		else if (path.EndsWith("/picture"))
		{
			string id = path.Split('/')[0], file = Path.Combine(UnityEngine.Application.persistentDataPath, "pictures", id + ".png");
			string url = File.Exists(file) ? "file://" + file : "local://picture/" + id;
			text = Json.Serialize(new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", url } } } });
		}
		else if (query.Contains("friends"))
		{
			var data = s.friends.Select(id =>
			{
				var f = new Dictionary<string, object> { { "id", id }, { "name", s.names[id] } };
				if (s.scores.ContainsKey(id))
					f["scores"] = new Dictionary<string, object> { { "data", new List<object> { new Dictionary<string, object> { { "score", s.scores[id] } } } } };
				return (object)f;
			}).ToList();
			text = Json.Serialize(new Dictionary<string, object> { { "friends", new Dictionary<string, object> { { "data", data } } } });
		}
		else if (path == "me")
			text = Json.Serialize(new Dictionary<string, object> { { "id", "local-player" }, { "name", PlayerName } });
		else { if (callback != null) callback(new FBResult(null, "unknown graph path " + query)); return; }
		if (callback != null) callback(new FBResult(text));
	}

	/// <summary>A request goes to the given friends, or to every friend in the store.</summary>
	public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null,
		int? maxRecipients = null, string data = "", string title = "", Facebook.FacebookDelegate callback = null)
	{
		var ids = to ?? Load().friends.ToArray();
		UnityEngine.Debug.Log("FB.AppRequest " + message + " to " + string.Join(",", ids));
		if (callback != null) callback(new FBResult(Json.Serialize(new Dictionary<string, object> { { "request", "1" }, { "to", ids.Cast<object>().ToList() } })));
	}
}
