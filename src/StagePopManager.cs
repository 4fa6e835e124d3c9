/*
 * Drives a stage popup for three cases: a stage preview before play, a failure screen, and a
 * success screen with stars and a score count-up. SetPop is the entry point; it turns on the
 * layout for the type and fills the labels, and on success it also advances saved progress and
 * starts the star and score coroutines. Button handlers set one of b_Start, b_Next, b_Exit or
 * b_Close and play the closing clips; Update waits until PopAni2 stops, then destroys the window
 * and changes the game state. TrainSet builds a ranking train whose strip, MoveTrans, Update
 * drags, flings and snaps through the shared nowPos, bounded by nowMax.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>
/// Orders friend scores from highest SCORE to lowest, because y is compared with x; equal scores
/// compare as 0, and List.Sort does not keep their order.
/// </summary>
public class FriendStageRankCompare : IComparer<FriendStageScore>
{
	public int Compare(FriendStageScore x, FriendStageScore y)
	{
		return y.SCORE.CompareTo(x.SCORE);
	}
}

public class StagePopManager : MonoBehaviour
{
    /// <summary>
    /// Each value's integer is also an index into StyleObjects in SetPop, so the order must match
    /// that array; MAX is not used as a popup type.
    /// </summary>
    public enum POPTYPE
    { 
        STAGE,
        FAIL,
        SUCCESS,
        MAX,
    }
    /// <summary>
    /// ScoreFrame is the number of fixed-update steps in the score count-up.
    /// </summary>
    const int ScoreFrame = 50;
    const int ScaleFrame = 10;
    const int WaitFrame = 20;
    const float startScale = 0.6f;
    /// <summary>
    /// Delay in seconds between star clips, not a scale.
    /// </summary>
    const float starScale = 0.2f;
    /// <summary>
    /// SCROLLVALUENUM sizes the ring of recent drag deltas averaged into a fling; SCROLLFRAME caps
    /// how many frames a fling runs.
    /// </summary>
    const int SCROLLVALUENUM = 5;
    const int SCROLLFRAME = 30;
    /// <summary>
    /// FIXSPEED is the minimum per-frame step of a button snap, MAXMOVE the default leftmost scroll
    /// distance, and TRAINGAB the x spacing between train cars.
    /// </summary>
    const float FIXSPEED = 30.0f;
    const float MAXMOVE = 1220.0f;
	const float TRAINGAB = 185.0f;

    public NumberManager number_Lv;
    public NumberMgr number_Point1;
    public NumberMgr number_Point2;
    public UILabel text_Mission;
    public UILabel text_Mission2;
	public UILabel text_Mission3;
	public GameObject Clue;

    public UISprite[] Stars;

    public Animation PopAni;
    public Animation PopAni2;

    public GameObject StartButton;
    public GameObject FailButton;
    public GameObject RtryButton;
	public GameObject NextButton;

    public GameObject[] StyleObjects;
	public Transform TrainParent;
	public Transform MoveTrans;

	public Animator StarAnimator;
	public GameObject[] StarBlings;

	public GameObject MyButtonObject;
	public GameObject TopButtonObject;
	public UITexture	BackTexture;


    string[] names;
    string[] values;
    int starNum;
    int point;

    bool b_Close;
    bool b_Start;
    bool b_Exit;
    bool b_Next;

	/// <summary>
	/// b_Draged holds while a drag on MoveObject is held, b_Scroll while a fling decays, and b_Fix
	/// while a button snap moves toward TargetPos; the movers keep nowPos between -nowMax and 0.
	/// </summary>
	bool b_Draged;
	bool b_Scroll;
	bool b_Fix;
	float TargetPos;
    int nowSFrame;
    float MapClkPosX;
    /// <summary>
    /// LastValues is a ring of the last per-frame drag deltas, written at lastIdx; BasePos is
    /// nowPos at touch-down and MapClkPosX is the touch x at that moment.
    /// </summary>
    float[] LastValues;
    float scrollBase;
    float BasePos;
    float nowPos;
    int lastIdx;

    /// <summary>
    /// Copied into Game.b_StageNext when a success popup is closed or advanced.
    /// </summary>
    bool b_AllClear;

	/// <summary>
	/// MyPos is the scroll position that brings the player's car into view, and nowMax is the
	/// largest leftward scroll; TrainSet sets both.
	/// </summary>
	float MyPos;
	float FixMoveSpeed;
	float nowMax;
    POPTYPE nowType;
    Camera GuiCamera;

	/// <summary>
	/// Index of the next star that StarMessage reveals; it is reset to 0 before the star animation
	/// starts.
	/// </summary>
	int StarAniIdx;

	public UISprite MissionSprite;
    
    

    /// <summary>
    /// Stores the score, star count and type that later callbacks read. The level label shows a
    /// running stage number across 30-stage chapters: chapter 2, stage 5 gives 5 + 1 * 30 = 35.
    /// </summary>
    public void SetPop(int _point, int _star, POPTYPE _type)
    {
        this.point = _point;
        this.starNum = _star;
        this.nowType = _type;

        number_Lv.StringSetting((Game.iGameStage + (Game.iGameChapter-1) * 30) + "", 1);


        nowType = _type;

        // Enables the layout for this type; the enum value is the array index.
        StyleObjects[(int)nowType].SetActive(true);
        Game.PlaySE("Eff_Ingame_040");
        switch (_type)
        {
            // Clue missions write to text_Mission and other kinds to text_Mission3; both show
            // stars and the mission icon.
            case POPTYPE.STAGE:
				if(Game.dat.GetMission().iKind == MISSION_KIND.CLUE)
				{
					StagePopSetting(text_Mission, true);
				}
				else
				{
                	StagePopSetting(text_Mission3, true);
				}
                break;

            case POPTYPE.SUCCESS:
                SuccessPopSetting();
                break;

            // A failure shows only the mission text in text_Mission2, with no stars or icon.
            case POPTYPE.FAIL:
                FailPopSetting();
                StagePopSetting(text_Mission2, false);
                break;
        }


    }
	/// <summary>
	/// Builds the ranking train under TrainParent and sets how far the strip may scroll. After
	/// sorting, list position is rank: the head cars take indices 0-3, and six back cars take 4-9
	/// at 185-unit steps (x = 185 to 1110). When the player's index is 10 or more, one or two extra
	/// cars are appended so that their own car shows.
	/// </summary>
	void TrainSet()
	{

		Transform train;
		Transform back;
		Vector3 carPos = Vector3.zero;

		FriendStageRankCompare rankCompare = new FriendStageRankCompare();

		// Sorting in place also reorders the shared Game.userData list for every other reader.
		Game.userData.NowStageRank.Sort(rankCompare);
		
		train = ((GameObject)Instantiate(Resources.Load ("Play/NewEffect/Train_ranking"))).transform;
		train.parent = TrainParent;
		train.localScale = Vector3.one;
		train.localPosition = carPos;
		
		train.FindChild("Train_ranking_Img_6").GetComponent<Train_rankingObj>().Setting(0);
		train.FindChild("Train_ranking_Img_7").GetComponent<Train_rankingObj>().Setting(1);
		train.FindChild("Train_ranking_Img_7_1").GetComponent<Train_rankingObj>().Setting(2);
		train.FindChild("Train_ranking_Img_7_2").GetComponent<Train_rankingObj>().Setting(3);
		
		for(int i=0; i<6; ++i)
		{
			carPos = Vector3.zero;
			back = ((GameObject)Instantiate(Resources.Load ("Play/NewEffect/Train_ranking_back"))).transform;
			back.parent = train.FindChild("Train_ranking_Img_7_2");
			back.localScale = Vector3.one;
			carPos.x = TRAINGAB * (i+1);
			back.localPosition = carPos;
			back.GetComponent<Train_rankingObj>().Setting(i+4);	
		}
		
		// The player's index in the sorted list, or -1 if they are not in it.
		int myRank = Game.userData.NowStageRank.FindIndex(x=>x.USERINFO_IDX == Game.userData.userInfo.USERINFO_IDX);
		switch(myRank)
		{
			// When the player is absent or first, their car is at the front, so the home position
			// is 0.
			case -1:
				MyPos = 0.0f;
				nowMax = MAXMOVE;
				break;
			case 0:
				MyPos = 0.0f;
				nowMax = MAXMOVE;
				break;
			// Indices 1 to 9 fall on the fixed cars. Index 3 gives -75 - 2 * 185 = -445; index 9
			// gives -1555, which is clamped to -1220 so the position never passes MAXMOVE.
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
			case 9:
				MyPos = Mathf.Max(-75.0f - (myRank-1) * TRAINGAB, -1220.0f);
				nowMax = MAXMOVE;
				break;
			// Index 10 has no fixed car, so one is added at 1295 (the seventh 185 step), the range
			// widens to 1455, and the home position is the far end.
			case 10:
				back = ((GameObject)Instantiate(Resources.Load ("Play/NewEffect/Train_ranking_back"))).transform;
				back.parent = train.FindChild("Train_ranking_Img_7_2");
				back.localScale = Vector3.one;
				carPos.x = 1295.0f;
				back.localPosition = carPos;

				nowMax = 1455.0f;

				
				MyPos = -nowMax;
				back.GetComponent<Train_rankingObj>().Setting(myRank);
				break;
			// For index 11 or more, two cars at 1295 and 1480 show the entry just ahead (myRank-1)
			// and the player, and the range widens to 1640.
			default:
				back = ((GameObject)Instantiate(Resources.Load ("Play/NewEffect/Train_ranking_back"))).transform;
				back.parent = train.FindChild("Train_ranking_Img_7_2");
				back.localScale = Vector3.one;
				carPos.x = 1295.0f;
				back.localPosition = carPos;
				back.GetComponent<Train_rankingObj>().Setting(myRank-1);
				
				back = ((GameObject)Instantiate(Resources.Load ("Play/NewEffect/Train_ranking_back"))).transform;
				back.parent = train.FindChild("Train_ranking_Img_7_2");
				back.localScale = Vector3.one;
				carPos.x = 1480.0f;
				back.localPosition = carPos;
				back.GetComponent<Train_rankingObj>().Setting(myRank);
				
				
				nowMax = 1640.0f;

				
				MyPos = -nowMax;
				break;
		}
	}

    /// <summary>
    /// Turns back on any disabled UIPlayAnimation components on the current type's buttons; a
    /// success popup has two buttons, retry and next.
    /// </summary>
    void AniSet()
    {
        UIPlayAnimation[] aniUIButton;
        switch (nowType)
        {
            case POPTYPE.STAGE:
                aniUIButton = StartButton.GetComponents<UIPlayAnimation>();
                for (int i = 0; i < aniUIButton.Length; i++)
                {
                    if (!aniUIButton[i].enabled)
                        aniUIButton[i].enabled = true;
                }
                break;

            case POPTYPE.FAIL:
                aniUIButton = FailButton.GetComponents<UIPlayAnimation>();
                for (int i = 0; i < aniUIButton.Length; i++)
                {
                    if (!aniUIButton[i].enabled)
                        aniUIButton[i].enabled = true;
                }
                break;

            case POPTYPE.SUCCESS:
                aniUIButton = RtryButton.GetComponents<UIPlayAnimation>();
                for (int i = 0; i < aniUIButton.Length; i++)
                {
                    if (!aniUIButton[i].enabled)
                        aniUIButton[i].enabled = true;
                }
                aniUIButton = NextButton.GetComponents<UIPlayAnimation>();
                for (int i = 0; i < aniUIButton.Length; i++)
                {
                    if (!aniUIButton[i].enabled)
                        aniUIButton[i].enabled = true;
                }
                break;

        }

    }

    /// <summary>
    /// Shows the mission text for the current mission kind. With starAni it also shows the first
    /// starNum stars, so starNum must not exceed Stars.Length, and picks the mission icon; a kind
    /// with no case keeps the sprite's current name.
    /// </summary>
    void StagePopSetting(UILabel missionText, bool starAni)
    {
        if (starAni)
        {
		
			for(int i=0; i<starNum; ++i)
			{
				Stars[i].gameObject.SetActive(true);
			}
		
		
            switch(Game.dat.GetMission().iKind)
            {
                case MISSION_KIND.JEWEL_EATER:
                    MissionSprite.spriteName = "icon_Mission_b";
                break;
				
				case MISSION_KIND.ROCK:
                    MissionSprite.spriteName = "icon_Mission_c";
                break;
				
				case MISSION_KIND.SKILL_EATER:
                    MissionSprite.spriteName = "icon_Mission_d";
                break;
				
				// Two bare numeric kinds share the BOSS icon.
				case 13:
				case MISSION_KIND.BOSS:
				case 18:
                    MissionSprite.spriteName = "icon_Mission_g";
                break;
				
				case MISSION_KIND.CLUE:
                    MissionSprite.spriteName = "icon_Mission_e";
					Clue.SetActive(true);
				break;
				
				case MISSION_KIND.FISH:
                    MissionSprite.spriteName = "icon_Mission_f";
				break;
				
				case MISSION_KIND.MONSTER:
                    MissionSprite.spriteName = "icon_Mission_a";
				break;
            }
			// Resizes the sprite to the chosen image's native size.
			MissionSprite.MakePixelPerfect();
        }

        missionText.gameObject.SetActive(true);
        // The text is looked up by mission kind in a Hashtable, so a missing key gives null text.
        missionText.text = (string)(Game.dat.htPopStageExplane[Game.dat.GetMission().iKind]);
    }

    void FailPopSetting()
    {
    }
    /// <summary>
    /// Records the clear in saved progress and starts the reward animations; StarAniIdx is reset
    /// before StarAni so that StarMessage reveals stars from the first.
    /// </summary>
    void SuccessPopSetting()
    {
		
		// Progress only moves forward. The chapter is raised first, its stage count starting over,
		// so that the stage comparison below applies to the chapter just cleared.
		if(Game.userData.userInfo.FINAL_CHAPTER < Game.iGameChapter)
		{
			Game.userData.userInfo.FINAL_CHAPTER = Game.iGameChapter;
			Game.userData.userInfo.FINAL_STAGE = 0;
		}
		// FINAL_STAGE moves only within the chapter being played. If FINAL_CHAPTER is already past
		// this chapter nothing changes, and replaying an earlier stage never lowers the value.
		int stageIdx = Game.SetStageIdx(Game.iGameChapter, Game.iGameStage);
		if(Game.userData.userInfo.FINAL_CHAPTER == Game.iGameChapter)
		{
			if(stageIdx > Game.GetStageIdx(Game.userData.userInfo.FINAL_STAGE))
        		Game.userData.userInfo.FINAL_STAGE = stageIdx;
		}
		
        
		StarAniIdx = 0;
		// The coroutines are started by name, so renaming StarAni or ScoreAni2 also requires
		// changing these strings.
		this.StartCoroutine("StarAni");
        StartCoroutine("ScoreAni2");
        number_Point2.MakeNumber(9);
    }
    /// <summary>
    /// Counts the label up from near zero to point over ScoreFrame fixed steps, after half a
    /// second. Integer division means that with point 1234 the first step shows 24 and the last
    /// shows exactly 1234.
    /// </summary>
    IEnumerator ScoreAni1()
    {
        yield return new WaitForSeconds(0.5f);

        for (int i = 0; i < ScoreFrame; i++)
        {
            // The n0 format adds group separators and drops decimals.
            number_Point1.StringSetting(((point * (i + 1)) / ScoreFrame).ToString("n0"), 1);

            yield return new WaitForFixedUpdate();
        }
    }
    /// <summary>
    /// The same count-up on number_Point2, which is the one started on success.
    /// </summary>
    IEnumerator ScoreAni2()
    {
        yield return new WaitForSeconds(0.5f);

        for (int i = 0; i < ScoreFrame; i++)
        {
            number_Point2.StringSetting(((point * (i + 1)) / ScoreFrame).ToString("n0"), 1);

            yield return new WaitForFixedUpdate();
        }
    }

	/// <summary>
	/// Plays one star clip per earned star after a 0.7-second delay, each 0.2 seconds apart: purple
	/// always, blue when starNum is at least 2, and green at 3. Each clip restarts from normalized
	/// time 0.
	/// </summary>
	IEnumerator StarAni()
	{
		yield return new WaitForSeconds(0.7f);
		StarAnimator.enabled = true;
		StarAnimator.Play("Result_star_purple", -1, 0.0f);
		Game.PlaySE("Eff_Ingame_035");
		if(starNum>1)
		{
			yield return new WaitForSeconds(starScale);
			StarAnimator.Play("Result_star_blue", -1, 0.0f);
			Game.PlaySE("Eff_Ingame_036");
		}
		if(starNum>2)
		{
			yield return new WaitForSeconds(starScale);
			StarAnimator.Play("Result_star_green", -1, 0.0f);
			Game.PlaySE("Eff_Ingame_037");
		}
	}
	
	/// <summary>
	/// Called by each star clip's animation event. It reveals the next
	/// star and starts its sparkle.
	/// </summary>
	public void StarMessage()
	{
		// Each event reveals Stars[StarAniIdx], so the events must not outnumber Stars.
		Stars[StarAniIdx].gameObject.SetActive(true);
		StarAniIdx++;
		// The index is passed after the increment, so the first star's sparkle uses StarBlings 0-3
		// and the second uses 4-7.
		StartCoroutine("BlingAni", StarAniIdx);
		
	}
	/// <summary>
	/// Turns on the star's four sparkle objects one by one, 0.3 seconds apart; StarBlings must hold
	/// four entries per star.
	/// </summary>
	IEnumerator BlingAni(int _idx)
	{
		for(int i=0; i<4; ++i)
		{
			StarBlings[i+(_idx-1)*4].SetActive(true);
			yield return new WaitForSeconds(0.3f);
		}
	}
    /// <summary>
    /// Spends one heart to replay and closes this popup. With no hearts it offers a max-heart
    /// purchase while HEARTMAX is under 15, otherwise it shows an out-of-hearts message, and it
    /// spends nothing.
    /// </summary>
    public void RtryButtonClk()
    {
        // As in StartButtonClk, a second tap during the close animation spends no second life.
        if (b_Start)
            return;
		
		Game.PlaySE("Eff_Chapter_001");

        Game.HeartNTimeUpdate();

        if (Game.userData.userInfo.HEART < 1)
        {
			if(Game.userData.HEARTMAX < 15)
			{
				NGUITools.AddChild(Game.uiRoot, Resources.Load("Pop_up/PurchaseHeartMaxPopUp") as GameObject);	
			}
			else
			{
               	Game.PopUpSetting(PopUpManager.POPMESSAGE.NOTENOUGHMOON, PopUpManager.POPTYPE.OK);
			}
            return;
        }

        // When the count drops from full, the time is stamped in FINAL_HEART_UPDATE before the
        // decrement.
        if (Game.userData.userInfo.HEART == Game.userData.HEARTMAX)
        {
            Game.userData.userInfo.FINAL_HEART_UPDATE = System.DateTime.Now;
        }
        Game.userData.userInfo.HEART--;

        StartProcess();

        // Saved after StartProcess so that the spent heart persists.
        Game.userData.SaveData();
    }
    /// <summary>
    /// Like RtryButtonClk, but it hands the start to the popup in Game.nowStagePop, or, when there
    /// is none, asks the pause window's TopManager to retry.
    /// </summary>
    public void StartButtonClk()
    {
        if (b_Start)
            return;

        Game.PlaySE("Eff_Stage_007");
        Game.HeartNTimeUpdate();

        if (Game.userData.userInfo.HEART < 1)
        {
			if(Game.userData.HEARTMAX < 15)
			{
				NGUITools.AddChild(Game.uiRoot, Resources.Load("Pop_up/PurchaseHeartMaxPopUp") as GameObject);	
			}
			else
			{
               	Game.PopUpSetting(PopUpManager.POPMESSAGE.NOTENOUGHMOON, PopUpManager.POPTYPE.OK);
			}
            return;
        }

        if (Game.userData.userInfo.HEART == Game.userData.HEARTMAX)
        {
            Game.userData.userInfo.FINAL_HEART_UPDATE = System.DateTime.Now;
        }
        Game.userData.userInfo.HEART--;

        // Without a current stage popup, an object named Pause_Game(Clone) must exist, or Find
        // returns null.
        if(Game.nowStagePop != null)
        {
            
            Game.nowStagePop.StartProcess();
        }
        else
        {
                GameObject.Find("Pause_Game(Clone)").GetComponent<TopManager>().RetryProcess();
        }
        Game.userData.SaveData();
    }

    /// <summary>
    /// Only the first call plays the closing clips; once PopAni2 stops, Update starts or restarts
    /// the game.
    /// </summary>
    public void StartProcess()
    {
        if (!b_Start)
        {
            b_Start = true;
            PopAni.Play("WindowOut");
            PopAni2.Play("WindowOutD");
        }
    }

    /// <summary>
    /// Guarded by b_Next so that repeated taps do not replay the closing; Update calls NextProcess
    /// after the clip ends.
    /// </summary>
    public void NextButtonClk()
    {
        if (!b_Next)
        {
			
            b_Next = true;
            PopAni.Play("WindowOut");
            PopAni2.Play("WindowOutD");
        }
    }
	/// <summary>
	/// Plays the closing clips without setting a flag, so Update neither destroys the window nor
	/// changes state afterwards.
	/// </summary>
	public void NextChapterClk()
	{
		PopAni.Play("WindowOut");
        PopAni2.Play("WindowOutD");
	}

    /// <summary>
    /// Chooses the state after a success and destroys the popup. At the last stage of the loaded
    /// map data it goes to EPISODE when Game.CheckEpisodeChapterEnd is true, and to STAGE
    /// otherwise. Before that stage, unless b_AllClear, checkStage for the chapter is raised to
    /// this stage and b_NextStart is set.
    /// </summary>
    public void NextProcess()
    {
        Game.gameState = GameState.STAGE;

        if (Game.iGameStage == Game.dat.MapData.Count)
        {
            if (Game.CheckEpisodeChapterEnd())
            {
                Game.gameState = GameState.EPISODE;
            }
            else
            {
				
                Game.gameState = GameState.STAGE;
            }
        }
        else
        {
            Game.b_StageNext = b_AllClear;

            if (Game.b_StageNext == false)
            {
                if (Game.checkStage[Game.iGameChapter] < Game.iGameStage)
                {
                    Game.checkStage[Game.iGameChapter] = Game.iGameStage;
                    Game.b_NextStart = true;

                }
            }
        }

        Game.bStateChange = true;
		
        DestroyObject(gameObject);
    }

    /// <summary>
    /// On success it records progress the same way NextProcess does, and on success or failure it
    /// returns to the stage screen. CloseProcess runs for every type, so a stage preview simply
    /// closes.
    /// </summary>
    public void CloseButtonClk()
    {
        Game.PlaySE("Eff_Ingame_001");

        if(nowType == POPTYPE.SUCCESS || nowType ==POPTYPE.FAIL)
        if (nowType == POPTYPE.SUCCESS)
        {
            Game.b_StageNext = b_AllClear;

            if (Game.b_StageNext == false)
            {
                if (Game.checkStage[Game.iGameChapter] < Game.iGameStage)
                {
                    Game.checkStage[Game.iGameChapter] = Game.iGameStage;
                    Game.b_NextStart = true;
                }
            }
        }
        if (nowType == POPTYPE.SUCCESS || nowType == POPTYPE.FAIL)
        {
            ExitProcess();
            Game.gameState = GameState.STAGE;
            Game.bStateChange = true;
        }
        
            CloseProcess();
    }

    public void ExitProcess()
    {
        b_Exit = true;
        PopAni.Play("WindowOut");
        PopAni2.Play("WindowOutD");
    }

    public void CloseProcess()
    {
        b_Close = true;
        PopAni.Play("WindowOut");
        PopAni2.Play("WindowOutD");
    }

    /// <summary>
    /// Returns the Idx of the first stage in the current stage's group that has no saved score. If
    /// all are scored, it returns 1 when this is the last group, and otherwise the list position of
    /// the next group's first map.
    /// </summary>
    int GetNextStage()
    {
        int findIndex;
        int nextGopIdx;

        MAPSTRUCT nowMap = Game.dat.MapData[Game.iGameStage - 1];
        int nowGrop = nowMap.Grop;
        List<MAPSTRUCT> StageInGrop = Game.dat.MapData.FindAll(x => x.Grop == nowGrop);

        findIndex = 0;
        for (int i = 0; i < StageInGrop.Count; i++)
        {
            findIndex = Game.userData.StageScores.FindIndex(x => Game.GetStageIdx(x.STAGE_IDX) == StageInGrop[i].Idx);
            if (findIndex == -1)
            {
                return StageInGrop[i].Idx;
            }
        }

        nextGopIdx = Game.dat.MapData[Game.dat.MapData.Count - 1].Grop;
        if (nextGopIdx == nowGrop)
        {
            return 1;
        }
        else
        {
            nowGrop++;
            return Game.dat.MapData.FindIndex(x => x.Grop == nowGrop);
        }
    }
	
	/// <summary>
	/// Loads the map data of the furthest chapter reached (at least 1) and returns true when its
	/// furthest stage index equals that chapter's stage count. Loading replaces Game.dat.MapData as
	/// a side effect.
	/// </summary>
	public bool AllClearCheck()
	{
		int chapterFinal = Mathf.Max(1, (int)Game.userData.userInfo.FINAL_CHAPTER);
		int stageIdxFinal = Game.GetStageIdx(Game.userData.userInfo.FINAL_STAGE);
		Game.dat.LoadStageData(chapterFinal);
		
		if(stageIdxFinal == Game.dat.MapData.Count)
    	{
       		return true;
    	}
		
		return false;
	}
    /// <summary>
    /// Loads the furthest chapter's map data. Returns true only when its furthest stage lies in the
    /// last group and every map of that group has a score recorded for that chapter; FINAL_STAGE
    /// must map to an index from 1 to the map count.
    /// </summary>
    public bool NextChapterCheck()
    {
        int nowFinal = Mathf.Max(1, (int)Game.userData.userInfo.FINAL_CHAPTER);
		Game.dat.LoadStageData(nowFinal);
			
        int checkFind;
		
		
		MAPSTRUCT lastData = Game.dat.MapData[Game.dat.MapData.Count-1];
		int lastGrop = lastData.Grop;
		MAPSTRUCT finalData;
		int finalGrop;
		
		finalData =  Game.dat.MapData[Game.GetStageIdx(Game.userData.userInfo.FINAL_STAGE) - 1];
		finalGrop = finalData.Grop;
		
		if(lastGrop != finalGrop)
		{
			return false;
		}
		
		// gropStart is the first map of the last group, and the loop runs from it to the end of
		// the list, so the last group must be contiguous at the end.
		int gropStart = Game.dat.MapData.FindIndex(x => x.Grop == lastGrop);
		
		
		bool chapterCheck = true;
		checkFind = 0;
		
		for(int i=0; i< (Game.dat.MapData.Count - gropStart); ++i)
		{
			checkFind = Game.userData.StageScores.FindIndex(x=>(Game.GetStageIdx(x.STAGE_IDX) == Game.dat.MapData[gropStart+i].Idx) && (x.CHAPTER_IDX == nowFinal));
			if(checkFind == -1)
				chapterCheck = false;
		}
		
		if(chapterCheck)
    	{
       		return true;
    	}	
        return false;
    }

    // Use this for initialization
    void Start()
    {
		
        // Hides the backdrop in TITLE or GAME state, plays the opening clip and counts this popup
        // in Game.popUpCount, which OnDestroy undoes. A camera named UiCamera must exist for the
        // touch raycasts.
        if (Game.gameState == GameState.TITLE || Game.gameState == GameState.GAME)
        {
            BackTexture.enabled = false;
        }
        PopAni.Play("WindowAni");
        GuiCamera = GameObject.Find("UiCamera").GetComponent<Camera>();
        // Allocated here, so MoveCheck relies on Start having run.
        LastValues = new float[SCROLLVALUENUM];
        nowPos = 0.0f;
        ++Game.popUpCount;
    }

    /// <summary>
    /// Decrements the shared popup count without letting it go below 0.
    /// </summary>
    void OnDestroy()
    {
        int temp = Game.popUpCount - 1;
        Game.popUpCount = temp;
        if (temp < 0)
            Game.popUpCount = 0;
    }


    /// <summary>
    /// Handles dragging on the ranking strip, and does nothing during a button snap. A touch whose
    /// ray hits a collider named MoveObject starts a drag and clears the delta ring. While
    /// dragging, the strip follows the finger from its touch-down position, and on release the
    /// averaged deltas become a fling for ScrollUpdate.
    /// </summary>
    void MoveCheck()
    {
		if(b_Fix)
		{
			return;
		}
		
		if(Game.GetTouchDown())
		{
			Ray ray = GuiCamera.ScreenPointToRay(Game.GetTouchPosition());
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, 1000.0f, GuiCamera.cullingMask))
			{	
				
                if (hit.collider.name == "MoveObject")
                {
					b_Draged = true;
					b_Scroll = true;
                    MapClkPosX = Game.GetTouchPosition().x;
                    for (int i = 0; i < LastValues.Length; i++)
                    {
                        LastValues[i] = 0;
                    }
					scrollBase = 0.0f;
					BasePos = nowPos;
					lastIdx = 0;
					b_Scroll = false;
					nowSFrame = 0;
					return;
				}
			}
		}
		
		if(b_Draged && Game.GetTouchUp())
		{
            b_Draged = false;
            // The fling speed is the average of the last SCROLLVALUENUM deltas.
            for (int i = 0; i < LastValues.Length; i++)
                scrollBase += LastValues[i];

            // The sum is divided by the full count, not by the samples taken: two 10-unit moves
            // give 20 / 5 = 4.
            scrollBase = scrollBase / SCROLLVALUENUM;
			
			b_Scroll = true;
        }
		
		if(b_Draged)
		{
			float dif =  Game.GetMovePosition().x - MapClkPosX;
			float tarPos = dif + BasePos;
			// Moves only while strictly inside -nowMax to 0, so a drag past either end leaves the
			// strip where it was.
			if(tarPos < 0.0f && tarPos > -nowMax)
			{
				LastValues[lastIdx] = tarPos - nowPos;
				nowPos = tarPos;
				MoveTrans.localPosition = new Vector3(nowPos, 350.0f, -3.0f);
				lastIdx++;
				if(lastIdx >= SCROLLVALUENUM)
					lastIdx = 0;
			}
		}
    }
    /// <summary>
    /// Applies the fling: each frame adds scrollBase to nowPos and keeps 39/40 of it, so 40 becomes
    /// 39, then 38.025. It stops after SCROLLFRAME frames, when the speed falls to 1 or below, or
    /// when it hits an end, clamping to 0 or -nowMax.
    /// </summary>
    void ScrollUpdate()
    {
		if(!b_Scroll)
		{
			return;
		}
		if(nowSFrame < SCROLLFRAME && Mathf.Abs(scrollBase) > 1.0f)
		{
			nowPos += scrollBase;
			if(nowPos < 0.0f && nowPos > -nowMax)
			{
				scrollBase = scrollBase * 39.0f / 40.0f;
				nowSFrame++;
			}
            else
            {
                if (nowPos > 0.0f)
                    nowPos = 0.0f;
                if (nowPos < -nowMax)
                    nowPos = -nowMax;
                
                b_Scroll = false;
            }
            MoveTrans.localPosition = new Vector3(nowPos, 350.0f, -3.0f);
		}
		else
		{
			b_Scroll = false;
		}
		
		
    }
	
	/// <summary>
	/// Moves nowPos toward TargetPos by FixMoveSpeed each frame and snaps to the target on
	/// overshoot, which ends the snap; if the two are already equal, it steps and snaps back in the
	/// same frame.
	/// </summary>
	void FixUpdate()
	{
		if(!b_Fix)
		{
			return;
		}
		
		if(TargetPos > nowPos)
		{
			nowPos += FixMoveSpeed;
			if(nowPos > TargetPos)
			{
				nowPos = TargetPos;
				b_Fix = false;
			}
		}
		else
		{
			nowPos -= FixMoveSpeed;
			if(nowPos < TargetPos)
			{
				nowPos = TargetPos;
				b_Fix = false;
			}
		}
		MoveTrans.localPosition = new Vector3(nowPos, 350.0f, -3.0f);
	}
	
	/// <summary>
	/// Snaps to the player's car at a tenth of the distance per frame, but at least 30; from 0 to
	/// -1220 that is 122 units a frame, about ten frames.
	/// </summary>
	public void MyButtonClk()
	{
		b_Fix = true;
		TargetPos = MyPos;
		FixMoveSpeed = Mathf.Max(FIXSPEED, Mathf.Abs(TargetPos - nowPos) / 10.0f);
	}
	
	/// <summary>
	/// Snaps back to the front; nowPos is never above 0, so -nowPos / 10 is a tenth of the
	/// distance.
	/// </summary>
	public void TopButtonClk()
	{
		b_Fix = true;
		TargetPos = 0.0f;
		FixMoveSpeed = Mathf.Max(FIXSPEED, -nowPos / 10.0f);
	}
    // Update is called once per frame
    void Update()
    {
        MoveCheck();
        ScrollUpdate();
		FixUpdate();
        // Each closing flag waits until PopAni2's closing clip has finished before acting.
        if (b_Close && !PopAni2.isPlaying)
        {
            b_Close = false;
            DestroyObject(gameObject);
        }
        if (b_Start && !PopAni2.isPlaying)
        {
            DestroyObject(gameObject);
            // During play, the player controller restarts the game in place; from any other state
            // the game switches to GAME.
            if (Game.gameState == GameState.GAME)
            {
                Game.pCtl.SendMessage("SetReStart");
            }
            else
            {
                Game.gameState = GameState.GAME;
                Game.bStateChange = true;
            }
            b_Start = false;
        }
        if (b_Exit && !PopAni2.isPlaying)
        {
            Game.gameState = GameState.STAGE;
            Game.bStateChange = true;
            b_Exit = false;
            DestroyObject(gameObject);
        }
        // NextProcess destroys the window itself.
        if (b_Next && !PopAni2.isPlaying)
        {
            NextProcess();
            b_Next = false;
        }

    }
}
