/*
 * Checks the stage map. Tapping stage icons opens their popup or a locked message, and starting a
 * stage spends a heart. Hearts refill over time up to the maximum, and the ad button pays once.
 * The map scrolls and zooms, and the top bar and icons show cash, hearts and stars. Saves come
 * from StartWithSave, and StartGame restarts confirm what was written. TapStage sends the click
 * straight to the numbered icon under the map's icon panel.
 */
using System;
using UnityEngine;
using Xunit;

public class StageMapTests : GameTest
{
	void TapStage(int stage) { player.Send("Stages(Clone)/TransPanel/IconTrans/Stage" + stage, "StageClk"); }

	[Fact]
	public void AnOpenStageShowsItsMissionAndStartingSpendsAHeart()
	{
		StartWithSave(u => { });
		ToStageMap();
		// A new save starts with 5 hearts. Starting stage 1 must reach the GAME state with the
		// match controller up and the loading screen gone, and after a restart 4 hearts remain.
		Assert.Equal(5, Game.userData.userInfo.HEART);
		TapStage(1);
		Assert.Equal("Reach the score within the turns.", Text("StagePop(Clone)/text_Mission3"));
		player.Send("StagePop(Clone)", "StartButtonClk");
		player.Run(4);
		Assert.Equal(GameState.GAME, Game.gameState);
		Assert.NotNull(Find("3MatchCtl(Clone)"));
		Assert.Null(Find("LoadingCtl(Clone)"));

		StartGame();
		Assert.Equal(4, Game.userData.userInfo.HEART);
	}

	[Fact]
	public void AStagePastTheNextOneIsLocked()
	{
		StartWithSave(u => { });
		ToStageMap();
		// With nothing cleared, tapping stage 3 shows the locked message and opens no stage popup.
		TapStage(3);
		Assert.Equal("Clear the stage before to open this one.", Text("PopUp(Clone)/MsgText"));
		Assert.Null(Find("StagePop(Clone)"));
	}

	[Fact]
	public void WithoutHeartsTheStartOffersMoreHeartsOrSaysThereAreNone()
	{
		StartWithSave(u => { u.userInfo.HEART = 0; u.userInfo.FINAL_HEART_UPDATE = DateTime.Now; });
		ToStageMap();
		TapStage(1);
		player.Send("StagePop(Clone)", "StartButtonClk");
		// With no hearts and the default maximum, Start opens the heart maximum offer and stays in
		// STAGE. With HEARTMAX already 15, it shows the plain not-enough-hearts message instead.
		Assert.NotNull(Find("PurchaseHeartMaxPopUp(Clone)"));
		Assert.Equal(GameState.STAGE, Game.gameState);

		StartWithSave(u => { u.userInfo.HEART = 0; u.HEARTMAX = 15; u.userInfo.FINAL_HEART_UPDATE = DateTime.Now; });
		ToStageMap();
		TapStage(1);
		player.Send("StagePop(Clone)", "StartButtonClk");
		Assert.Equal("Not enough hearts.", Text("PopUp(Clone)/MsgText"));
	}

	[Fact]
	public void HeartsRefillOnePerIntervalUpToTheMaximumKeepingTheLeftoverMinutes()
	{
		// The last update is 95 minutes back. From 3 hearts, the refill stops at the cap of 5
		// after 2 hearts and moves the timestamp 60 minutes. From 1 heart, it gives 3 and moves
		// 90, so the 5 leftover minutes still count toward the next heart. Together these imply 30
		// minutes per heart.
		var last = DateTime.Now.AddMinutes(-95);
		StartWithSave(u => { u.userInfo.HEART = 3; u.userInfo.FINAL_HEART_UPDATE = last; });
		ToStageMap();
		Assert.Equal(5, Game.userData.userInfo.HEART);
		Assert.Equal(last.AddMinutes(60), Game.userData.userInfo.FINAL_HEART_UPDATE);

		StartWithSave(u => { u.userInfo.HEART = 1; u.userInfo.FINAL_HEART_UPDATE = last; });
		ToStageMap();
		Assert.Equal(4, Game.userData.userInfo.HEART);
		Assert.Equal(last.AddMinutes(90), Game.userData.userInfo.FINAL_HEART_UPDATE);
	}

