/*
 * Holds the game's shared state in static fields, along with the helpers that act on it. InitGame
 * must run first: it finds the UI root and cameras, builds the trig tables, reads the option
 * prefs, and creates the clear-order list and resource table that later calls fill. SetStage then
 * copies the current mission from dat into turn or time limits, clear goals and star thresholds,
 * which board helpers such as GetCourseType and GetMissionTime read back. The remaining methods
 * handle touch input, sprite lookups by name, popup creation with camera input masking, in-app
 * purchase rewards, heart regeneration, and a flat parser that turns server replies into
 * dictionaries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Game
{
	/// <summary>
	/// Passed to GoogleIAB.init by GoogleIABInit as the billing license key.
	/// </summary>
	public const string googleKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

	public static byte GameType		=1;
	public static byte AuthType		=1;
	
	public static string strUniqueID		=null;
	public static string strOtherToken		=string.Empty;
	public static string strUserName		=string.Empty;
	public static string strUserImg			=string.Empty;
	public static byte OSType;
	
	public static bool bLoginOk		=false;
	
	public static long UserKey		=0;
	
	public static string strAccessToken		=null;
	
	////////////////////////////////////////////////////
	public static int iPieceType		=0;
	public static int iPieceColor		=0;
	/// <summary>
	/// Number of piece colors in play. SetStage sets it from the mission's tile-type count, and
	/// OrderMake raises it as the score grows.
	/// </summary>
	public static int iPieceCnt		=0;
	public static int iPieceSize = 85;
	public static int iPieceGab = 0;
	public static int iPieceMoveCnt = 0;
	public static bool bPieceMove = false;

	/// <summary>
	/// Mission kind code from the mission data. SetStage switches on it, and GetMissionTime reports
	/// kinds 1, 5, 6, 8 and 10 as timed.
	/// </summary>
	public static int iMissionKind		=0;
	public static float fGameTime		=0; // 게임 남은 시간
	public static float fPlayTime		=0; // 재생에 남은 시간

	/// <summary>
	/// Board width and height in cells, set by SetStage. Positions elsewhere are row-major indexes,
	/// so GetCourseType uses iBoxSizeX as the row stride.
	/// </summary>
	public static int iBoxSizeX		=0;
	public static int iBoxSizeY		=0;

	public static int iItem1Cnt = 0;
	public static int iItem2Cnt = 0;
	public static int iItem3Cnt = 0;

	public static int iGameChapter = 0;
	public static int iGameStage = 0;
	
	/// <summary>
	/// Wraps the public gameTurn_ field with no extra logic, so a write through either name changes
	/// the same value, which starts at 1.
	/// </summary>
	public static int iGameTurn{
		get { return gameTurn_; }
		set { gameTurn_ = value; }
	}
	public static int gameTurn_ = 1;

	public static int iMaxTurn = 1;
	/// <summary>
	/// Clear goals for the stage. InitGame creates it empty, SetStage rebuilds it for collect and
	/// remove missions, and OrderMake replaces it outright.
	/// </summary>
	public static List<ClearOrder> lClearOrder;
	
	// 미션에서 사용
	public static int iClearScore		=0;
	public static int iChainCount		=0;
	public static int iClearCount		=0;
	public static int iBulbOnCount		=0;

	// 별 계산에서 사용
	public static int iStar1Score		=0;
	/// <summary>
	/// Star thresholds that SetStage derives from the mission star score. iStar1Score is the base
	/// value itself, and iMaxScore is three times it.
	/// </summary>
	public static int iStar2Score		=0;
	public static int iStar3Score		=0;
	public static int iMaxScore		=0;
	public static int iComboCnt		=0;

	// 단서 개수 
	public static int iClueCount		=0;
	public static int iClueAni		=0;
	
	// 보석 흡수 갯수
	public static int iJewelEaterCount		=0;
	public static int iJewelEaterAni		=0;

	// 다이나마이트 갯수
	public static int iDynamiteCount		=0;
	
	// 암석 개수
	public static int iRockCount		=0;
	public static int iRockAni		=0;

	// 몬스터 개수
	public static int iMonsterCount		=0;
	public static int iMonsterAni		=0;
	
	// 스킬 제거 몬스터 개수
	public static int iSkillEaterCount		=0;
	public static int iSkillEaterAni		=0;
	
	// 물고기 개수
	public static int iFishCount		=0;
	public static int iFishAni		=0;
	
	// 보스 개수
	public static int iBossCount		=0;
	

	public static int iPieceMakeIndex		=0;
	public static int iChangePieceCnt		=0;
	public static bool bPieceRandom	=false;
	
	////////////////////////////////////////////////////
	public static float fWidthRate		=1f;
	public static float fHeightRate		=1f;


	public static LoadingControl loadingCtl;
	
	public static GameObject uiRoot;
	public static Camera mainCamera;
	public static Camera uiCamera;
	public static Camera camera3D;
	public static Camera cameraBack;

	public static int uiLayer;
	public static int gameLayer;

	public static DataLoad dat;
	public static MyData myData;

	public static int iStarGaugeWidth = 608;
	
	public static TopUI  topUI;
	
	/// <summary>
	/// Maps a resource path to its loaded asset. SetResourceList fills it and GetResourceList reads
	/// it; it stays null until InitGame creates it.
	/// </summary>
	public static Hashtable htResourceList;   // 리소스 리스트 hash table
	

	
	/// <summary>
	/// Design-space size. fHeight stays fixed while SetCamera recomputes fWidth from the screen
	/// aspect, and the fields ending in 2 hold the halves.
	/// </summary>
	public static float fWidth	=960;
	public static float fHeight	=1440;

	public static float fWidth2	=0;
	public static float fHeight2	=0;
	
	public static SKILL_TYPE skillType;
	
	/// <summary>
	/// Each Make…Hashtable method turns one of these arrays into a table keyed by sprite name, and
	/// the Get…Sprite methods read only those tables.
	/// </summary>
	public static Sprite[] pieceSprite;
	public static Sprite[] effectSprite;
	public static Sprite[] scoreNumSprite;
	public static Sprite[] fishSprite;
	public static Sprite[] obstacleSprite;
	public static Sprite[] tileSprite;

	public static Hashtable htPieceSprite;
	public static Hashtable htEffectSprite;
	public static Hashtable htScoreSprite;
	public static Hashtable htFishSprite;
	public static Hashtable htObstacleSprite;
	public static Hashtable htTileSprite;

	/// <summary>
	/// Color names indexed by the ones digit of a piece kind. GetPieceSprite and GetEffectSprite
	/// build sprite names from them, so color codes run from 0 to 7.
	/// </summary>
	public static string[] sprColor = { "rainbow","Yellow","Green","Blue","Red","darkblue","Violet","orange"};

	public static PuzzleEffectMaker	puzEffMaker;
	public static PuzzleControl		puzCtl;

	/////////////////////////////////////////////////////////
	public static int INVEN1_CD_IDX = 200301;
	public static int INVEN2_CD_IDX = 200401;
	public static int INVEN3_CD_IDX = 200501;
	

	/////////////////////////////////////////////////////////
	public static bool mainCameraEvent = true;

	public static string filename = "googleData";

	public static int ADREGENTIME = 600;
	public static bool ADButtonShow = false;
	public static float ADRegenRate = 0f;

	public static string strVersion;
	/// <summary>
	/// Read by LoadPop and GetnowPause to choose prefabs and the pause value.
	/// </summary>
	public static GameState gameState;
	public static GameObject pCtl;
	public static bool bStateChange;
	public static bool bMissionPop;
	public static SCREEN_FADE screenFade;
	public static bool bLoadingPage;

	/// <summary>
	/// Lookup tables for whole degrees 0 through 180, filled by MathInit. The Sin, Cos and Tan
	/// methods fold any integer angle into this range.
	/// </summary>
	public static float[] sin = new float[181];
	public static float[] cos = new float[181];
	public static float[] tan = new float[181];

	public static float soundBG;
	public static float soundSE;
	public static bool bVib = true;
	public static bool bPush = true;

	public static GameObject OptionPop;
	public static GameObject StagePop;
	public static GameObject GameExPop;

	public static WebNetWorkManager NetWorkManager;
	public static FacebookControl FacebookCtl;
	public static AudioObject NowBG;
	public static StagePopManager nowStagePop;
	public static PopUpManager NowPop;

	public static bool b_StageNext = false;
	public static bool b_NextStart = false;

	public static UserData userData = new UserData();
	public static bool ModeOnOff = true;
	/// <summary>
	/// Minutes needed to regenerate one heart, used by HeartNTimeUpdate.
	/// </summary>
	public static int HEARTREGENTIME = 30;

	/// <summary>
	/// Cash products: entries of googleProductID, googleProductUSD and googleProductCashMoney at
	/// the same index describe one product, and PurchaseSucceeded credits googleProductCashMoney by
	/// that index.
	/// </summary>
	public static string[] googleProductID = { "holmes_inapp_1100", "holmes_inapp_5500", "holmes_inapp_11000", "holmes_inapp_33000", "holmes_inapp_55000" };
	public static string[] googleProductUSD = { "1.09", "5.49", "10.99", "23.09", "43.99" };
	public static int[] googleProductCashMoney = { 10, 55, 110, 260, 510 };
	/// <summary>
	/// Heart-maximum products, parallel in the same way. googleProductHeartMax is indexed by
	/// purchaseCashSendIdx minus 1000.
	/// </summary>
	public static string[] googleProductID2 = { "inapp_id_add_haert_2000", "inapp_id_add_haert_3000", "inapp_id_add_haert_5000" };
	public static string[] googleProductUSD2 = { "1.99", "2.99", "4.99" };
	public static int[] googleProductHeartMax = { 7, 10, 15 };

	public static int LASTCHAPTER = 5;
	public static int purchaseItemIndex;
	public static string countryISO = "kr";
	/// <summary>
	/// Popups that PopUpAllClose closes together.
	/// </summary>
	public static List<PopUpManager> normalPopupList = new List<PopUpManager>();
	/// <summary>
	/// Backing field for popUpCount. Writing it directly skips the camera mask update that the
	/// property setter performs.
	/// </summary>
	public static int _popUpCount = 0;
	public static int[] checkStage = new int[12];
	/// <summary>
	/// Must be set before a purchase starts, because the purchase callback reads it to choose the
	/// reward instead of using the product id.
	/// </summary>
	public static int purchaseCashSendIdx;
	public static MonoBehaviour PopupCallObj;
	private static Dictionary<string, int> nw;

	public static void LogDebug(string msg)
	{
	}

	/// <summary>
	/// Scales the view so the design height stays 1440 and the width follows the screen aspect. On
	/// a 1080×1920 screen, fRate is 0.75, fWidth is 810, fWidth2 is 405 and fHeight2 is 720, and
	/// both fWidthRate and fHeightRate come out at 1.333.
	/// </summary>
	public static void SetCamera( )
	{
		float fRate = Game.fHeight / Screen.height; 

		mainCamera = GameObject.Find("Main Camera").camera;
		uiCamera   = NGUITools.FindCameraForLayer( GameObject.Find("UiCamera").layer );
		camera3D = GameObject.Find("3DCamera").camera;
		cameraBack = GameObject.Find("BackCamera").camera;

		// These masks are what CameraEventOn and SetDefaultCamera restore later, so this has to
		// run while both cameras still have their normal masks.
		uiLayer   = uiCamera.GetComponent<UICamera>().eventReceiverMask;
		gameLayer = mainCamera.GetComponent<UICamera>().eventReceiverMask;
		
		fWidth = Screen.width * fRate;
		fWidth2 = fWidth * 0.5f;
		fHeight2 = fHeight * 0.5f;
		
		fWidthRate = Screen.width / fWidth;
		fHeightRate = Screen.height / fHeight;
	}
	
	/// <summary>
	/// Must run before the other helpers: SetStage needs lClearOrder and dat, the camera methods
	/// need the cameras and layers from SetCamera, the trig methods need MathInit, and the resource
	/// helpers need htResourceList, which is created last.
	/// </summary>
	public static void InitGame()
	{
		uiRoot = GameObject.Find("UI Root");
		lClearOrder = new List<ClearOrder>();
		dat = new DataLoad();
		myData = new MyData();
		ModeOnOff = true;

		SetCamera();
		MathInit();
		OptionInit();
		htResourceList = new Hashtable();
	}
	
	/// <summary>
	/// Reads the current mission from dat, zeroes the per-stage obstacle counters and lets dat
	/// build the board, then fills limits and goals according to the mission kind. Timed kinds set
	/// fGameTime and fPlayTime to the mission value and leave iGameTurn unchanged; all other kinds
	/// set iGameTurn and iMaxTurn.
	/// </summary>
	public static void SetStage()
	{
		Mission msn = dat.GetMission();
		
		iClueCount = 0; 
		iJewelEaterCount = 0;
		iDynamiteCount = 0;
		iRockCount = 0;
		iMonsterCount = 0;
		iSkillEaterCount = 0;
		iFishCount = 0;
		iBossCount = 0;
		
		// Runs after the counters are zeroed and before iBoxSizeX and iBoxSizeY are copied from
		// dat further down.
		dat.StageMake();
		
		iMissionKind = msn.iKind;
		lClearOrder.Clear();
		bPieceRandom = true;
		iClearScore = msn.iStarScore;
		switch( iMissionKind )
		{
			case 1 :																// 스페셜 점수
			case 6 :
				fGameTime = fPlayTime = msn.iTurnNTime;
			break;
			case 2 :																// 일반 점수
			case 7 :
				iGameTurn = iMaxTurn = msn.iTurnNTime;
			break;
			case 3 :																// 일반 보드 모으기
				iGameTurn = iMaxTurn = msn.iTurnNTime;
				// Collect goals come as kind/count pairs in iClear1/2, 3/4 and 5/6. A kind of 0
				// skips its pair, and both the target and the remaining count start at the given
				// count.
				if( msn.iClear1 > 0 )	lClearOrder.Add( new ClearOrder(){ iKind = msn.iClear1, iMaxCnt = msn.iClear2, iCurCnt = msn.iClear2 } );
				if( msn.iClear3 > 0 )	lClearOrder.Add( new ClearOrder(){ iKind = msn.iClear3, iMaxCnt = msn.iClear4, iCurCnt = msn.iClear4 } );
				if( msn.iClear5 > 0 )	lClearOrder.Add( new ClearOrder(){ iKind = msn.iClear5, iMaxCnt = msn.iClear6, iCurCnt = msn.iClear6 } );
			break;
			case 4 :																// 일반 보드 없애기
				iGameTurn = iMaxTurn = msn.iTurnNTime;
				// Remove goals list up to five kinds in iClear1 to iClear5, skipping zeros, with
				// the shared required count in iClear6.
				if( msn.iClear1 > 0 )	lClearOrder.Add( new ClearOrder(){ iKind = msn.iClear1 } );
				if( msn.iClear2 > 0 )	lClearOrder.Add( new ClearOrder(){ iKind = msn.iClear2 } );
				if( msn.iClear3 > 0 )	lClearOrder.Add( new ClearOrder(){ iKind = msn.iClear3 } );
				if( msn.iClear4 > 0 )	lClearOrder.Add( new ClearOrder(){ iKind = msn.iClear4 } );
				if( msn.iClear5 > 0 )	lClearOrder.Add( new ClearOrder(){ iKind = msn.iClear5 } );
				iClearCount = msn.iClear6;
			break;
			case 5 :																// 스페셜 모으기
				fGameTime = fPlayTime = msn.iTurnNTime;
				if( msn.iClear1 > 0 )	lClearOrder.Add( new ClearOrder(){ iKind = msn.iClear1, iMaxCnt = msn.iClear2, iCurCnt = msn.iClear2 } );
				if( msn.iClear3 > 0 )	lClearOrder.Add( new ClearOrder(){ iKind = msn.iClear3, iMaxCnt = msn.iClear4, iCurCnt = msn.iClear4 } );
				if( msn.iClear5 > 0 )	lClearOrder.Add( new ClearOrder(){ iKind = msn.iClear5, iMaxCnt = msn.iClear6, iCurCnt = msn.iClear6 } );
			break;
			case 8 :																// 스페셜 연쇄 
				fGameTime = fPlayTime = msn.iTurnNTime;
				// Chain missions take the chain length from iClear1 and the required count from
				// iClear2.
				iChainCount = msn.iClear1;
				iClearCount = msn.iClear2;
			break;
			case 9 :																// 일반 연쇄
				iGameTurn = iMaxTurn = msn.iTurnNTime;
				iChainCount = msn.iClear1;
				iClearCount = msn.iClear2;
			break;
			case 10 :																// 스페셜 없애기	
				fGameTime = fPlayTime = msn.iTurnNTime;
				if( msn.iClear1 > 0 )	lClearOrder.Add( new ClearOrder(){ iKind = msn.iClear1 } );
				if( msn.iClear2 > 0 )	lClearOrder.Add( new ClearOrder(){ iKind = msn.iClear2 } );
				if( msn.iClear3 > 0 )	lClearOrder.Add( new ClearOrder(){ iKind = msn.iClear3 } );
				if( msn.iClear4 > 0 )	lClearOrder.Add( new ClearOrder(){ iKind = msn.iClear4 } );
				if( msn.iClear5 > 0 )	lClearOrder.Add( new ClearOrder(){ iKind = msn.iClear5 } );
				iClearCount = msn.iClear6;
			break;
			case 14 :			// 스피드
			case 101 :			// 원캐릭터
				iGameTurn = iMaxTurn = msn.iTurnNTime;
				iClearCount = msn.iClear1;
				iClueCount = 0;
			break;
			// Every kind not listed above, including 11 to 13 and 102 to 121 from GetMissionTime,
			// is turn-based, takes its count from iClear1 and resets iBulbOnCount.
			default:
				iGameTurn = iMaxTurn = msn.iTurnNTime;
				iClearCount = msn.iClear1;
				iBulbOnCount = 0;
			break;
		}
		
		iBoxSizeX = dat.iStageWidth;
		iBoxSizeY = dat.iStageHeight;
		
		iPieceCnt = msn.lTileType.Count;
		
		// With a star score of 1000, the thresholds are 1000, 1600 and 2200, with a maximum of
		// 3000. The int casts drop any fraction.
		iStar1Score = msn.iStarScore;
		iStar2Score = (int)(msn.iStarScore * 1.6f);
		iStar3Score = (int)(msn.iStarScore * 2.2f);
		iMaxScore = (int)(msn.iStarScore * 3.0f);

		bPieceMove = false;
		iPieceMoveCnt = 0;
	}
	
	/// <summary>
	/// Gives the direction from oldPos to an adjacent newPos on the row-major board. With a width
	/// of 8, moving from 7 to 8 is COURSE_NOT because 7 ends a row, 9 to 8 is LEFT, 16 to 8 is TOP
	/// and 0 to 8 is BOTTOM. Any other pair, including the same cell, is COURSE_NOT. It needs a
	/// nonzero iBoxSizeX, since the row-edge tests take a modulo.
	/// </summary>
	public static CourseType GetCourseType( int oldPos, int newPos )
	{
		int diff = oldPos - newPos;
		
		if( diff == -1 )
		{
			if( oldPos % Game.iBoxSizeX == iBoxSizeX -1 ) return CourseType.COURSE_NOT;
			return CourseType.COURSE_RIGHT;
		}
		else if( diff == 1 )
		{
			if( oldPos % Game.iBoxSizeX == 0)           return CourseType.COURSE_NOT;
			return CourseType.COURSE_LEFT;
		}
		else if( diff == Game.iBoxSizeX ) return CourseType.COURSE_TOP;
		else if( diff == -Game.iBoxSizeX ) return CourseType.COURSE_BOTTOM;
		
		return CourseType.COURSE_NOT;
	}
	
	/// <summary>
	/// Returns the direction from the first entry of oldPosList that is adjacent to newPos, so list
	/// order decides which neighbor counts. An empty list or no neighbor gives COURSE_NOT. With
	/// reverse set, the direction found is flipped to point from newPos back toward that cell, and
	/// COURSE_NOT is left as is.
	/// </summary>
	public static CourseType GetCourseTypeList( List<int> oldPosList, int newPos, bool reverse )
	{
		CourseType courseType = CourseType.COURSE_NOT;
		
		for( int cnt=0; cnt<oldPosList.Count; cnt++ )
		{
			courseType = GetCourseType( oldPosList[cnt], newPos );
			if( courseType != CourseType.COURSE_NOT ) break;
		}
		
		if( reverse )
		{
			switch( courseType )
			{
				case CourseType.COURSE_LEFT : courseType = CourseType.COURSE_RIGHT; break;
				case CourseType.COURSE_RIGHT : courseType = CourseType.COURSE_LEFT; break;
				case CourseType.COURSE_TOP : courseType = CourseType.COURSE_BOTTOM; break;
				case CourseType.COURSE_BOTTOM : courseType = CourseType.COURSE_TOP; break;
			}
		}
		
		return courseType;
	}
	
	/// <summary>
	/// Replaces the clear goals with random ones that get harder as the score rises. The ifs run in
	/// order, so the highest threshold passed wins. At 40000, iPieceCnt becomes 7 and addCnt 1, so
	/// Random.Range(3,5) yields 3 or 4 goals, each a kind from 1 to 7. At 5000 or less, iPieceCnt
	/// keeps its value and there are always exactly 3 goals; kinds may repeat.
	/// </summary>
	public static void OrderMake(int curScore)
	{
		int addCnt = 0;
		if( curScore >  5000 ){	iPieceCnt = 5; }
		if( curScore > 10000 ){ iPieceCnt = 6; addCnt = 1; }
		if( curScore > 30000 ){ iPieceCnt = 7; addCnt = 1; }
		if( curScore > 50000 ){ iPieceCnt = 8; addCnt = 2; }
		if( curScore >100000 ){ iPieceCnt = 9; addCnt = 2; }

		Debug.Log("curScore = " + curScore + ",addCnt = " + addCnt);
		int orderCnt = UnityEngine.Random.Range(3,4+addCnt);
		lClearOrder.Clear();
		for( int cnt=0; cnt<orderCnt; cnt++ )
		{
			lClearOrder.Add( new ClearOrder(){ iKind = UnityEngine.Random.Range(1,iPieceCnt+1)} );
		}
	}
	
	/// <summary>
	/// Separates timed missions from turn-based ones. It matches SetStage, where the same kinds 1,
	/// 5, 6, 8 and 10 set fGameTime instead of the turn count.
	/// </summary>
	public static bool GetMissionTime()
	{
		switch( iMissionKind )
		{
			case 1 :																// 스페셜 점수
			case 5 :																// 스페셜 모으기
			case 6 :																// 보드 타이머
			case 8 :																// 스페셜 연쇄
			case 10 :																// 스페셜 없애기
			return true;
			#region switch case : 500을 돌파후 위치
			case 2 :																// 일반 점수
			case 3 :																// 일반 보드 모으기
			case 4 :																// 일반 보드 없애기
			case 7 :																// 턴
			case 9 :																// 일반 연쇄
			case 11 :																// 청소
			case 12 :																// 브릿지
			case 13 :																// 별
			case 14 : 																// 스피드
			case 101 :																// 원캐릭
			case 102 :																// 원보석
			case 103 :																// 원몬스터 
			case 104 :																// 드럼통(일반)
			case 105 :																// 드럼통(스페셜)
			case 106 :																// 드럼통(일반_몬스터)
			case 107 :																// 드럼통(스페셜_몬스터)
			case 108 :																// 드럼통(일반_제거몬스터)
			case 109 :																// 드럼통(스페셜_제거몬스터)
			case 110 :																// 드럼통(일반_캐릭터)
			case 111 :																// 드럼통(스페셜_캐릭터)
			case 112 :																// 보드 모으기
			case 113 :																// 보드 없애기
			case 114 :																// 보드 클리어
			case 115 : 																// 수정 모으기
			case 116 :																// 수정 클리어	 
			case 117 :																// 수조 클리어
			case 118 :																// 용암
			case 119 :																// TNT
			case 120 :																// 도끼
			case 121 :																// 다이너마이트				 
			default :
			return false;
			#endregion
		}
	}
	
	/// <summary>
	/// Loads a prefab by path and caches it under that path, replacing any earlier entry. The cast
	/// requires the asset to be a GameObject; a missing asset is stored as null and logged.
	/// </summary>
	public static void SetResourceList(string strName) {

		htResourceList[strName] = (GameObject)Resources.Load( strName ) ;
		if( htResourceList[strName] == null ) Debug.Log("SetResourceList = " + strName );
	}
	
	/// <summary>
	/// Uses the same cache but loads with the given type, so non-prefab assets can be stored too.
	/// </summary>
	public static void SetResourceList(string strName, Type sType) {
		
		htResourceList[strName] = Resources.Load( strName, sType ) ;
		if( htResourceList[strName] == null ) Debug.Log("SetResourceList = " + strName );
	}
	
	/// <summary>
	/// A path that was never cached and one cached as null both return null and are logged.
	/// </summary>
	public static UnityEngine.Object GetResourceList(string strName) {

		UnityEngine.Object val = htResourceList[strName] as UnityEngine.Object;
		if( val == null ) Debug.Log("SetResourceList = " + strName );
		return val;
	}
	
	/// <summary>
	/// Blocks input to both cameras by zeroing their event masks. CameraEventOn restores the masks
	/// that SetCamera saved.
	/// </summary>
	public static void CameraEventOff()
	{
		uiCamera.GetComponent<UICamera>().eventReceiverMask = 0;
		mainCamera.GetComponent<UICamera>().eventReceiverMask = 0;
		mainCameraEvent = false;
	}
	
	public static void CameraEventOn()
	{
		uiCamera.GetComponent<UICamera>().eventReceiverMask = uiLayer;
		mainCamera.GetComponent<UICamera>().eventReceiverMask = gameLayer;
		mainCameraEvent = true;
	}
	
	/// <summary>
	/// Keeps UI input on and blocks the game camera; popUpCount uses this while a popup is open.
	/// </summary>
	public static void SetCameraUi()
	{
		uiCamera.GetComponent<UICamera>().eventReceiverMask = uiLayer;
		mainCamera.GetComponent<UICamera>().eventReceiverMask = 0;
		mainCameraEvent = false;
	}
	
	/// <summary>
	/// Does the same as CameraEventOn; popUpCount calls it when the count drops below 1.
	/// </summary>
	public static void SetDefaultCamera()
	{
		uiCamera.GetComponent<UICamera>().eventReceiverMask = uiLayer;
		mainCamera.GetComponent<UICamera>().eventReceiverMask = gameLayer;
		mainCameraEvent = true;
	}
	
	/// <summary>
	/// Returns the tutorial number for the current chapter and stage, or 0 for none. For example,
	/// chapter 1 stage 6 gives 3, and chapter 3 stage 1 gives 5.
	/// </summary>
	public static int CheckTutorial(bool b_first)
	{
		if( iGameChapter == 1 )
		{
			switch( iGameStage )
			{
			case 1 :
				return 1;
			case 6 :
				return 3;
			case 9 :
				return 4;
			case 30 :
				return 7;
			}
		}
		else if(iGameChapter == 2)
		{
			switch( iGameStage )
			{
			case 1:
				return 2;
			}
		}
		else if(iGameChapter == 3)
		{
			switch( iGameStage )
			{
			case 1:
				return 5;
			}
		}
		else if(iGameChapter == 4)
		{
			switch( iGameStage )
			{
			case 1:
				return 6;
			}
		}
		return 0;
	}
	
	
	/// <summary>
	/// Each Make…Hashtable method keys one sprite array by sprite name, so a later sprite with the
	/// same name replaces an earlier one. The array must be assigned before the call.
	/// </summary>
	public static void MakePieceSpriteHashTable(){
		htPieceSprite = new Hashtable();
		for(int i=0;i<pieceSprite.Length;++i) {
			htPieceSprite[pieceSprite[i].name] = pieceSprite[i];
		}
	}
	public static void MakeEffectSpriteHashTable(){
		htEffectSprite = new Hashtable();
		for(int i=0;i<effectSprite.Length;++i) {
			htEffectSprite[effectSprite[i].name] = effectSprite[i];
		}
	}
	
	public static void MakeScoreSpriteHashtable(){
		htScoreSprite = new Hashtable();
		for(int i=0;i<scoreNumSprite.Length;++i)
			htScoreSprite[scoreNumSprite[i].name] = scoreNumSprite[i];
	}
	
	public static void MakeFishSpriteHashtable(){
		htFishSprite = new Hashtable();
		for(int i=0;i<fishSprite.Length;++i)
			htFishSprite[fishSprite[i].name] = fishSprite[i];
	}
	
	public static void MakeObstacleSpriteHashtable(){
		htObstacleSprite = new Hashtable();
		for(int i=0;i<obstacleSprite.Length;++i)
			htObstacleSprite[obstacleSprite[i].name] = obstacleSprite[i];
	}
	
	public static void MakeTileSpriteHashtable(){
		htTileSprite = new Hashtable();
		for(int i=0;i<tileSprite.Length;++i)
			htTileSprite[tileSprite[i].name] = tileSprite[i];
	}
	
	/// <summary>
	/// Builds a sprite name from the kind code and looks it up in htPieceSprite, returning null
	/// when the name is absent. The ones digit picks the color, kinds 10 to 19 add _clue, and kinds
	/// 300 to 399 add _boom. For Jewel with a nonzero color, the hundreds digit picks a skill
	/// suffix. So kind 104 with Jewel gives Red_skill_3, 14 gives Red_clue, and 304 gives Red_boom.
	/// The ones digit must be 0 to 7 to index sprColor.
	/// </summary>
	public static Sprite GetPieceSprite(int kind,string spriteName)
	{
		string colorName = sprColor[kind % 10];
		if( kind/10 == 1 ) colorName += "_clue";
		if( kind/100 == 3 ) colorName += "_boom";
		switch( spriteName )
		{
			case "Jewel" :
				if( kind % 10 > 0 )
				{
					switch( kind/100 )
					{
					case 1 : colorName += "_skill_3"; break;
					case 2 : colorName += "_skill_2"; break;
					case 4: colorName += "_skill_1"; break;
					case 5: colorName += "_same"; break;
					case 6: colorName += "_magnifier"; break;
					}
				}
			break;
			// The hint names append _hint_N to whatever color the kind produced, not only to Blue.
			case "Blue_hint_1" :
				colorName += "_hint_1"; break;
			case "Blue_hint_2" :
				colorName += "_hint_2"; break;
			case "Blue_hint_3" :
				colorName += "_hint_3"; break;
			case "Blue_hint_4" :
				colorName += "_hint_4"; break;
			case "Blue_hint_5" :
				colorName += "_hint_5"; break;
			case "Blue_hint_6" :
				colorName += "_hint_6"; break;
			case "Blue_hint_7" :
				colorName += "_hint_7"; break;
			case "Blue_hint_8" :
				colorName += "_hint_8"; break;
			case "Blue_hint_9" :
				colorName += "_hint_9"; break;
			case "Blue_hint_10" :
				colorName += "_hint_10"; break;
		}
		return (Sprite)Game.htPieceSprite[colorName];	
	}
	
	/// <summary>
	/// Here kind indexes sprColor directly, so only 0 to 7 are valid; kind 4 looks up Red_effe.
	/// </summary>
	public static Sprite GetEffectSprite(int kind)
	{
		string colorName = Game.sprColor[kind] +"_effe";
		return (Sprite)Game.htEffectSprite[colorName];	
	}
	
	/// <summary>
	/// Kind 0, 1 or 2 picks the rock, block or ice effect name, and num is appended as the frame
	/// suffix, so kind 2 with num 3 looks up Ice_effe_3.
	/// </summary>
	public static Sprite GetBrokenEffSprite(int kind,int num)
	{
		string colorName = "";
		switch( kind )
		{
			case 0 : colorName = "rock_effe_" + num ; break;
			case 1 : colorName = "Block_effe_" + num ; break;
			case 2 : colorName = "Ice_effe_" +num; break;
		}
		return (Sprite)Game.htEffectSprite[colorName];	
	}

	/// <summary>
	/// Types 1 and 2 share the Fish_1_2 sprite, and types 4 and 5 share Fish_1_3.
	/// </summary>
	public static Sprite GetFishSprite( int type )
	{
		string colorName = "Fish_";
		switch( type )
		{
		case 1 :colorName += "1_2" ;break;
		case 2 : colorName += "1_2" ;break;
		case 3 : colorName += "2_2";break;
		case 4 : colorName += "1_3" ;break;
		case 5 : colorName += "1_3" ;break;
		case 6 : colorName += "3_3"  ;break;
		}
		return (Sprite)Game.htFishSprite[colorName];	
	}
	
	public static Sprite GetObstacleSprite(string strName)
	{
		return (Sprite)Game.htObstacleSprite[strName];	
	}
	
	public static Sprite GetTileSprite(string strName)
	{
		return (Sprite)Game.htTileSprite[strName];	
	}
	
	public static float ABS( float val )
	{
		if( val < 0 ) val *= -1;
		return val;
	}
	
	/// <summary>
	/// Returns the count of the first owned item with this index, or 0 when none is owned.
	/// </summary>
	public static long GetUserItem(long noitemIdx)
	{
		for( int cnt=0; cnt<userData.UserItem.Count; cnt++ )
		{
			if( userData.UserItem[cnt].NO_ITEM_IDX == noitemIdx ) return userData.UserItem[cnt].NO_ITEM_CNT;
		}
		return 0;
	}

	/// <summary>
	/// Input to the game camera is blocked while any popup is open; a count of 0 restores the
	/// default masks.
	/// </summary>
	public static int popUpCount
	{
		// Any value of 1 or more switches to UI-only input, and anything lower, including
		// negatives, restores both masks. The setter takes the new total, not a change.
		set {
			_popUpCount = value;
			if( _popUpCount >= 1 )
			{
				SetCameraUi();
			}
			else
			{
				SetDefaultCamera();
			}
		}
		get { return _popUpCount; }
	}

	/// <summary>
	/// Starts billing with googleKey and queries only the cash products. Each handler is removed
	/// before it is added, so calling this again does not attach it twice and each purchase is
	/// credited once.
	/// </summary>
	public static void GoogleIABInit()
	{
		GoogleIAB.init( googleKey );
		GoogleIAB.queryInventory( googleProductID );

		// 결제 결과
		GoogleIAB.purchaseSucceededEvent -= PurchaseSucceeded;
		GoogleIAB.purchaseSucceededEvent += PurchaseSucceeded;
		GoogleIAB.purchaseFailedEvent -= PurchaseFailed;
		GoogleIAB.purchaseFailedEvent += PurchaseFailed;
	}

	/// <summary>
	/// purchaseCashSendIdx is the cash row, or 1000 + the heart maximum type.
	/// </summary>
	static void PurchaseSucceeded(string productId)
	{
		// For example, 1001 sets HEARTMAX to 10 and closes an open heart-max popup, while 2 adds
		// 110 cash. Both paths save the data and show the success popup.
		if( purchaseCashSendIdx >= 1000 )
		{
			userData.HEARTMAX = googleProductHeartMax[purchaseCashSendIdx - 1000];
			GameObject heartMaxPop = GameObject.Find("PurchaseHeartMaxPopUp(Clone)");
			if (heartMaxPop != null) heartMaxPop.GetComponent<PurchaseHeartMaxPopManager>().OnClickClose();
		}
		else
		{
			userData.userInfo.CASH += googleProductCashMoney[purchaseCashSendIdx];
		}
		userData.SaveData();
		PopUpSetting(PopUpManager.POPMESSAGE.PAYMENT_SUCCESS, PopUpManager.POPTYPE.OK);
	}

	static void PurchaseFailed(string error, int response)
	{
		PopUpSetting(PopUpManager.POPMESSAGE.PAYMENT_FAIL, PopUpManager.POPTYPE.OK);
	}
	
	/// <summary>
	/// The touch helpers scan only this frame's touches and act on the first match in index order.
	/// </summary>
	public static bool GetTouchDown()
	{
		for( int cnt=0; cnt<Input.touchCount; cnt++ )
		{
			if(Input.GetTouch( cnt ).phase == TouchPhase.Began)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// True only when at least two touches begin in the same frame, not when a second finger joins
	/// a touch already in progress.
	/// </summary>
	public static bool GetDualTouchCheck()
	{
		int cntT = 0;
		for(int cnt = 0; cnt < Input.touchCount;++cnt)
		{
			if(Input.GetTouch(cnt).phase == TouchPhase.Began)
			{
				cntT++;
			}
		}
		
		if(cntT > 1)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns Vector3.zero when no touch began this frame, which looks the same as a real touch at
	/// the corner; GetTouchDown can tell the two cases apart.
	/// </summary>
	public static Vector3 GetTouchPosition()
	{
		for( int cnt=0; cnt<Input.touchCount; cnt++ )
		{
			if(Input.GetTouch( cnt ).phase == TouchPhase.Began) return Input.GetTouch( cnt ).position;
		}
		return Vector3.zero;
	}
	
	public static Vector3 GetMovePosition()
	{
		for( int cnt=0; cnt<Input.touchCount; cnt++ )
		{
			// Moved and Stationary touches both count, so a finger held still keeps reporting its
			// position.
			if( Input.GetTouch( cnt ).phase != TouchPhase.Moved && Input.GetTouch( cnt ).phase != TouchPhase.Stationary ) continue;
			return Input.GetTouch( cnt ).position;
		}
		return Vector3.zero;
	}
	
	public static Vector3 GetTouchUpPosition()
	{
		for( int cnt=0; cnt<Input.touchCount; cnt++ )
		{
			if(Input.GetTouch( cnt ).phase == TouchPhase.Ended) return Input.GetTouch( cnt ).position;
		}
		return Vector3.zero;
	}
	
	public static bool GetTouchUp()
	{
		for( int cnt=0; cnt<Input.touchCount; cnt++ )
		{
			if(Input.GetTouch( cnt ).phase == TouchPhase.Ended) return true;
		}
		return false;
	}
	
	public static void ExplanepopSetting()
	{
		// Loads the prefab on every call and adds a new instance under UI Root.
		ExplanePopManager pop = NGUITools.AddChild(GameObject.Find("UI Root"),Resources.Load("pjcR/Controller/ExplanePop") as GameObject).gameObject.GetComponent<ExplanePopManager>();
		pop.ExplanePopSetting();
	}
	
	public static void StagepopSetting(int _point,int _star, Transform _parent)
	{
		UnityEngine.Debug.Log("_star = " + _star);
		// StagePop must already be loaded by LoadPop. The instance is created under UI Root, then
		// reparented to the Controller object, and nowStagePop holds the latest one.
		nowStagePop = NGUITools.AddChild(GameObject.Find("UI Root"),StagePop).gameObject.GetComponent<StagePopManager>();
		nowStagePop.transform.parent = GameObject.Find("Controller").transform;
		nowStagePop.SetPop(_point, _star, StagePopManager.POPTYPE.STAGE);
	}
	
	public static void SpopSetting(int _point,int _star)
	{
		nowStagePop = NGUITools.AddChild(GameObject.Find("UI Root"),StagePop).gameObject.GetComponent<StagePopManager>();
		nowStagePop.transform.parent = GameObject.Find("Controller").transform;
 		nowStagePop.SetPop(_point, _star, StagePopManager.POPTYPE.SUCCESS);
	}
	
	public static void FpopSetting(int _point)
	{
		nowStagePop = NGUITools.AddChild(GameObject.Find("UI Root"),StagePop).gameObject.GetComponent<StagePopManager>();
		nowStagePop.transform.parent = GameObject.Find("Controller").transform;
		nowStagePop.SetPop(_point, 0, StagePopManager.POPTYPE.FAIL);
	}
	

	/// <summary>
	/// Flattens a JSON-like reply by blanking braces and quotes, splits it on colons and commas,
	/// and reads the tokens as key/value pairs into _result. An empty token ends the read, and
	/// Dictionary.Add throws on a repeated key. Values must not contain those separators, since
	/// they would split like structure.
	/// </summary>
	public static void SetNetWorkData(string _data, ref Dictionary<string,object>  _result)
	{

		string flat = _data;
		
		flat = flat.Replace('{',' ');
		flat = flat.Replace('}',' ');
		flat = flat.Replace('"',' ');
		
		string[] tokens = flat.Split(new char[] {':',','}, StringSplitOptions.RemoveEmptyEntries);
		Dictionary<string,object> child;
		for(int cnt = 0; cnt < tokens.Length; )
		{
			string key = tokens[cnt].Trim();
			if(key == string.Empty) break;
			string value = tokens[cnt + 1].Trim();
			// A value token holding [ starts a list; its field name is dropped and SetChildDic
			// continues from that token. For {"a":"1","list":[{"id":"k","val":"v"}]} the tokens
			// are a, 1, list, [ id, k, val, v ], giving a = 1 and list = {k: v}.
			if(value.Contains('['))
			{
				value = value.Replace('[',' ');
				value = value.Trim();
				child = new Dictionary<string, object>();
				++cnt;
				
				SetChildDic(tokens, ref cnt, ref child);
				
				_result.Add (key, child);
			}
			else
			{
				_result.Add (key, value);
				cnt += 2;
			}
			
			if(cnt >= tokens.Length) break;
		}
	
	}
	
	/// <summary>
	/// Reads list entries four tokens at a time, starting at the token just before each entry. The
	/// second token becomes the key and the fourth the value, so each list element must be an
	/// object with exactly two fields. It stops after the value that carries ], leaving i on the
	/// next token.
	/// </summary>
	static void SetChildDic(string[] tokens, ref int i, ref Dictionary<string, object> _dic)
	{
		bool end = false;
		for(;;)
		{
			string key = tokens[i + 1].Trim();
			string value = tokens[i + 3].Trim();
			if(value.Contains(']'))
			{
				value = value.Replace(']',' ');
				value = value.Trim();
				end = true;
			}
			
			_dic.Add (key, value);
			i = i + 4;
			if(end) break;
		}
	}
	
	/// <summary>
	/// Fills entries 0 through 180 inclusive, which is why each array holds 181 values.
	/// </summary>
	public static void MathInit()
	{
		for(int i = 0; i <= 180; i++)
		{
			sin[i] = Mathf.Sin( i * Mathf.PI / 180.0f );
			cos[i] = Mathf.Cos( i * Mathf.PI / 180.0f );
			tan[i] = Mathf.Tan( i * Mathf.PI / 180.0f );
		}
	}
	
	/// <summary>
	/// Loads the sound volumes and the vibration and push flags. On first run it writes the
	/// defaults of full volume and on, saving each one immediately. The flags are stored as 1 or 0.
	/// </summary>
	static void OptionInit()
	{
		if(PlayerPrefs.HasKey("SOUNDBG"))
			soundBG = PlayerPrefs.GetFloat("SOUNDBG");
		else
		{
			soundBG = 1.0f;
			PlayerPrefs.SetFloat("SOUNDBG",1.0f);
			PlayerPrefs.Save();
		}
		
		if(PlayerPrefs.HasKey("SOUNDSE"))
			soundSE = PlayerPrefs.GetFloat("SOUNDSE");
		else
		{
			soundSE = 1.0f;
			PlayerPrefs.SetFloat("SOUNDSE",1.0f);
			PlayerPrefs.Save();
		}
		
		if(PlayerPrefs.HasKey("VIB"))
			bVib = PlayerPrefs.GetInt("VIB") == 0 ? false : true;
		else
		{
			bVib = true;
			PlayerPrefs.SetInt("VIB",1);
			PlayerPrefs.Save();
		}
		
		if(PlayerPrefs.HasKey("PUSH"))
			bPush = PlayerPrefs.GetInt("PUSH") == 0 ? false : true;
		else
		{
			bPush = true;
			PlayerPrefs.SetInt("PUSH",1);
			PlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// Folds any integer angle into the 0–180 table. The modulo leaves -359 to 359; sin(-a) is
	/// -sin(a), and above 180, sin(a) is -sin(a-180). So Sin(200) returns -sin[20], and Sin(-270)
	/// returns sin[90], which is 1.
	/// </summary>
	public static float Sin(int angle)
	{
		angle = angle % 360;
		if(angle < 0)	//angle이 음수일 때
		{
			angle *= -1;
			if(angle > 180)
			{
				angle = angle - 180;
				return sin[angle];
			}

			return sin[angle] * -1;
		}
		
		if(angle > 180)
		{
			angle = angle - 180;

			return sin[angle] * -1;
		}
		
		return sin[angle];
	}
	
	/// <summary>
	/// Cosine is even, so the sign is dropped first. Above 180, cos(a) is -cos(a-180), so Cos(270)
	/// returns -cos[90], which is about 0.
	/// </summary>
	public static float Cos(int angle)
	{
		angle = angle % 360;
		if(angle < 0)	//angle이 음수일 때
		{
			angle *= -1;
		}
		
		if(angle > 180)
		{
			angle = angle - 180;
			return cos[angle] * -1;
		}
		
		return cos[angle];
	}
	
	/// <summary>
	/// Tangent repeats every 180 degrees and is odd, so Tan(210) returns tan[30] and Tan(-30)
	/// returns -tan[30].
	/// </summary>
	public static float Tan(int angle)
	{
		angle = angle % 360;
		if(angle < 0)	//angle이 음수일 때
		{
			angle *= -1;
			if(angle > 180)
			{
				angle = angle - 180;
				return tan[angle] * -1;
			}

			return tan[angle] * -1;
		}
		
		if(angle > 180)
		{
			angle = angle - 180;

			return tan[angle];
		}
		
		return tan[angle];
	}
	
	/// <summary>
	/// The float overloads round to the nearest whole degree before the table lookup.
	/// </summary>
	public static float Cos(float angle)
	{
		return Cos(Mathf.RoundToInt(angle));
	}
	
	/// <summary>
	/// 각도를 입력받아 싸인 계열의 값 중 하나를 리턴 (a°는 int형 값이므로 0.5도 단위 계산은 출력값이 동일)
	/// </summary>
	/// <param name='angle'>
	/// a°
	/// </param>
	public static float Sin(float angle)
	{
		return Sin(Mathf.RoundToInt(angle));
	}
	
	public static float Tan(float angle)
	{
		return Tan(Mathf.RoundToInt(angle));
	}
	/// <summary>
	/// Only AREA, STAGE and GAME load prefabs. Other states leave the previous popup references in place.
	/// </summary>
	public static void LoadPop()
	{
		
		switch(gameState)
		{
		case GameState.AREA:
		case GameState.STAGE:
			OptionPop = Resources.Load("pjcR/LoadR/Pause_Game") as GameObject;
			StagePop = Resources.Load("pjcR/Controller/StagePop") as GameObject;
			break;
		case GameState.GAME :
			OptionPop = Resources.Load("pjcR/LoadR/Pause_Game") as GameObject;
			StagePop = Resources.Load("pjcR/Controller/StagePop") as GameObject;
			GameExPop = Resources.Load("pjcR/LoadR/GameExPop") as GameObject;
			break;
		}
	}
	/// <summary>
	/// Returns 1 on the area and stage screens and 0 in the game and every other state.
	/// </summary>
	public static int GetnowPause()
	{
		switch(gameState)
		{
		case GameState.AREA:
			return 1;
		case GameState.STAGE:
			return 1;
		case GameState.GAME:
			return 0;
		default:
			return 0;
		}
	}
	
	/// <summary>
	/// The current soundBG is applied once, when the track starts; changing the volume later has to
	/// go through NowBG.
	/// </summary>
	public static void PlayBGM( string _name )
	{
		NowBG = AudioController.PlayMusic(_name);
		NowBG.volume = soundBG;
	}

	public static void PlaySE( string _name )
	{
		// A null result is skipped, and soundSE is applied only when the sound starts.
		AudioObject _newobj = AudioController.Play(_name);
		if(_newobj != null) _newobj.volume = soundSE;
	}
	
	/// <summary>
	/// Every PopUpSetting overload ends in the seven-argument one; the string forms send DIRECT
	/// with the text as the message.
	/// </summary>
	public static void PopUpSetting(string _str, PopUpManager.POPTYPE _type)
	{
		PopUpSetting(PopUpManager.POPMESSAGE.DIRECT, _type, null, null, null, null, _str);
	}
	
	public static void PopUpSetting(PopUpManager.POPMESSAGE _msg, PopUpManager.POPTYPE _type)
	{
		PopUpSetting(_msg, _type, null, null, null, null);
	}
	
	public static void PopUpSetting(PopUpManager.POPMESSAGE _msg, PopUpManager.POPTYPE _type, MonoBehaviour _Invoke1, string _method1 = null)
	{
		PopUpSetting(_msg, _type, _Invoke1, _method1, null, null);
	}
	
	public static void PopUpSetting(string _str, PopUpManager.POPTYPE _type, MonoBehaviour _Invoke1, string _method1)
	{
		PopUpSetting(PopUpManager.POPMESSAGE.DIRECT, _type, _Invoke1, _method1, null, null, _str );
	}
	
	/// <summary>
	/// _Invoke1,_method1  모두 데이터 전달 받는 곳으로 보내진다.
	/// </summary>
	/// <param name="_msg">Popup 메세지</param>
	/// <param name="_type">Popup 타입</param>
	/// <param name="_Invoke1">OK버튼이 누르면 메세지 보내는 경로 1(주로 파일컨트롤 or stagePop)</param>
	/// <param name="_method1">실행할 함수</param>
	/// <param name="_Invoke2">CANCEL버튼이 누르면 메세지 보내는 경로 2(주로 파일컨트롤 or stagePop)</param>
	/// <param name="_method2">실행할 함수</param>
	/// <param name="_strMsg">DIRECT로 설정했을때 보낼 스트링</param>
	public static void PopUpSetting(PopUpManager.POPMESSAGE _msg, PopUpManager.POPTYPE _type, MonoBehaviour _Invoke1, string _method1, MonoBehaviour _Invoke2, string _method2, string _strMsg ="")
	{
		// Each call adds a new popup under UI Root, and NowPop tracks only the newest, so
		// PopUpClose closes that one alone.
		GameObject newObj = NGUITools.AddChild(GameObject.Find("UI Root"), Resources.Load("pjcR/LoadR/PopUp") as GameObject);
		NowPop = newObj.GetComponent<PopUpManager>();
		NowPop.SetPopUp(_msg, _type, _Invoke1, _method1, _Invoke2, _method2, _strMsg);
		
	}
	
	public static void PopUpClose()
	{
		if(NowPop != null)
			NowPop.CloseClk();
	}
	
	/// <summary>
	/// Closes each popup registered in normalPopupList; popups known only through NowPop are left
	/// open.
	/// </summary>
	public static void PopUpAllClose()
	{
		foreach(PopUpManager anOb in normalPopupList)
		{
			anOb.CloseClk();
		}
	}
	
	/// <summary>
	/// Returns the stage unchanged; the chapter is not used.
	/// </summary>
	public static int SetStageIdx(int _chapter,int _stage)
	{
		return _stage;
	}
	
	/// <summary>
	/// Casts to int before taking the remainder.
	/// </summary>
	public static int GetStageIdx(long _stage)
	{
		return GetStageIdx((int)_stage);
	}
	
	public static int GetStageIdx(int _stage)
	{
		// Keeps the last two digits, so stage code 305 gives 5.
		return _stage % 100;
	}
	
	public static int GetGropIndxFromStage( int _stage )
	{
		// Negative stages are clamped to 0, and the stage is used directly as the MapData index.
		return dat.MapData[Mathf.Max(0,_stage)].Grop;
	}
	
	/// <summary>
	/// Loads the furthest chapter's stage data into dat, then unlocks the next chapter once that
	/// chapter's last stage is reached. With FINAL_CHAPTER 2, FINAL_STAGE 230 and 30 stages in
	/// MapData, the result is 3. LASTCHAPTER caps the result at 5, and a chapter below 1 counts as
	/// 1.
	/// </summary>
	public static int GetChapterAble()
	{
		int finalChapter = Mathf.Max(1,(int)userData.userInfo.FINAL_CHAPTER);
		int finalStage = GetStageIdx(userData.userInfo.FINAL_STAGE);
		
		dat.LoadStageData( finalChapter );
		if(finalStage == dat.MapData.Count ) return Mathf.Min(finalChapter + 1,LASTCHAPTER);
		
		return Mathf.Min(finalChapter,LASTCHAPTER);
	}	
	
	/// <summary>
	/// Adds one heart for each full HEARTREGENTIME minutes since FINAL_HEART_UPDATE, up to
	/// HEARTMAX, and moves that timestamp forward only by the time used, so partial progress
	/// carries over. With 30-minute regeneration, 75 minutes elapsed and 3 of 5 hearts, two hearts
	/// are added and the timestamp moves 60 minutes, leaving 15 toward the next. Nothing changes at
	/// or above the maximum, or until more than one interval has passed.
	/// </summary>
	public static void HeartNTimeUpdate()
	{
		if( userData.userInfo.HEART >= userData.HEARTMAX ) return;
		
		TimeSpan tsp = (DateTime.Now - userData.userInfo.FINAL_HEART_UPDATE);
		if(tsp.TotalMinutes > HEARTREGENTIME )
		{
			int totalMins = (int)tsp.TotalMinutes / HEARTREGENTIME;
			int tempMax = Mathf.Min(userData.HEARTMAX, userData.userInfo.HEART + totalMins);
			userData.userInfo.FINAL_HEART_UPDATE = userData.userInfo.FINAL_HEART_UPDATE.AddMinutes((tempMax - userData.userInfo.HEART)*HEARTREGENTIME);
			userData.userInfo.HEART = tempMax;
		}
	}
	
	public static float Distance(Vector2 vec1, Vector2 vec2)
	{
		return Mathf.Sqrt( (vec1.x-vec2.x)*(vec1.x-vec2.x) + (vec1.y-vec2.y) * (vec1.y-vec2.y) );
	}

	/// <summary>
	/// True only when the player is on the last stage of MapData, in their furthest chapter and at
	/// their furthest stage, the chapter is below 6, and INTRO_FLAG equals the chapter.
	/// </summary>
	public static bool CheckEpisodeChapterEnd()
	{
		bool _show = false;
		
		if((iGameStage == dat.MapData.Count) && (iGameChapter == userData.userInfo.FINAL_CHAPTER) && (iGameStage == GetStageIdx(userData.userInfo.FINAL_STAGE)) )
		{
			if(iGameChapter < 6)
			{
				if(userData.userInfo.INTRO_FLAG == iGameChapter)
				{
					_show = true;
				}
			}
			else
			{
				_show = false;
			}
		}
		
		
		return _show;
	}
	/// <summary>
	/// A zero INTRO_FLAG always gives true. Otherwise it is true only when the furthest stage is
	/// the last in MapData and INTRO_FLAG is below 6 and equals FINAL_CHAPTER. CheckEpisodeArea
	/// applies the same test.
	/// </summary>
	public static bool CheckEpisodeTitle()
	{
		bool _show = false;
		
		if(userData.userInfo.INTRO_FLAG == 0)	//스테이지 첫입장
		{
			_show = true;
		}
		else if( GetStageIdx(userData.userInfo.FINAL_STAGE) == dat.MapData.Count )
		{
			if(userData.userInfo.INTRO_FLAG < 6)
			{
				if(userData.userInfo.FINAL_CHAPTER == userData.userInfo.INTRO_FLAG )
				{
					_show = true;
				}
			}
			else
			{
				_show = false;
			}
		}
		return _show;
	}
	
	/// <summary>
	/// Adds to that test the condition that the chapter being entered is past FINAL_CHAPTER.
	/// </summary>
	public static bool CheckEpisodeStage()
	{		
		bool _show = false;
		
		if(userData.userInfo.INTRO_FLAG == 0)	//스테이지 첫입장
		{
			_show = true;
		}
		else if( GetStageIdx(userData.userInfo.FINAL_STAGE) == dat.MapData.Count )
		{
			if(userData.userInfo.INTRO_FLAG < 6)
			{
				if(userData.userInfo.FINAL_CHAPTER == userData.userInfo.INTRO_FLAG && userData.userInfo.FINAL_CHAPTER < iGameChapter)
				{
					_show = true;
				}
			}
			else
			{
				_show = false;
			}
		}
		return _show;
	}
	public static bool CheckEpisodeArea()
	{		
		bool _show = false;
		
		if(userData.userInfo.INTRO_FLAG == 0)	//스테이지 첫입장
		{
			_show = true;
		}
		else if( GetStageIdx(userData.userInfo.FINAL_STAGE) == dat.MapData.Count )
		{
			if(userData.userInfo.INTRO_FLAG < 6)
			{
				if(userData.userInfo.FINAL_CHAPTER == userData.userInfo.INTRO_FLAG )
				{
					_show = true;
				}
			}
			else
			{
				_show = false;
			}
		}
		return _show;
	}
	
	/// <summary>
	/// Subtracts useCnt from the owned item and writes the result back at the same index, which
	/// keeps the list order. A missing item shows the failure popup instead, but the UseItem
	/// message to pCtl and the save run in both cases.
	/// </summary>
	public static void UseGameItem(long NO_ITEM_IDX, int useCnt)
	{
		int idx = userData.UserItem.FindIndex(i => i.NO_ITEM_IDX == NO_ITEM_IDX);
		UserItem item = new UserItem();
		if(idx == -1)
		{
			PopUpSetting(PopUpManager.POPMESSAGE.ITEMUSE_FAIL, PopUpManager.POPTYPE.OK);
		}
		else
		{
			item = userData.UserItem[idx];
			item.NO_ITEM_CNT -= useCnt;
			userData.UserItem.RemoveAt(idx);
			userData.UserItem.Insert(idx, item);
		}
		pCtl.SendMessage("UseItem");
		
		userData.SaveData();
	}
}
