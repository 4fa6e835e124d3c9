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

	/// <summary>A returning player: the save made by the game with the given changes, then a new start at the title.</summary>
	protected Player StartWithSave(Action<UserData> edit, string country = "us")
	{
		StartGame(country);
		Game.userData.userInfo.INTRO_FLAG = 1;
		edit(Game.userData);
		Game.userData.SaveData();
		StartGame(country);
		player.Run(3);
		return player;
	}

	/// <summary>From the title (a returning player) to the stage map.</summary>
	protected void ToStageMap()
	{
		player.Send("Title(Clone)", "OnBtnGameStart");
		player.Run(5);
		Assert.NotNull(Find("Stages(Clone)"));
	}

	protected static string Text(string path) { return Find(path).GetComponent<UILabel>().text; }

	protected static GameObject Find(string path) { return Player.Find(path); }

	public void Dispose()
	{
		Assert.Empty(UnityEngine.Engine.Errors);
		try { Directory.Delete(DataFolder, true); } catch (IOException) { }
	}
}
