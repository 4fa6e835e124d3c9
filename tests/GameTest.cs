using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game through the player's scene in a fresh data folder.</summary>
public abstract class GameTest : IDisposable
{
	protected readonly string DataFolder;
	protected Player player;

	protected GameTest()
	{
		DataFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataFolder);
		Debug.Sink = null;
		Resources.Root = Path.Combine(AppContext.BaseDirectory, "Resources");
	}

	protected Player StartGame(string country = "us")
	{
		Game.userData = new UserData();
		player = Player.Start(DataFolder, country);
		return player;
	}

	protected static GameObject Find(string path) { return Player.Find(path); }

	public void Dispose()
	{
		Assert.Empty(UnityEngine.Engine.Errors);
		try { Directory.Delete(DataFolder, true); } catch (IOException) { }
	}
}
