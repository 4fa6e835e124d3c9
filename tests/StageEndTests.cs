/*
 * Ends stage 5 in set ways and checks what follows. A clear must save stars, score and the final
 * stage and lead to the next stage, and the result and the map must show only the stars earned.
 * ClearStage must keep the best result. A game over offers extra turns for cash before the fail
 * popup's retry. LastTurn forces the last turn and the score before a final chain, so any outcome
 * is one move away. Each retry must spend one heart and build a new pCtl with 99 turns.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StageEndTests : GameTest
{

	/// <summary>The last turn: a chain of the bottom two cells of a column (stage 5 has fixed colours per column).</summary>
	void LastTurn(int score, int column = 0)
	{
		Game.iGameTurn = 1;
		Play.score = score;
		// On the 7-wide stage 5 board, 42 + column and 49 + column are rows 6 and 7 of that
		// column. The final score is the given value plus what the chain adds, so 300000 earns
		// three stars and 0 leads to a game over.
		player.Drag((Vector2)Player.ScreenPosition(At(42 + column).gameObject), (Vector2)Player.ScreenPosition(At(49 + column).gameObject));
		player.Run(4);
	}

	[Fact]
	public void ClearingSavesTheStarsAndNextOpensTheNextStage()
	{
		StartStage(1, 5);
		LastTurn(300000);
		Assert.Equal(PLAY_STATE.CLEAR, Play.playState);
		Assert.NotNull(Find("StagePop(Clone)"));
		// The saved entry for chapter 1, stage 5 must hold three stars and at least the forced
		// score.
		var saved = Game.userData.StageScores.Single(s => s.CHAPTER_IDX == 1 && s.STAGE_IDX == 5);
		Assert.Equal(3, saved.STAR);
		Assert.True(saved.SCORE >= 300000);
		Assert.Equal(5, Game.userData.userInfo.FINAL_STAGE);

		player.Send("StagePop(Clone)", "NextButtonClk");
		// Next must move to stage 6 on the map with its popup open. After a restart, FINAL_STAGE
		// stays 5 and the star total is 3.
		player.Run(8);
		Assert.Equal(GameState.STAGE, Game.gameState);
		Assert.Equal(6, Game.iGameStage);
		Assert.NotNull(Find("StagePop(Clone)"));

		StartGame();
		Assert.Equal(5, Game.userData.userInfo.FINAL_STAGE);
		Assert.Equal(3, Game.userData.totalStar);
	}

	[Fact]
	public void TheResultShowsOnlyTheStarsTheClearEarned()
	{
		StartStage(1, 5);
		// A score of 170000 must show two of the three result stars, and no StarMessage may go
		// without a receiver.
		LastTurn(170000);
		player.Run(3);
		var stars = Find("StagePop(Clone)").GetComponent<StagePopManager>().Stars;
		Assert.Equal(new[] { true, true, false }, stars.Select(s => s.gameObject.activeSelf).ToArray());
		Assert.DoesNotContain(Debug.Lines, l => l.Contains("StarMessage has no receiver"));

		// The popup is closed twice, with frames run after each close, and then stage 5 is tapped
		// on the map. Its popup must show the same two stars.
		player.Send("StagePop(Clone)", "CloseButtonClk");
		player.Run(8);
		player.Send("StagePop(Clone)", "CloseButtonClk");
		player.Run(2);
		player.Send("Stages(Clone)/TransPanel/IconTrans/Stage5", "StageClk");
		stars = Find("StagePop(Clone)").GetComponent<StagePopManager>().Stars;
		Assert.Equal(new[] { true, true, false }, stars.Select(s => s.gameObject.activeSelf).ToArray());
	}

	[Fact]
	public void ClearStageKeepsTheBestResultAndMovesTheFinalStageOnlyOnAFirstClear()
	{
		StartWithSave(u => { u.userInfo.FINAL_CHAPTER = 1; u.userInfo.FINAL_STAGE = 4; });
		Game.iGameChapter = 1;
		Game.iGameStage = 2;
		// A first clear of stage 2 sets FINAL_STAGE to 2 even though it was 4. A worse result
		// (900, 1 star) leaves 2000 and 2 stars. A better one (3000, 3 stars) updates the same
		// entry s in place. Clearing stage 3 with 1 star then gives a totalStar of 3 + 1 = 4.
		Game.userData.ClearStage(2000, 2);
		Assert.Equal(2, Game.userData.userInfo.FINAL_STAGE);
		Game.userData.ClearStage(900, 1);
		var s = Game.userData.StageScores.Single(x => x.STAGE_IDX == 2);
		Assert.Equal(2, s.STAR);
		Assert.Equal(2000, s.SCORE);
		Game.userData.ClearStage(3000, 3);
		Assert.Equal(3, s.STAR);
		Assert.Equal(3000, s.SCORE);
		Game.iGameStage = 3;
		Game.userData.ClearStage(100, 1);
		Assert.Equal(4, Game.userData.totalStar);
	}

	[Fact]
	public void GameOverOffersTurnsForCashThenTheFailPopupRetries()
	{
		StartStage(1, 5);
		Game.userData.userInfo.CASH = 7;
		// With 7 cash, a game over shows AddTurnPop. Charging takes 5 cash, sets the turns to 5
		// and resumes play.
		LastTurn(0);
		Assert.NotNull(Find("AddTurnPop(Clone)"));
		player.Send("AddTurnPop(Clone)", "OnClickCharge");
		player.Run(1);
		Assert.Equal(5, Game.iGameTurn);
		Assert.Equal(2, Game.userData.userInfo.CASH);
		Assert.Equal(PLAY_STATE.PLAY, Play.playState);

		// The second game over, in column 1, finds only 2 cash, so charging asks about the shop.
		// Declining and closing the offer must lead to the fail popup.
		LastTurn(0, 1);
		player.Send("AddTurnPop(Clone)", "OnClickCharge");
		Assert.Equal("Not enough cash. Open the shop?", Text("PopUp(Clone)/MsgText"));
		player.Send("PopUp(Clone)", "NoButtonClk");
		player.Send("AddTurnPop(Clone)", "CloseClk");
		player.Run(1);
		Assert.NotNull(Find("StagePop(Clone)/FailButton"));
		int hearts = Game.userData.userInfo.HEART;
		var old = Game.pCtl;
		// Retry is sent twice, yet only one heart may be spent, and a new pCtl must replace the
		// old one.
		player.Send("StagePop(Clone)", "RtryButtonClk");
		player.Send("StagePop(Clone)", "RtryButtonClk");
		player.Run(5);
		Assert.Equal(hearts - 1, Game.userData.userInfo.HEART);
		Assert.NotSame(old, Game.pCtl);
		Assert.Equal(99, Game.iGameTurn);
	}

	[Fact]
	public void RetryFromThePauseMenuRestartsTheStageForAHeart()
	{
		StartStage(1, 5);
		// One chain is played first, so the retry must also reset the score to 0.
		DragThrough(Cell(0, 6), Cell(0, 7));
		player.Run(2);
		int hearts = Game.userData.userInfo.HEART;
		var old = Game.pCtl;
		player.Send("3MatchCtl(Clone)", "OnClickCancel");
		player.Send("Pause_Game(Clone)", "RetryClk");
		player.Run(5);
		Assert.Equal(hearts - 1, Game.userData.userInfo.HEART);
		Assert.NotSame(old, Game.pCtl);
		Assert.Equal(99, Game.iGameTurn);
		Assert.Equal(0, Play.score);
	}
}
