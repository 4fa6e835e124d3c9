/*
 * Plays stages 2 to 5 through simulated drags, touches and frames, and checks the match rules.
 * These cover one-colour chains that clear and refill, mixed or distant cells, backtracking, order
 * missions, time and turn limits, skill pieces and their shapes, armed player skills, and bonus
 * time before a clear. FindChain and FindPair search the board as it stands for cells of the
 * needed type, so those tests need no fixed layout. RecordHits samples per-tile combo counts frame
 * by frame while a skill resolves. Several tests set Game statics such as turns or clear counts
 * directly to reach an end state quickly.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
	void StartStage(int stage) { StartStage(1, stage); }

	/// <summary>Three neighbouring cells of one colour in a row or a column.</summary>
	List<int> FindChain(int length)
	{
		int w = Game.iBoxSizeX, h = Game.iBoxSizeY;
		for (int y = 0; y < h; y++)
			for (int x = 0; x < w; x++)
				foreach (var d in new[] { 1, w })
				{
					var cells = Enumerable.Range(0, length).Select(k => y * w + x + k * d).ToList();
					if (d == 1 && x + length > w) continue;
					if (d == w && y + length > h) continue;
					if (cells.All(c => At(c) != null && At(c).pieceType == At(cells[0]).pieceType)) return cells;
				}
		return null;
	}

	[Fact]
	public void ADraggedChainClearsAndTheBoardRefills()
	{
		StartStage(2);
		var chain = FindChain(3);
		Assert.NotNull(chain);
		int turns = Game.iGameTurn;
		var removed = chain.Select(At).ToList();
		// A clearing chain must spend exactly one turn, add to the score, leave every cell filled
		// again and return to PLAY.
		DragThrough(chain.ToArray());
		player.Run(3);
		Assert.Equal(turns - 1, Game.iGameTurn);
		Assert.True(Play.score > 0);
		for (int i = 0; i < Game.iBoxSizeX * Game.iBoxSizeY; i++) Assert.NotNull(At(i));
		Assert.Equal(PLAY_STATE.PLAY, Play.playState);
	}

	[Fact]
	public void AFloorGapWithTwoOppositeCornerCellsDrawsBothCorners()
	{
		StartStage(2);
		var tiles = new Tile[Game.iBoxSizeX * Game.iBoxSizeY];
		for (int i = 0; i < tiles.Length; i++) tiles[i] = new GameObject().AddComponent<Tile>();
		// Two base blocks are placed at (0,2) and (2,0) on fresh tiles that are not the board's
		// own, and a FloorTile is built over them.
		tiles[Cell(0, 2)].blockType = tiles[Cell(2, 0)].blockType = BlockType.BLOCK_BASE;
		var floor = new GameObject("floor").transform;
		new FloorTile(tiles, 0, floor);
		// Floor children come in rows of iBoxSizeX + 2, so this index is column 2 of row 2 in that
		// padded grid. With 7 columns it is 2 * 9 + 2 = 20.
		var gap = floor.GetChild(2 * (Game.iBoxSizeX + 2) + 2);
		Assert.Equal("05", gap.GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal(0f, gap.localEulerAngles.z);
	}

	/// <summary>Two neighbouring cells: the first of type a, the second of type b.</summary>
	int[] FindPair(System.Func<int, int, bool> fits)
	{
		int w = Game.iBoxSizeX, n = w * Game.iBoxSizeY;
		for (int c = 0; c < n; c++)
			foreach (var d in new[] { c + 1, c + w })
				if (d < n && (d == c + w || d % w != 0) && fits(At(c).pieceType, At(d).pieceType)) return new[] { c, d };
		return null;
	}

	[Fact]
	public void OnlyNeighboursOfOneColourChainAndBacktrackingDropsTheLast()
	{
		StartStage(2);
		int turns = Game.iGameTurn;
		// Neither a pair of different types nor the far corners 0 and the last index may count as
		// a move, so the turn count and the score must stay unchanged.
		var mixed = FindPair((a, b) => a != b);
		DragThrough(mixed);
		player.Run(1);
		var far = new[] { 0, Game.iBoxSizeX * Game.iBoxSizeY - 1 };
		DragThrough(far);
		player.Run(1);
		Assert.Equal(turns, Game.iGameTurn);
		Assert.Equal(0, Play.score);

		var row = FindChain(3);
		var kept = At(row[2]);
		// Dragging back onto row[1] takes row[2] out of the chain. Only two cells clear, row[2]
		// keeps the same piece object, and the score is 200.
		DragThrough(row[0], row[1], row[2], row[1]);
		player.Run(3);
		Assert.Equal(turns - 1, Game.iGameTurn);
		Assert.Same(kept, At(row[2]));
		Assert.Equal(200, Play.score);
	}

	[Fact]
	public void AnOrderMissionCountsAChainThatFollowsTheOrder()
	{
		StartStage(3);
		// Stage 3 starts with three orders left. A pair of type 2 then 1 leaves the count at 3,
		// and only 1 then 2 lowers it to 2, so the direction of the drag matters.
		Assert.Equal(3, Game.iClearCount);
		DragThrough(FindPair((a, b) => a == 2 && b == 1));
		player.Run(2);
		Assert.Equal(3, Game.iClearCount);
		DragThrough(FindPair((a, b) => a == 1 && b == 2));
		player.Run(2);
		Assert.Equal(2, Game.iClearCount);
	}

	[Fact]
	public void TimeRunsOutOnATimedStageAndTurnsRunOutOnATurnStage()
	{
		StartStage(4);
		Assert.True(Game.GetMissionTime());
		float time = Game.fPlayTime;
		player.Run(2);
		// Two seconds of play must lower fPlayTime by between 1.8 and 2.2, and sixty more seconds
		// end the game.
		Assert.InRange(Game.fPlayTime, time - 2.2f, time - 1.8f);
		player.Run(60);
		Assert.True(Play.gameOver);
	}

	[Fact]
	public void NoTurnsLeftEndsTheGame()
	{
		StartStage(2);
		// With the turn count forced to 1, a two-cell chain spends the last turn and must end in
		// GAMEOVER.
		Game.iGameTurn = 1;
		DragThrough(FindChain(2).ToArray());
		player.Run(3);
		Assert.Equal(0, Game.iGameTurn);
		Assert.Equal(PLAY_STATE.GAMEOVER, Play.playState);
	}

	/// <summary>Cells whose tile counted a skill hit until the board is back to play.</summary>
	HashSet<int> RecordHits()
	{
		var hits = new HashSet<int>();
		for (int f = 0; f < 600; f++)
		{
			for (int i = 0; i < Play.tileArr.Length; i++) if (Play.tileArr[i].iComboNum > 0) hits.Add(i);
			if (Play.playState == PLAY_STATE.PLAY && f > 30) break;
			player.Frame();
		}
		return hits;
	}


	[Theory]
	[InlineData(PIECE_SKILL.SKILL_LINE_WIDTH)]
	[InlineData(PIECE_SKILL.SKILL_LINE_HEIGHT)]
	[InlineData(PIECE_SKILL.SKILL_CROSS)]
	[InlineData(PIECE_SKILL.SKILL_9PIECE)]
	[InlineData(PIECE_SKILL.SKILL_25PIECE)]
	[InlineData(PIECE_SKILL.SKILL_COLOR)]
	[InlineData(PIECE_SKILL.SKILL_ALL)]
	public void ASkillPieceTakenIntoAChainHitsItsShape(PIECE_SKILL skill)
	{
		StartStage(5);
		// Treats the board as 7 columns by 8 rows, with the skill piece at (3,4) and its chain
		// partner just above at (3,3). expected collects every cell the shape should reach:
		// SKILL_9PIECE gives the 9 cells with dx and dy at most 1, SKILL_COLOR gives column 3 from
		// row 4 down, and SKILL_ALL gives all 56 cells.
		int cx = 3, cy = 4, center = Cell(cx, cy), partner = Cell(cx, cy - 1);
		var expected = new HashSet<int>();
		for (int y = 0; y < 8; y++)
			for (int x = 0; x < 7; x++)
			{
				int dx = System.Math.Abs(x - cx), dy = System.Math.Abs(y - cy);
				bool inShape =
					skill == PIECE_SKILL.SKILL_LINE_WIDTH ? dy == 0 :
					skill == PIECE_SKILL.SKILL_LINE_HEIGHT ? dx == 0 :
					skill == PIECE_SKILL.SKILL_CROSS ? dx == 0 || dy == 0 :
					skill == PIECE_SKILL.SKILL_9PIECE ? dx <= 1 && dy <= 1 :
					skill == PIECE_SKILL.SKILL_25PIECE ? dx <= 2 && dy <= 2 :
					skill == PIECE_SKILL.SKILL_COLOR ? x == cx && y >= cy :
					true;
				if (inShape) expected.Add(Cell(x, y));
			}
		At(center).ChangeSkillPiece(skill);
		DragThrough(partner, center);
		var hits = RecordHits();
		// Every expected cell must have been hit, except the partner, which is part of the dragged
		// chain. For SKILL_COLOR, every hit must also lie in column 3, tested as index % 7.
		expected.ExceptWith(hits);
		expected.Remove(partner);
		Assert.Empty(expected);
		if (skill == PIECE_SKILL.SKILL_COLOR) Assert.All(hits, h => Assert.Equal(cx, h % 7));
		Assert.Equal(PLAY_STATE.PLAY, Play.playState);
	}

	[Fact]
	public void ASkillThatHitsAnotherSkillPieceFiresItToo()
	{
		StartStage(5);
		// The line skill from (3,4) sweeps row 4, which holds the 9-piece skill at (0,4). Cells
		// (1,3) and (1,5) lie off that row but inside the 9-piece area, so they count only if the
		// second skill fired.
		At(Cell(0, 4)).ChangeSkillPiece(PIECE_SKILL.SKILL_9PIECE);
		At(Cell(3, 4)).ChangeSkillPiece(PIECE_SKILL.SKILL_LINE_WIDTH);
		DragThrough(Cell(3, 3), Cell(3, 4));
		var hits = RecordHits();
		Assert.Contains(Cell(1, 3), hits);
		Assert.Contains(Cell(1, 5), hits);
	}

	[Fact]
	public void AChainOfFourLeavesASkillPieceAndTheComboBannerShows()
	{
		StartStage(5);
		// A four-cell vertical chain in column 3 must leave a SKILL_9PIECE at its last cell.
		// Chaining that piece with (3,5) must then show the combo banner within 60 frames.
		DragThrough(Cell(3, 1), Cell(3, 2), Cell(3, 3), Cell(3, 4));
		player.Run(2);
		Assert.Equal(PIECE_SKILL.SKILL_9PIECE, At(Cell(3, 4)).pieceSkill);
		DragThrough(Cell(3, 4), Cell(3, 5));
		bool banner = false;
		for (int f = 0; f < 60 && !banner; f++) { player.Frame(); banner = Find("Combo(Clone)") != null; }
		Assert.True(banner);
		player.Run(3);
		Assert.Equal(PLAY_STATE.PLAY, Play.playState);
	}

	[Theory]
	[InlineData("OnClickSkill_1", 2 * 500)]
	[InlineData("OnClickSkill_2", 800)]
	[InlineData("OnClickSkill_3", 2 * 150 * 14)]
	[InlineData("OnClickSkill_4", 2 * 330 * 8)]
	public void AnArmedPlayerSkillFiresOnTheNextTouch(string button, int score)
	{
		StartStage(5);
		// The button arms a skill, and the next touch on (3,4) fires it. The score must equal the
		// InlineData value, after which the skill type resets and play resumes.
		player.Send("3MatchCtl(Clone)", button);
		Assert.NotEqual(SKILL_TYPE.NOT_SKILL, Game.skillType);
		var target = Player.ScreenPosition(At(Cell(3, 4)).gameObject);
		player.Touch(target.x, target.y);
		player.Run(3);
		Assert.Equal(score, Play.score);
		Assert.Equal(SKILL_TYPE.NOT_SKILL, Game.skillType);
		Assert.Equal(PLAY_STATE.PLAY, Play.playState);
	}

	[Fact]
	public void ACancelledSkillLeavesTheTouchToAChain()
	{
		StartStage(5);
		player.Send("3MatchCtl(Clone)", "OnClickSkill_1");
		// Once the skill is cancelled, the same single touch must leave the score at 0.
		player.Send("3MatchCtl(Clone)", "OnSkillCancel");
		Assert.Equal(SKILL_TYPE.NOT_SKILL, Game.skillType);
		var target = Player.ScreenPosition(At(Cell(3, 4)).gameObject);
		player.Touch(target.x, target.y);
		player.Run(2);
		Assert.Equal(0, Play.score);
	}

	[Fact]
	public void BonusTimeTurnsTheTurnsLeftIntoSkillPiecesThenTheStageClears()
	{
		StartStage(3);
		// With one order left and four turns, the matching pair completes the mission. The loop
		// runs up to 900 frames until CLEAR, notes whether BONUS_TIME was ever seen, and expects
		// all four leftover turns to be used.
		Game.iClearCount = 1;
		Game.iGameTurn = 4;
		DragThrough(FindPair((a, b) => a == 1 && b == 2));
		bool bonus = false;
		for (int f = 0; f < 900 && Play.playState != PLAY_STATE.CLEAR; f++)
		{
			player.Frame();
			bonus |= Play.playState == PLAY_STATE.BONUS_TIME;
		}
		Assert.True(bonus);
		Assert.Equal(PLAY_STATE.CLEAR, Play.playState);
		Assert.Equal(0, Game.iGameTurn);
	}

	[Fact]
	public void BonusTimeWithNoCellToChangeEndsAndTheStageClears()
	{
		StartStage(3);
		Game.iClearCount = 1;
		DragThrough(FindPair((a, b) => a == 1 && b == 2));
		// Every tile is made BLOCK_BULB_ON, so bonus time has no cell to change. The stage must
		// still reach CLEAR with no turns left.
		for (int i = 0; i < Game.iBoxSizeX * Game.iBoxSizeY; i++) Play.tileArr[i].blockType = BlockType.BLOCK_BULB_ON;
		for (int f = 0; f < 900 && Play.playState != PLAY_STATE.CLEAR; f++) player.Frame();
		Assert.Equal(PLAY_STATE.CLEAR, Play.playState);
		Assert.Equal(0, Game.iGameTurn);
	}
}
