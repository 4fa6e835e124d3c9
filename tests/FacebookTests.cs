using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class FacebookTests : GameTest
{
	[Fact]
	public void LoginFromTheStageMapReadsFriendsPostsTheScoreAndShowsTheRanking()
	{
		StartWithSave(u => { u.userInfo.FINAL_CHAPTER = 1; u.userInfo.FINAL_STAGE = 4; u.totalStar = 9;
			u.StageScores.Add(new StageScore { CHAPTER_IDX = 1, STAGE_IDX = 1, STAR = 3 }); });
		FB.AddFriend("f1", "Ann", 20745);
		FB.AddFriend("f2", "Bob", null);
		ToStageMap();
		player.Send("Stages(Clone)", "FriendButtonClk");
		Assert.True(FB.IsLoggedIn);
		Assert.Equal("local-player", PlayerPrefs.GetString("FB_UserID"));
		var ann = Game.FacebookCtl.friendsData.Single(f => f.FacebookName == "Ann");
		Assert.Equal(2, ann.CurrentChapter);
		Assert.Equal(8, ann.CurrentStage);
		Assert.Equal(45, ann.Score);
		Assert.Contains("\"local-player\":1049", System.IO.File.ReadAllText(System.IO.Path.Combine(DataFolder, "files", "facebook.json")));

		player.Send("Stages(Clone)", "FriendButtonClk");
		var bars = Find("Ranking_Pop_up(Clone)/Grid").GetComponentsInChildren<FriendRankingBar>();
		Assert.Equal(new[] { "Ann", "Player", "Bob" }, bars.Select(b => b.userName.text));
		Assert.Equal("Chapter 2", bars[0].chapterName.text);
		player.Send("Ranking_Pop_up(Clone)", "OnClickClose");
		player.Run(1);

		player.Send("StageTop", "OnClickRequestHeart");
		Assert.Equal("Heart request sent to your friends.", Text("PopUp(Clone)/MsgText"));
		player.Send("PopUp(Clone)", "OkButtonClk");

		player.Send("Stages(Clone)", "MessageButtonClk");
		Assert.Equal(13, Find("MessagePop(Clone)").GetComponentsInChildren<MessageItem>().Length);
		player.Send("MessagePop(Clone)", "CloseClick");
		player.Run(1);
		Assert.Null(Find("MessagePop(Clone)"));

		player.Send("StageTop", "OnClickCancel");
		player.Send("Pause_Game(Clone)", "OnClickFacebook");
		Assert.False(FB.IsLoggedIn);
		Assert.Empty(Game.FacebookCtl.friendsData);
	}

	[Fact]
	public void FriendsPicturesShowOnTheStageTheyReachedAndOnlyTheTopThreeHaveMedals()
	{
		StartWithSave(u => { });
		FB.AddFriend("f1", "Ann", 10345);
		FB.AddFriend("f2", "Bob", 10345);
		FB.AddFriend("f3", "Cid", 10712);
		var pictures = System.IO.Directory.CreateDirectory(System.IO.Path.Combine(DataFolder, "files", "pictures"));
		foreach (var id in new[] { "f1", "f2", "f3" }) System.IO.File.WriteAllBytes(System.IO.Path.Combine(pictures.FullName, id + ".png"), new byte[8]);
		ToStageMap();
		player.Send("Stages(Clone)", "FriendButtonClk");
		player.Run(1);
		Assert.Equal("f1", Find("Stages(Clone)/TransPanel/IconTrans/Stage4/FListObjects0/Pic").GetComponent<UITexture>().mainTexture.name);
		Assert.Equal("f2", Find("Stages(Clone)/TransPanel/IconTrans/Stage4/FListObjects1/Pic").GetComponent<UITexture>().mainTexture.name);

		player.Send("Stages(Clone)", "FriendButtonClk");
		var bars = Find("Ranking_Pop_up(Clone)/Grid").GetComponentsInChildren<FriendRankingBar>();
		Assert.Equal(4, bars.Length);
		Assert.Equal(new[] { 1, 1, 1, 0 }, bars.Select(b => b.topRanker.Count(m => m.activeSelf)));
	}

	[Fact]
	public void FriendScoresFollowTheFormatRules()
	{
		string Friends(string score) { return "{\"friends\":{\"data\":[{\"id\":\"1\",\"name\":\"A\"" + (score == null ? "" : ",\"scores\":{\"data\":[" + score + "]}") + "}]}}"; }
		FriendData Read(string score) { return FacebookControl.MyFriendsList(Friends(score))[0]; }

		var past30 = Read("{\"score\":23012}");
		Assert.Equal(new[] { 3, 1, 12 }, new[] { past30.CurrentChapter, past30.CurrentStage, past30.Score });
		var capped = Read("{\"score\":53099}");
		Assert.Equal(new[] { 5, 30, 99 }, new[] { capped.CurrentChapter, capped.CurrentStage, capped.Score });
		foreach (var none in new[] { "{\"score\":123}", "", null })
		{
			var start = Read(none);
			Assert.Equal(new[] { 1, 1, 0 }, new[] { start.CurrentChapter, start.CurrentStage, start.Score });
		}
	}
}
