// Stand-in for the Google Play Games service that GooglePlayManager talks to: sign-in succeeds;
// a saved game is a file under the data folder (cloud/<name>.bin).
using System;
using System.IO;

namespace GooglePlayGames
{
	public enum SavedGameRequestStatus { Success, AuthenticationError, InternalError }

	public class SavedGame
	{
		internal string path;
	}

	public static class PlayGamesPlatform
	{
		public static bool IsAuthenticated { get; private set; }

		public static void Authenticate(Action<bool> callback)
		{
			// Sign-in always succeeds here and the callback runs at once, where the real service
			// can fail or answer later.
			IsAuthenticated = true;
			callback(true);
		}

		public static void OpenSavedGame(string name, Action<SavedGameRequestStatus, SavedGame> callback)
		{
			if (!IsAuthenticated) { callback(SavedGameRequestStatus.AuthenticationError, null); return; }
			var dir = Path.Combine(UnityEngine.Application.persistentDataPath, "cloud");
			Directory.CreateDirectory(dir);
			callback(SavedGameRequestStatus.Success, new SavedGame { path = Path.Combine(dir, name + ".bin") });
		}

		public static void ReadBinaryData(SavedGame game, Action<SavedGameRequestStatus, byte[]> callback)
		{
			callback(SavedGameRequestStatus.Success, File.Exists(game.path) ? File.ReadAllBytes(game.path) : new byte[0]);
		}

		public static void CommitUpdate(SavedGame game, byte[] data, Action<SavedGameRequestStatus> callback)
		{
			File.WriteAllBytes(game.path, data);
			callback(SavedGameRequestStatus.Success);
		}
	}
}
