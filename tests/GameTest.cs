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

	/// <summary>A returning player's stage map of the chapter, the stage's popup, start, the mission intro closed.</summary>
	protected void StartStage(int chapter, int stage)
	{
		StartWithSave(u => { u.userInfo.FINAL_CHAPTER = chapter; u.userInfo.FINAL_STAGE = stage - 1; u.userInfo.INTRO_FLAG = chapter; });
		ToStageMap();
		player.Send("Stages(Clone)/TransPanel/IconTrans/Stage" + stage, "StageClk");
		player.Send("StagePop(Clone)", "StartButtonClk");
		player.Run(4);
		player.Send("ExplanePop(Clone)", "OnClick");
		player.Run(1);
		if (Find("GameExPop(Clone)") != null) { player.Send("GameExPop(Clone)", "CloseSet"); player.Run(0.5f); }
		Assert.Equal(PLAY_STATE.PLAY, Play.playState);
	}

	protected PlayControl Play { get { return Game.pCtl.GetComponent<PlayControl>(); } }
	protected Piece At(int index) { return (Piece)Play.htPiece[index]; }
	protected static int Cell(int x, int y) { return y * 7 + x; }
	protected void DragThrough(params int[] cells)
	{
		player.Drag(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(cells, c => (Vector2)Player.ScreenPosition(At(c).gameObject))));
	}

	protected static string Text(string path) { return Find(path).GetComponent<UILabel>().text; }

	/// <summary>The characters a NumberMgr or NumberManager shows: the last letter of each shown digit sprite.</summary>
	protected static string Digits(string path)
	{
		var s = "";
		foreach (Transform t in Find(path).transform)
			if (t.gameObject.activeSelf && t.GetComponent<UISprite>() != null) s += t.GetComponent<UISprite>().spriteName[^1];
		return s;
	}

	protected static GameObject Find(string path) { return Player.Find(path); }

	public void Dispose()
	{
		Assert.Empty(UnityEngine.Engine.Errors);
		try { Directory.Delete(DataFolder, true); } catch (IOException) { }
	}
}
