using UnityEngine;
using Xunit;

public class EpisodeTests : GameTest
{
	[Fact]
	public void TheFirstEpisodePlaysThroughToTheStageMapAndRaisesTheFlagOnce()
	{
		StartGame();
		player.Run(3);
		player.Send("Title(Clone)", "OnBtnGameStart");
		player.Run(4);
		var episode = Find("EpisodeManager(Clone)");
		for (int i = 0; i < 40 && Game.gameState == GameState.EPISODE && Find("EpisodeManager(Clone)") != null; i++)
		{
			player.Send("EpisodeManager(Clone)", "OnTab");
			player.Run(0.5f);
		}
		Assert.Equal(1, Game.userData.userInfo.INTRO_FLAG);
		episode.GetComponent<EpisodeManager>().OnTab();
		player.Run(3);
		Assert.Equal(GameState.STAGE, Game.gameState);
		Assert.NotNull(Find("Stages(Clone)"));

		StartGame();
		Assert.Equal(1, Game.userData.userInfo.INTRO_FLAG);
	}
}
