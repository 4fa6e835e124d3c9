using UnityEngine;
using Xunit;

public class ChapterMapTests : GameTest
{
	void ToChapterMap()
	{
		ToStageMap();
		player.Send("Stages(Clone)", "BackButtonClk");
		player.Run(3);
		Assert.Equal(GameState.AREA, Game.gameState);
	}

	[Fact]
	public void SpinsBetweenChaptersAndEntersAnOpenOneByItsButton()
	{
		StartWithSave(u => { u.userInfo.FINAL_CHAPTER = 1; u.userInfo.FINAL_STAGE = 10; u.userInfo.INTRO_FLAG = 2; });
		ToChapterMap();
		Assert.Equal("Chapter 2", Text("TempArea(Clone)/StarName"));
		player.Send("TempArea(Clone)", "LeftClk");
		player.Run(2);
		Assert.Equal("Chapter 1", Text("TempArea(Clone)/StarName"));
		player.Send("TempArea(Clone)", "RightClk");
		player.Run(0.1f);
		player.Send("TempArea(Clone)", "LeftClk");	// ignored while the ring moves
		player.Run(2);
		Assert.Equal("Chapter 2", Text("TempArea(Clone)/StarName"));

		var button = Player.ScreenPosition(Find("TempArea(Clone)/Map_btn"));
		player.Touch(button.x, button.y);
		player.Run(3);
		Assert.Equal(GameState.STAGE, Game.gameState);
		Assert.Equal(2, Game.iGameChapter);
		Assert.NotNull(Find("Stages(Clone)"));
	}

	[Fact]
	public void ALockedChapterShowsThePopupAndStays()
	{
		StartWithSave(u => { });
		ToChapterMap();
		player.Send("TempArea(Clone)", "RightClk");
		player.Run(2);
		player.Send("TempArea(Clone)", "StarClk");
		Assert.Equal("Clear the chapter before to open this one.", Text("PopUp(Clone)/MsgText"));
		player.Run(3);
		Assert.Equal(GameState.AREA, Game.gameState);
	}

	[Fact]
	public void ChapterStarsAreSummedFromTheSavedScores()
	{
		StartWithSave(u =>
		{
			u.userInfo.FINAL_CHAPTER = 1;
			u.userInfo.FINAL_STAGE = 5;
			for (int s = 1; s <= 5; s++) u.StageScores.Add(new StageScore { CHAPTER_IDX = 1, STAGE_IDX = s, STAR = 2 });
			u.StageScores.Add(new StageScore { CHAPTER_IDX = 2, STAGE_IDX = 1, STAR = 3 });
		});
		ToChapterMap();
		Assert.Equal("10/90", Text("TempArea(Clone)/Map_btn/uiNum"));
		Assert.NotNull(Find("TempArea(Clone)/TransPanel/Star1/ChapterStar_2(Clone)"));
	}

	[Fact]
	public void TheOptionsOpenOnAChapterMapReachedStraightFromAnEpisode()
	{
		StartWithSave(u => { u.userInfo.FINAL_CHAPTER = 1; u.userInfo.FINAL_STAGE = 10; });
		player.Send("Title(Clone)", "OnBtnGameStart");
		player.Run(4);
		player.Send("EpisodeManager(Clone)", "Skip");
		player.Run(5);
		Assert.Equal(GameState.AREA, Game.gameState);
		player.Send("StageTop", "OnClickCancel");
		Assert.NotNull(Find("Pause_Game(Clone)"));
	}
}