	[Fact]
	public void AWatchedAdGivesOneCash()
	{
		StartWithSave(u => { u.userInfo.CASH = 10; });
		ToStageMap();
		player.Run(2);
		Assert.Equal("10", Digits("StageTop/Text_GoldNum"));
		// The cash is 11 straight after the ad, but the label is checked only after another
		// second. A second click must not be delivered, with Send returning false, and the cash
		// stays 11 through a restart.
		player.Send("Stages(Clone)/ADButton", "ADButtonClk");
		Assert.Equal(11, Game.userData.userInfo.CASH);
		Assert.NotNull(Find("Reward_Get_PopUp(Clone)"));
		player.Run(1);
		Assert.Equal("11", Digits("StageTop/Text_GoldNum"));
		Assert.False(player.Send("Stages(Clone)/ADButton", "ADButtonClk"));
		Assert.Equal(11, Game.userData.userInfo.CASH);
		StartGame();
		Assert.Equal(11, Game.userData.userInfo.CASH);
	}

	[Fact]
	public void AFlingKeepsMovingTheWholeMapAfterTheFingerLifts()
	{
		StartWithSave(u => { });
		ToStageMap();
		var panel = Find("Stages(Clone)/TransPanel").transform;
		var icons = Find("Stages(Clone)/TransPanel/IconTrans").transform;
		float start = panel.localPosition.y;
		// A 200-pixel downward drag in 40-pixel steps must lower the panel's y and keep lowering
		// it for a second after release. The icon container must stay at its local origin, so only
		// the panel moves.
		player.Drag(new Vector2(480, 1000), new Vector2(480, 960), new Vector2(480, 920), new Vector2(480, 880), new Vector2(480, 840), new Vector2(480, 800));
		float released = panel.localPosition.y;
		Assert.True(released < start);
		player.Run(1);
		Assert.True(panel.localPosition.y < released);
		Assert.Equal(Vector3.zero, icons.localPosition);
	}

	[Fact]
	public void BothMapsTopBarsShowCashAndHearts()
	{
		StartWithSave(u => { u.userInfo.CASH = 20; u.userInfo.HEART = 4; u.userInfo.FINAL_HEART_UPDATE = DateTime.Now; });
		ToStageMap();
		Assert.Equal("20", Digits("StageTop/Text_GoldNum"));
		Assert.Equal("4", Digits("StageTop/Text_MoonNum"));
		// Going back to the area map must show the same cash and heart numbers in its top bar.
		player.Send("Stages(Clone)", "BackButtonClk");
		player.Run(3);
		Assert.Equal(GameState.AREA, Game.gameState);
		Assert.Equal("20", Digits("StageTop/Text_GoldNum"));
		Assert.Equal("4", Digits("StageTop/Text_MoonNum"));
	}

	[Fact]
	public void AStageIconShowsOnlyTheStarsEarned()
	{
		StartWithSave(u => { u.userInfo.FINAL_STAGE = 1; u.StageScores.Add(new StageScore { CHAPTER_IDX = 1, STAGE_IDX = 1, STAR = 1 }); });
		ToStageMap();
		// Stage 1, with one saved star, enables only its first star, and uncleared stage 2 enables
		// none.
		Assert.Equal(new[] { true, false, false }, Array.ConvertAll(Find("Stages(Clone)/TransPanel/IconTrans/Stage1").GetComponent<StageIcon>().Stars, s => s.enabled));
		Assert.DoesNotContain(Find("Stages(Clone)/TransPanel/IconTrans/Stage2").GetComponent<StageIcon>().Stars, s => s.enabled);
	}

	[Fact]
	public void TheFullMapZoomsOutAndBackAndStagesStayTappable()
	{
		StartWithSave(u => { });
		ToStageMap();
		var camera = Game.mainCamera;
		// The full-map button zooms out by enlarging the orthographic size. A second press must
		// bring it back to exactly 1, and stage icons must still open their popup.
		player.Send("Stages(Clone)", "FullScreenButtonClk");
		player.Run(1);
		Assert.True(camera.orthographicSize > 1);
		player.Send("Stages(Clone)", "FullScreenButtonClk");
		player.Run(1);
		Assert.Equal(1, camera.orthographicSize);
		TapStage(1);
		Assert.NotNull(Find("StagePop(Clone)"));
	}
}
