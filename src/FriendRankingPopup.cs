/*
 * Builds the friend ranking window on start: it adds or replaces the player's own entry in the
 * Facebook friend list, sorts by score, creates one ranking bar per entry and fills the separate
 * own-rank bar. OnClickClose plays the closing animation before the object is destroyed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FriendRankingPopup : MonoBehaviour {
    public UIGrid Grid;
    public UIScrollView scrollView;
    public FriendRankingBar bar;
    public FriendRankingBar my;

	// Use this for initialization
	void Start () 
    {

        // This is the controller's own list, not a copy, so the add, remove and sort below change
        // Game.FacebookCtl.friendsData.
        List<FriendData> ListForSort = Game.FacebookCtl.friendsData;

        int myFindIndex = ListForSort.FindIndex(f => f.FacebookName == Game.FacebookCtl.myName);
        FriendData myData = new FriendData();
        myData.Picture = Game.FacebookCtl.myPicture;
        long nChapter = Game.userData.userInfo.FINAL_CHAPTER;
        long nStage = Game.userData.userInfo.FINAL_STAGE;
        // Shows the stage after FINAL_STAGE: stage 30 of chapter 2 becomes stage 1 of chapter 3,
        // and past LASTCHAPTER it stays at stage 30 of the last chapter.
        if (++nStage > 30)
        {
            nStage = 1;
            nChapter++;
            if(nChapter>Game.LASTCHAPTER)
            {
                nStage = 30;
                nChapter = Game.LASTCHAPTER;
            }
        }
        myData.CurrentChapter = (int)Mathf.Max(1f, nChapter);
        myData.CurrentStage = (int)Mathf.Max(1f, nStage);
        int myscore = 0;
        for (int i = 0; i < Game.userData.StageScores.Count; i++ )
        {
            myscore += Game.userData.StageScores[i].STAR;
        }
        myData.Score = myscore;
        myData.FacebookName = Game.FacebookCtl.myName;        
        
        // Any earlier entry with the player's name is removed, so the player appears once with
        // fresh data.
        if(myFindIndex == -1 || myFindIndex >= ListForSort.Count)
        {   
            ListForSort.Add(myData);
        }
        else
        {   
            ListForSort.RemoveAt(myFindIndex);
            ListForSort.Add(myData);
        }


        ListForSort.Sort(compare);
        
        for (int i = 0; i < ListForSort.Count; i++ )
        {
            FriendRankingBar rankingBar = (Instantiate(Resources.Load("Pop_up/Ranking_Bar"),
                                                new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject).GetComponent<FriendRankingBar>();
                                                
            rankingBar.transform.parent = Grid.transform;
            rankingBar.transform.localScale = new Vector3(1f, 1f, 1f);
            rankingBar.Setting(ListForSort[i], i + 1);

            // Matched by name; if several entries share that name, the last one sets the own-rank
            // bar.
            if (ListForSort[i].FacebookName == myData.FacebookName)
            {
                my.Setting(ListForSort[i], i + 1);
            }

        }

        Grid.repositionNow = true;
        Grid.Reposition();
        scrollView.ResetPosition();
        this.GetComponent<Animation>().Play("WindowAni");
        Game.popUpCount++;
	}
    void OnDestroy()
    {
        int popCnt = Game.popUpCount - 1;
        Game.popUpCount = popCnt;
        if (popCnt < 0)
            Game.popUpCount = 0;
    }
	// Update is called once per frame
	void Update () {
	
	}

    public void OnClickClose()
    {
        Game.PlaySE("Eff_Ingame_001");
        this.GetComponent<Animation>().Play("WindowOut");
        Destroy(this.gameObject, 0.6f);
    }

    /// <summary>
    /// The negated comparison sorts the highest score first; equal scores have no fixed order,
    /// because List.Sort is not stable.
    /// </summary>
    public int compare(FriendData x, FriendData y)
    {
        return x.Score.CompareTo(y.Score) * -1;
    }
}
