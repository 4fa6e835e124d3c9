/*
 * Drives the options popup opened from the stage map's top bar. It checks that volume and
 * vibration settings survive a StartGame restart, that the help pages turn and close, and that a
 * cloud save brings progress back after the local file is deleted. It also checks that pausing a
 * stage or pressing Escape leads to the exit prompts. OpenOptions sends to the StageTop object, so
 * it has to follow ToStageMap.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class OptionsTests : GameTest
{
	/// <summary>
	/// Fails the test at once if the pause popup did not appear, so later sends to
	/// Pause_Game(Clone) have a receiver.
	/// </summary>
	void OpenOptions()
	{
		player.Send("StageTop", "OnClickCancel");
		Assert.NotNull(Find("Pause_Game(Clone)"));
	}

	[Fact]
	public void VolumeAndVibrationSetInTheOptionsAreKeptAfterARestart()
	{
		StartWithSave(u => { });
		ToStageMap();
		OpenOptions();
		// Setting a slider value is followed by sending its change handler by name. The background
		// handler goes to the popup, and the effect handler goes to the slider itself.
		player.Send("Pause_Game(Clone)/BGSlider", "set_value", "0.3");
		player.Send("Pause_Game(Clone)", "BGChangeValue");
		Assert.Equal(0.3f, Game.NowBG.volume, 3);
		player.Send("Pause_Game(Clone)/SESlider", "set_value", "0.6");
		player.Send("Pause_Game(Clone)/SESlider", "SEChangerValue");
		// A touch after the effect volume change must log the in-game effect sound.
		player.Touch(10, 10);
		Assert.Contains("Audio play Eff_Ingame_000", Debug.Lines);
		player.Send("Pause_Game(Clone)", "OnClickVib");
		player.Send("Pause_Game(Clone)", "RemoveWindow");
		player.Run(1);
		Assert.Null(Find("Pause_Game(Clone)"));

		// After the restart, the stored volumes and the toggled vibration flag are read back, and
		// the music player's volume must equal the saved 0.3.
		StartGame();
		player.Run(1);
		Assert.Equal(0.3f, Game.soundBG, 3);
		Assert.Equal(0.6f, Game.soundSE, 3);
		Assert.False(Game.bVib);
		Assert.Equal(0.3f, AudioController.Music.volume, 3);
	}

	[Fact]
	public void TheHelpPagesTurnByDragAndClose()
	{
		StartWithSave(u => { });
		ToStageMap();
		OpenOptions();
		player.Send("Pause_Game(Clone)", "TutoClk");
		var pages = Find("TutoPop(Clone)/MoveTrans").transform;
		// The drag moves 200 pixels left in two steps, and the page container must then rest at an
		// x of -820.
		player.Drag(new Vector2(700, 700), new Vector2(600, 700), new Vector2(500, 700));
		player.Run(1);
		Assert.Equal(-820f, pages.localPosition.x, 1);
		player.Send("TutoPop(Clone)", "TutoCloseClk");
		player.Run(0.1f);
		Assert.Null(Find("TutoPop(Clone)"));
	}

	[Fact]
	public void ProgressSavedToTheCloudComesBackAfterTheLocalSaveIsDeleted()
	{
		StartWithSave(u => { u.userInfo.FINAL_CHAPTER = 1; u.userInfo.FINAL_STAGE = 3; });
		ToStageMap();
		OpenOptions();
		player.Send("Pause_Game(Clone)", "OnClickDataSave");
		player.Send("PopUp(Clone)", "YESButtonClk");
		Assert.Equal("Your progress was saved.", Text("PopUp(Clone)/MsgText"));

		// The save is deleted between two restarts, so FINAL_STAGE reads 0 until the cloud load
		// restores 3. That value must still be there after one more restart.
		StartGame();
		player.Run(3);
		player.Send("Title(Clone)", "OnClickFileDelete");
		StartGame();
		player.Run(3);
		Assert.Equal(0, Game.userData.userInfo.FINAL_STAGE);
		player.Send("Title(Clone)", "OnGogleLoadBtn");
		player.Send("PopUp(Clone)", "YESButtonClk");
		Assert.Equal(3, Game.userData.userInfo.FINAL_STAGE);
		StartGame();
		Assert.Equal(3, Game.userData.userInfo.FINAL_STAGE);
	}

	[Fact]
	public void PausingPlayAndExitingGoesBackToTheStageMap()
	{
		StartStage(1, 2);
		player.Send("3MatchCtl(Clone)", "OnClickCancel");
		player.Send("Pause_Game(Clone)", "ExitGame");
		player.Send("PopUp(Clone)", "YESButtonClk");
		player.Run(4);
		Assert.Equal(GameState.STAGE, Game.gameState);
		Assert.NotNull(Find("Stages(Clone)"));
	}

	[Fact]
	public void TheBackKeyAsksAndYesQuits()
	{
		StartWithSave(u => { });
		ToStageMap();
		player.Key("Escape");
		Assert.Equal("Quit the game?", Text("PopUp(Clone)/MsgText"));
		player.Send("PopUp(Clone)", "YESButtonClk");
		// Escape on the stage map must raise the quit question, and Yes must request the engine to
		// quit.
		Assert.True(UnityEngine.Engine.QuitRequested);
	}
}
