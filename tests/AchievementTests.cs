using System.Linq;
using UnityEngine;
using Xunit;

public class AchievementTests : GameTest
{
	const string Bar = "Stages(Clone)/BottomBar";

	[Fact]
	public void ReachedGoalsAreClaimedInTurnWithTheirRewardsSaved()
	{
		StartWithSave(u => { u.totalStar = 45; u.userInfo.CASH = 0; u.userInfo.HEART = 2; });
		ToStageMap();
		Assert.Equal("45/5", Text(Bar + "/StarNum"));
		player.Send(Bar, "OnClickReward");
		Assert.Equal(5, Game.userData.userInfo.HEART);
		Assert.Equal("You got 3 hearts.", Text("Reward_Get_PopUp(Clone)/Explain"));
		player.Send(Bar, "OnClickReward");
		Assert.Equal(5, Game.GetUserItem(Game.INVEN1_CD_IDX));
		for (int i = 0; i < 3; i++) player.Send(Bar, "OnClickReward");
		Assert.Equal(10, Game.userData.userInfo.CASH);
		Assert.All(Game.userData.achivementStar, a => Assert.True(a.bReward));
		player.Send(Bar, "OnClickReward");
		Assert.Equal(10, Game.userData.userInfo.CASH);

		StartGame();
		Assert.Equal(10, Game.userData.userInfo.CASH);
		Assert.Equal(5, Game.GetUserItem(Game.INVEN3_CD_IDX));
		Assert.All(Game.userData.achivementStar, a => Assert.True(a.bReward));
	}

	[Fact]
	public void AGoalNotReachedCannotBeClaimed()
	{
		StartWithSave(u => { u.totalStar = 4; u.userInfo.HEART = 2; });
		ToStageMap();
		Assert.Null(Find(Bar + "/RewardBtn"));
		player.Send(Bar, "OnClickReward");
		Assert.Equal(2, Game.userData.userInfo.HEART);
		Assert.False(Game.userData.achivementStar[0].bReward);
	}

	[Fact]
	public void TheListShowsEveryGoalWithTheClaimedOnesCovered()
	{
		StartWithSave(u => { u.totalStar = 12; u.achivementStar[0].bReward = true; });
		ToStageMap();
		player.Send(Bar, "OnClickRewardList");
		var bars = Find("Reward_Pop_up(Clone)/Grid").GetComponentsInChildren<AchievementBar>();
		Assert.Equal(5, bars.Length);
		Assert.True(bars[0].Cover.activeSelf);
		Assert.False(bars[1].Cover.activeSelf);
		Assert.Equal("Collect 10 stars", bars[1].explain1.text);
	}
}
