using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
	PlayControl Play { get { return Game.pCtl.GetComponent<PlayControl>(); } }

	/// <summary>A returning player's stage map, the stage's popup, start, the mission intro closed.</summary>
	void StartStage(int stage)
	{
		StartWithSave(u => { u.userInfo.FINAL_CHAPTER = 1; u.userInfo.FINAL_STAGE = stage - 1; });
		ToStageMap();
		player.Send("Stages(Clone)/TransPanel/IconTrans/Stage" + stage, "StageClk");
		player.Send("StagePop(Clone)", "StartButtonClk");
		player.Run(4);
		player.Send("ExplanePop(Clone)", "OnClick");
		player.Run(1);
		if (Find("GameExPop(Clone)") != null) { player.Send("GameExPop(Clone)", "CloseSet"); player.Run(0.5f); }
		Assert.Equal(PLAY_STATE.PLAY, Play.playState);
	}

	Piece At(int index) { return (Piece)Play.htPiece[index]; }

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

	void DragThrough(IEnumerable<int> cells)
	{
		player.Drag(cells.Select(c => (Vector2)Player.ScreenPosition(At(c).gameObject)).ToArray());
	}

	[Fact]
	public void ADraggedChainClearsAndTheBoardRefills()
	{
		StartStage(2);
		var chain = FindChain(3);
		Assert.NotNull(chain);
		int turns = Game.iGameTurn;
		var removed = chain.Select(At).ToList();
		DragThrough(chain);
		player.Run(3);
		Assert.Equal(turns - 1, Game.iGameTurn);
		Assert.True(Play.score > 0);
		for (int i = 0; i < Game.iBoxSizeX * Game.iBoxSizeY; i++) Assert.NotNull(At(i));
		Assert.Equal(PLAY_STATE.PLAY, Play.playState);
	}
}
