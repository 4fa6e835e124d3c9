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
	public int totalStar;

    public List<System.Object> temp;

    [NonSerialized]
	public List<FriendFinalChapter> nowChapterInFriend;
    public List<FriendStageScore> NowStageRank;


    public void Init()
    {
        UnityEngine.Debug.Log("Init");
        userInfo = new UserInfo();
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


        achivementStar = new List<AchievementStar>();

        InitAchievement();
    }

    public void SaveData()
    {
        FileManager.instance.SaveData();
    }

    public void LoadData()
    {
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
        List< AchievementStar > temp = new List<AchievementStar>();

        UnityEngine.TextAsset temptext;
        if ( Game.countryISO != "kr")
        {
            temptext = UnityEngine.Resources.Load("Data/" + "data_eng" + "/" + "acheivement_star")as UnityEngine.TextAsset;
        }
        else
        {
            temptext = UnityEngine.Resources.Load("Data/" + "data_kr" + "/" + "acheivement_star")as UnityEngine.TextAsset;
        }

        string[] mLine = temptext.text.Split('\r');

        for (int i = 0; i < mLine.Length; i++)
        {
            mLine[i] = mLine[i].Replace("\n", string.Empty);
            string[] mData = mLine[i].Split(',');


            AchievementStar tempChapter = new AchievementStar();

            tempChapter.targetStar = int.Parse(mData[0]);
            tempChapter.rewardItemType = int.Parse(mData[2]);
            tempChapter.rewardItemNum = int.Parse(mData[3]);
            tempChapter.Explain = string.Format(mData[1], mData[0], mData[3]);

            //에치비먼트 정보 보유량의 수령여부 정보.
            if ( achivementStar != null && achivementStar.Count > i )
            {
                tempChapter.bReward = achivementStar[i].bReward;
            }
            else
            {
                tempChapter.bReward = false;
            }
            

            temp.Add(tempChapter);
            
        }
        achivementStar = temp;       
    }

    void InitAchievement()
    {
        UnityEngine.TextAsset temptext;
        if ( Game.countryISO != "kr")
        {
            temptext = UnityEngine.Resources.Load("Data/" + "data_eng" + "/" + "acheivement_star")as UnityEngine.TextAsset;
        }
        else
        {
            temptext = UnityEngine.Resources.Load("Data/" + "data_kr" + "/" + "acheivement_star")as UnityEngine.TextAsset;
        }

        string[] mLine = temptext.text.Split('\r');

        for (int i = 0; i < mLine.Length; i++)
        {
            mLine[i] = mLine[i].Replace("\n", string.Empty);
            string[] mData = mLine[i].Split(',');


            AchievementStar tempChapter = new AchievementStar();

            tempChapter.targetStar = int.Parse(mData[0]);
            tempChapter.rewardItemType = int.Parse(mData[2]);
            tempChapter.rewardItemNum = int.Parse(mData[3]);
            tempChapter.Explain = string.Format(mData[1], mData[0], mData[3]);
            tempChapter.bReward = false;

            achivementStar.Add(tempChapter);
        }
    }

    public void ClearStage(int score , short star )
    {
        int findIndex = -1;
		
				
        findIndex = Game.userData.StageScores.FindIndex(x => x.CHAPTER_IDX == Game.iGameChapter && x.STAGE_IDX == Game.iGameStage);
		
		
        StageScore temp = new StageScore();

        if (findIndex != -1)
        {   
			temp = Game.userData.StageScores[findIndex];
			
            temp.CHAPTER_IDX = Game.iGameChapter;
            temp.STAGE_IDX = Game.iGameStage;
            if (star > temp.STAR)
                temp.STAR = star;
			
			if (score > temp.SCORE)
			{
				temp.SCORE = score;
				Game.userData.StageScores.RemoveAt(findIndex);
            	Game.userData.StageScores.Add(temp);
			}			
        }
        else
        {
            temp.CHAPTER_IDX = Game.iGameChapter;
            temp.STAGE_IDX = Game.iGameStage;
            temp.STAR = star;
            temp.SCORE = score;
            temp.REGDATE = DateTime.Now;

            Game.userData.StageScores.Add(temp);
            Game.userData.userInfo.FINAL_CHAPTER = Game.iGameChapter;
            Game.userData.userInfo.FINAL_STAGE = Game.iGameStage;
			
        }
		
		totalStar = 0;
        for (int i = 0; i < Game.userData.StageScores.Count; i++)
		{
            totalStar += Game.userData.StageScores[i].STAR;
		}
		
        SaveData();
    }
	
	public void LoadDataOnGoogle()
	{
		LoadAchievement();
	}
}
