/*
 * Drives the title screen. A new player's start leads to the first episode, saved progress is read
 * back and sends a returning player to the stage map, and deleting or corrupting the save file
 * gives a new player. Cloud load reports an empty slot and then restores a stored one. TitleUp
 * restarts the game and runs three seconds before each check. SaveFile is the path where the local
 * save is expected.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class TitleTests : GameTest
{
	string SaveFile { get { return Path.Combine(DataFolder, "files", "GameData.dat"); } }

	Player TitleUp()
	{
		StartGame();
		player.Run(3);
		return player;
	}

	[Fact]
	public void NewPlayerStartsTheFirstEpisode()
	{
		TitleUp();
		Assert.True(Game.bLoginOk);
		player.Send("Title(Clone)", "OnBtnGameStart");
		player.Run(4);
		Assert.Equal(GameState.EPISODE, Game.gameState);
		Assert.NotNull(Find("EpisodeManager(Clone)/Episode_1(Clone)"));
	}

	[Fact]
	public void SavedProgressIsReadBackAndAReturningPlayerGoesToTheStageMap()
	{
		TitleUp();
		Game.userData.userInfo.INTRO_FLAG = 1;
		Game.userData.userInfo.CASH = 33;
		Game.userData.StageScores.Add(new StageScore { CHAPTER_IDX = 1, STAGE_IDX = 1, STAR = 2, SCORE = 1500 });
		Game.userData.UserItem.Add(new UserItem { NO_ITEM_IDX = 7, NO_ITEM_CNT = 3 });
		Game.userData.achivementStar[0].bReward = true;
		Game.userData.SaveData();
		Game.userData.temp = new System.Collections.Generic.List<object> { Vector3.zero };	// a save that fails part way
		Game.userData.userInfo.CASH = 1;
		Game.userData.SaveData();

		// The reload must show the first save's values, cash 33 rather than 1, so the failed
		// second save left the earlier file readable.
		TitleUp();
		Assert.Equal(1, Game.userData.userInfo.INTRO_FLAG);
		Assert.Equal(33, Game.userData.userInfo.CASH);
		Assert.Equal(1500, Game.userData.StageScores[0].SCORE);
		Assert.Equal(3, Game.GetUserItem(7));
		Assert.True(Game.userData.achivementStar[0].bReward);

		// Because INTRO_FLAG is set, Start goes to the stage map instead of the episode.
		player.Send("Title(Clone)", "OnBtnGameStart");
		player.Run(5);
		Assert.Equal(GameState.STAGE, Game.gameState);
		Assert.NotNull(Find("Stages(Clone)"));
	}

	[Fact]
	public void DeletingTheSaveMakesANewPlayer()
	{
		TitleUp();
		Game.userData.userInfo.INTRO_FLAG = 3;
		Game.userData.SaveData();
		// Deleting removes the file at once. After a restart the player is new, with INTRO_FLAG 0
		// and 20 cash.
		player.Send("Title(Clone)", "OnClickFileDelete");
		Assert.False(File.Exists(SaveFile));

		TitleUp();
		Assert.Equal(0, Game.userData.userInfo.INTRO_FLAG);
		Assert.Equal(20, Game.userData.userInfo.CASH);
	}

	[Fact]
	public void ACorruptSaveIsDeletedAndThePlayerStartsNew()
	{
		Directory.CreateDirectory(Path.GetDirectoryName(SaveFile));
		// A 64-byte zero-filled file takes the save's place. Startup must start a new player and
		// remove the file.
		File.WriteAllBytes(SaveFile, new byte[64]);
		TitleUp();
		Assert.Equal(0, Game.userData.userInfo.INTRO_FLAG);
		Assert.False(File.Exists(SaveFile));
	}

	[Fact]
	public void CloudLoadTellsWhenThereIsNothingThenRestoresASavedSlot()
	{
		TitleUp();
		player.Send("Title(Clone)", "OnGogleLoadBtn");
		player.Send("PopUp(Clone)", "YESButtonClk");
		Assert.Equal("There is no saved progress.", Find("PopUp(Clone)/MsgText").GetComponent<UILabel>().text);
		player.Send("PopUp(Clone)", "OkButtonClk");

		Game.userData.userInfo.CASH = 77;
		// The slot is stored while cash is 77, and cash then drops to 1, so the load must bring
		// back 77 from the slot with the busy indicator hidden.
		GooglePlayManager.Instance.GoogleLoadAndSaved(Game.filename, true);
		player.Send("PopUp(Clone)", "OkButtonClk");
		Game.userData.userInfo.CASH = 1;

		player.Send("Title(Clone)", "OnGogleLoadBtn");
		player.Send("PopUp(Clone)", "YESButtonClk");
		Assert.Equal("Your progress was loaded.", Find("PopUp(Clone)/MsgText").GetComponent<UILabel>().text);
		Assert.Equal(77, Game.userData.userInfo.CASH);
		Assert.False(Find("Indicators(Clone)/panel") != null, "the busy indicator is hidden");
	}
}
