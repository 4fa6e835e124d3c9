/*
 * Checks that a fresh start reaches the title with its version label, touch prompt, text tables
 * and chapter music loaded, and that a Korean device reads Korean text.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void StartShowsTheTitleWithTheDataLoaded()
	{
		StartGame();
		player.Run(3);

		var title = Find("Title(Clone)");
		Assert.NotNull(title);
		Assert.Equal(GameState.TITLE, Game.gameState);
		Assert.Equal(Player.Version, Find("Title(Clone)/lbVersion").GetComponent<UILabel>().text);
		Assert.True(Find("Title(Clone)/touchToStart") != null, "touch to start shows after sign-in and the title animation");
		// The message, tutorial and mission tables must load with their expected sizes and English
		// entries.
		Assert.Equal(27 + 0, Game.dat.PopMsg.Length);
		Assert.Equal("Quit the game?", Game.dat.PopMsg[(int)PopUpManager.POPMESSAGE.GAMEEXIT]);
		Assert.Equal(5, Game.dat.TutoTxt.Count);
		Assert.Equal(50, Game.dat.GetMissionCount());
		Assert.Equal("Music", Game.dat.GetCommonTxt("SOUND_BGM"));
		Assert.Equal("Bgm_Chapter_000", AudioController.Music.audioID);
	}

	[Fact]
	public void KoreanDeviceReadsTheKoreanData()
	{
		StartGame("kr");
		Assert.Equal("배경음", Game.dat.GetCommonTxt("SOUND_BGM"));
	}
}
