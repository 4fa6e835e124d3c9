/*
 * The player's saved state, which FileManager writes and reads as XML: profile, heart cap, stage
 * scores, items and star achievements. LoadData restores the save or falls back to Init defaults,
 * then raises HEARTMAX to at least 5 and recomputes totalStar from the stage stars. Achievement
 * rows come from a comma-separated text asset chosen by Game.countryISO. ClearStage merges a stage
 * result into StageScores and then saves.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class UserData
{	
    public int HEARTMAX;
    public UserInfo userInfo;
	public List< ChapterScore > ChapterScores;
	public List< StageScore > StageScores;
    public List< UserItem > UserItem;
	
	public List< AchievementStar > achivementStar;
	/// <summary>
	/// The sum of STAR over StageScores, rebuilt after each load and each clear; stages with 3, 2
	/// and 1 stars give 6.
	/// </summary>
	public int totalStar;

    public List<System.Object> temp;

    [NonSerialized]
	public List<FriendFinalChapter> nowChapterInFriend;
    public List<FriendStageScore> NowStageRank;


    public void Init()
    {
        UnityEngine.Debug.Log("Init");
        userInfo = new UserInfo();
        // Each userInfo value passes through its property setter, which stores the offset form.
        userInfo.CASH = 20;
        userInfo.DEVICEID = string.Empty;
        userInfo.DEVICETYPE = false;
        userInfo.DT_FREELIMIT = DateTime.Now;
        userInfo.FINAL_CHAPTER = 0;
        userInfo.FINAL_HEART_UPDATE = DateTime.Now;
        userInfo.FINAL_STAGE = 0;
        HEARTMAX = 5;
        userInfo.HEART = HEARTMAX;
        userInfo.INTRO_FLAG = 0;
        userInfo.REGDATE = DateTime.Now;
        userInfo.USERINFO_IDX = 0;
        userInfo.USERNAME = string.Empty;

        totalStar = 0;


        ChapterScores = new List<ChapterScore>();
        StageScores = new List<StageScore>();
        UserItem = new List<UserItem>();

        nowChapterInFriend = new List<FriendFinalChapter>();
        NowStageRank = new List<FriendStageScore>();


        // This list must exist before InitAchievement runs, because that method appends to it.
        achivementStar = new List<AchievementStar>();

        InitAchievement();
    }

    public void SaveData()
    {
        FileManager.instance.SaveData();
    }

    public void LoadData()
    {
        // On a failed load Init runs on this instance. A successful load has already replaced
        // Game.userData, which the clamp and the star sum below read.
        if (FileManager.instance.LoadData() == false )
        {
            Init();
        }


         if ( Game.userData.HEARTMAX < 5)
         {
            Game.userData.HEARTMAX = 5;
         }
        totalStar = 0;

        for (int i = 0; i < Game.userData.StageScores.Count; i++)
		{
            totalStar += Game.userData.StageScores[i].STAR;
		}

        UnityEngine.Debug.Log("UserData Load");
    }

    public void LoadAchievement()
    {
        List< AchievementStar > achievements = new List<AchievementStar>();

        UnityEngine.TextAsset asset;
        // Country code "kr" selects the Korean table, and any other code selects the English one.
        if ( Game.countryISO != "kr")
        {
            asset = UnityEngine.Resources.Load("Data/data_eng/acheivement_star")as UnityEngine.TextAsset;
        }
        else
        {
            asset = UnityEngine.Resources.Load("Data/data_kr/acheivement_star")as UnityEngine.TextAsset;
        }

        // Splitting on carriage returns and then stripping line feeds handles both CR and CRLF
        // line ends. Every piece, including one after a final line break, must hold four columns
        // that parse.
        string[] mLine = asset.text.Split('\r');

        for (int i = 0; i < mLine.Length; i++)
        {
            mLine[i] = mLine[i].Replace("\n", string.Empty);
            string[] mData = mLine[i].Split(',');


            AchievementStar achievement = new AchievementStar();

            achievement.targetStar = int.Parse(mData[0]);
            achievement.rewardItemType = int.Parse(mData[2]);
            achievement.rewardItemNum = int.Parse(mData[3]);
            // Column 1 is a format string in which {0} is the target and {1} the reward count, so
            // the row "10,Get {0} stars for {1} gems,2,500" gives "Get 10 stars for 500 gems".
            achievement.Explain = string.Format(mData[1], mData[0], mData[3]);

            //에치비먼트 정보 보유량의 수령여부 정보.
            if ( achivementStar != null && achivementStar.Count > i )
            {
                achievement.bReward = achivementStar[i].bReward;
            }
            else
            {
                achievement.bReward = false;
            }
            

            achievements.Add(achievement);
            
        }
        // The whole list is replaced, so a row removed from the asset also drops its flag.
        achivementStar = achievements;       
    }

    void InitAchievement()
    {
        UnityEngine.TextAsset asset;
        if ( Game.countryISO != "kr")
        {
            asset = UnityEngine.Resources.Load("Data/data_eng/acheivement_star")as UnityEngine.TextAsset;
        }
        else
        {
            asset = UnityEngine.Resources.Load("Data/data_kr/acheivement_star")as UnityEngine.TextAsset;
        }

        string[] mLine = asset.text.Split('\r');

        for (int i = 0; i < mLine.Length; i++)
        {
            mLine[i] = mLine[i].Replace("\n", string.Empty);
            string[] mData = mLine[i].Split(',');


            AchievementStar achievement = new AchievementStar();

            achievement.targetStar = int.Parse(mData[0]);
            achievement.rewardItemType = int.Parse(mData[2]);
            achievement.rewardItemNum = int.Parse(mData[3]);
            achievement.Explain = string.Format(mData[1], mData[0], mData[3]);
            achievement.bReward = false;

            achivementStar.Add(achievement);
        }
    }

    public void ClearStage(int score , short star )
    {
        // Looks up the current Game.iGameChapter and Game.iGameStage; a result of -1 means this is
        // the first clear.
        int findIndex = Game.userData.StageScores.FindIndex(x => x.CHAPTER_IDX == Game.iGameChapter && x.STAGE_IDX == Game.iGameStage);
		
		
        StageScore stageScore = new StageScore();

        if (findIndex != -1)
        {   
			stageScore = Game.userData.StageScores[findIndex];
			
            stageScore.CHAPTER_IDX = Game.iGameChapter;
            stageScore.STAGE_IDX = Game.iGameStage;
            // Each value is taken only when it is higher. Against STAR 2 and SCORE 1000, a result
            // of 3 stars and 900 points sets stageScore.STAR to 3 and keeps the score at 1000.
            if (star > stageScore.STAR)
                stageScore.STAR = star;
			
			if (score > stageScore.SCORE)
			{
				stageScore.SCORE = score;
				// A better score moves the entry to the end of the list.
				Game.userData.StageScores.RemoveAt(findIndex);
            	Game.userData.StageScores.Add(stageScore);
			}			
        }
        else
        {
            stageScore.CHAPTER_IDX = Game.iGameChapter;
            stageScore.STAGE_IDX = Game.iGameStage;
            stageScore.STAR = star;
            stageScore.SCORE = score;
            stageScore.REGDATE = DateTime.Now;

            Game.userData.StageScores.Add(stageScore);
            // The progress markers change only on a stage's first clear, not on replays.
            Game.userData.userInfo.FINAL_CHAPTER = Game.iGameChapter;
            Game.userData.userInfo.FINAL_STAGE = Game.iGameStage;
			
        }
		
		totalStar = 0;
        for (int i = 0; i < Game.userData.StageScores.Count; i++)
		{
            totalStar += Game.userData.StageScores[i].STAR;
		}
		
        // Every clear is written to disk at once through FileManager.
        SaveData();
    }
	
	public void LoadDataOnGoogle()
	{
		// Only the achievement table is rebuilt, and existing reward flags are kept by position.
		LoadAchievement();
	}
}
