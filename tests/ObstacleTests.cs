using System.Linq;
using UnityEngine;
using Xunit;

public class ObstacleTests : GameTest
{
	Tile TileAt(int x, int y) { return Play.tileArr[Cell(x, y)]; }

	/// <summary>Runs frames until the board is back to play (or the stage ends).</summary>
	void Settle()
	{
		for (int f = 0; f < 600; f++)
		{
			player.Frame();
			if (f > 20 && (Play.playState == PLAY_STATE.PLAY || Play.stageClear || Play.playState == PLAY_STATE.CLEAR || Play.playState == PLAY_STATE.GAMEOVER)) break;
		}
	}

	[Fact]
	public void IceMeltsByStepsAndItsMissionCountsTheLayers()
	{
		StartStage(1, 8);
		Assert.Equal(BlockType.BLOCK_ICE_3, TileAt(0, 7).blockType);
		for (int hit = 0; hit < 3; hit++)
		{
			DragThrough(Cell(0, 5), Cell(0, 6));
			Settle();
		}
		Assert.Equal(BlockType.BLOCK_BASE, TileAt(0, 7).blockType);
		Assert.Equal(BlockType.BLOCK_ICE_3, TileAt(1, 7).blockType);
		Assert.False(Play.stageClear);
	}

	[Fact]
	public void BricksBreakByStepsAndBulbsSwitchOnWhenTheirPieceIsTaken()
	{
		StartStage(2, 6);
		DragThrough(Cell(2, 5), Cell(2, 6));
		Settle();
		Assert.Equal(BlockType.BLOCK_BRICKS_2, TileAt(2, 7).blockType);
		DragThrough(Cell(0, 5), Cell(0, 6));
		Settle();
		Assert.Equal(BlockType.BLOCK_BASE, TileAt(0, 7).blockType);

		StartStage(1, 9);
		DragThrough(Cell(0, 6), Cell(0, 7));
		Settle();
		DragThrough(Cell(1, 6), Cell(1, 7));
		Settle();
		Assert.Equal(BlockType.BLOCK_BULB_ON, TileAt(0, 7).blockType);
		Assert.Equal(2, Game.iBulbOnCount);
		Assert.False(Play.stageClear);
		DragThrough(Cell(2, 6), Cell(2, 7));
		Settle();
		Assert.True(Play.stageClear);

		StartStage(1, 9);
		Game.iClearCount = 99;
		At(Cell(0, 7)).ChangeSkillPiece(PIECE_SKILL.SKILL_ALL);
		DragThrough(Cell(0, 6), Cell(0, 7));
		Settle();
		Assert.Equal(BlockType.BLOCK_BULB_ON, TileAt(0, 7).blockType);
	}

	[Fact]
	public void AStrawberryLandingOnTheCakeCompletesIt()
	{
		StartStage(1, 10);
		Assert.Equal(1, Play.cakeCnt);
		DragThrough(Cell(2, 0), Cell(3, 0), Cell(4, 0));
		Settle();
		player.Run(2);
		Assert.Equal(0, Play.cakeCnt);
		Assert.Equal(BlockType.BLOCK_BASE, TileAt(3, 1).blockType);
		Assert.True(Play.stageClear);
	}

	[Fact]
	public void AFallingLockpickOpensTheTreasureBox()
	{
		StartStage(2, 2);
		Assert.Equal(1, Play.iTboxCnt);
		DragThrough(Cell(2, 1), Cell(3, 1), Cell(4, 1));
		Settle();
		player.Run(3);
		Assert.Equal(0, Play.iTboxCnt);
		Assert.Equal(BlockType.BLOCK_BASE, TileAt(3, 2).blockType);
		Assert.True(Play.stageClear);
	}

	[Fact]
	public void AJewelEaterReachingTheBottomRowIsCounted()
	{
		StartStage(2, 1);
		Assert.Equal(1, Play.iStageJewelEater);
		DragThrough(Cell(2, 7), Cell(3, 7), Cell(4, 7));
		Settle();
		Assert.Equal(0, Play.iStageJewelEater);
		Assert.True(Play.stageClear);
	}

	[Fact]
	public void ASkillThatHitsASkillEaterBreaksIt()
	{
		StartStage(2, 3);
		Assert.Equal(1, Play.iSkillEater);
		At(Cell(3, 4)).ChangeSkillPiece(PIECE_SKILL.SKILL_9PIECE);
		DragThrough(Cell(3, 3), Cell(3, 4));
		Settle();
		Assert.Equal(BlockType.BLOCK_BASE, TileAt(3, 5).blockType);
		Assert.Equal(0, Play.iSkillEater);
		Assert.True(Play.stageClear);
	}

	[Fact]
	public void ABossTakesChainDamageAttacksAndDies()
	{
		StartStage(2, 4);
		var boss = At(Cell(2, 3));
		Assert.Same(boss, At(Cell(3, 4)));
		DragThrough(Cell(1, 2), Cell(1, 3), Cell(2, 3));
		Settle();
		Assert.Equal(90, boss.iBossHp);
		Assert.Contains(Play.tileArr, t => t.blockType == BlockType.BLOCK_ICE_1);
		Assert.Equal(PLAY_STATE.PLAY, Play.playState);

		boss.iBossHp = 1;
		foreach (var t in Play.tileArr) if (t.blockType == BlockType.BLOCK_ICE_1) { t.blockType = BlockType.BLOCK_BASE; t.SetCoverObj(); }
		DragThrough(Cell(1, 5), Cell(1, 4), Cell(2, 4));
		Settle();
		Assert.Equal(0, Play.monsterCnt);
		Assert.True(Play.stageClear);
	}

	[Fact]
	public void AOneCellMonsterDiesInOneHit()
	{
		StartStage(2, 5);
		Assert.Equal(1, Play.monsterCnt);
		DragThrough(Cell(3, 2), Cell(3, 3), Cell(3, 4), Cell(3, 5));
		Settle();
		Assert.Equal(0, Play.monsterCnt);
		Assert.True(Play.stageClear);
	}

	[Fact]
	public void CollectAndChainMissionsCountTheirChains()
	{
		StartStage(1, 7);
		Assert.Equal(6, Game.lClearOrder[0].iCurCnt);
		DragThrough(Cell(0, 5), Cell(0, 6), Cell(0, 7));
		Settle();
		Assert.Equal(3, Game.lClearOrder[0].iCurCnt);
		DragThrough(Cell(1, 6), Cell(1, 7));
		Settle();
		Assert.Equal(3, Game.lClearOrder[0].iCurCnt);
		DragThrough(Cell(4, 5), Cell(4, 6), Cell(4, 7));
		Settle();
		Assert.True(Play.stageClear);

		StartStage(1, 6);
		Assert.Equal(2, Game.iClearCount);
		DragThrough(Cell(0, 5), Cell(0, 6), Cell(0, 7));
		Settle();
		Assert.Equal(2, Game.iClearCount);
		DragThrough(Cell(1, 4), Cell(1, 5), Cell(1, 6), Cell(1, 7));
		Settle();
		Assert.Equal(1, Game.iClearCount);
	}

	[Fact]
	public void WithNoMoveLeftTheBoardShufflesOrTheGameEndsWithoutARetry()
	{
		StartStage(1, 5);
		DragThrough(Cell(0, 6), Cell(0, 7));
		for (int f = 0; f < 300 && Play.playState != PLAY_STATE.SHUFFLE && Play.playState != PLAY_STATE.PLAY; f++)
		{
			for (int i = 0; i < 56; i++) if (At(i) != null) At(i).pieceType = (i % 7 + i / 7) % 2 + 1;
			player.Frame();
		}
		Assert.Equal(PLAY_STATE.SHUFFLE, Play.playState);
		Settle();
		Assert.Equal(PLAY_STATE.PLAY, Play.playState);

		StartStage(1, 5);
		DragThrough(Cell(0, 6), Cell(0, 7));
		for (int f = 0; f < 300 && Play.playState != PLAY_STATE.GAMEOVER && Play.playState != PLAY_STATE.PLAY; f++)
		{
			for (int i = 0; i < 56; i++) if (At(i) != null) At(i).pieceType = i + 1;
			player.Frame();
		}
		Assert.Equal(PLAY_STATE.GAMEOVER, Play.playState);
		player.Run(2);
		Assert.Null(Find("AddTurnPop(Clone)"));
		Assert.NotNull(Find("StagePop(Clone)/FailButton"));
	}
}
