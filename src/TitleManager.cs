using UnityEngine;

/// <summary>
/// 타이틀 스크린 이벤트 관리자
/// </summary>
public class TitleManager : MonoBehaviour {

	public GameObject titleTxt;
	public BoxCollider gameStart;
	public GameObject touchToStart;
    public GameObject pleaseWait;
    public GameObject gooleDataLoad;

    //타이블 터치 체커
	private bool ClkChecker;

	private int _Gold;

    public UILabel lbVersion;

    //터치 활성 여부
    private bool bAnimation = false;

    /// <summary>
    /// 버튼 세팅
    /// </summary>
	void Awake () {
        // 버전 표시 라벨
        lbVersion.gameObject.transform.localPosition = new Vector3(10f - Game.fWidth2, Game.fHeight2 - 10f);
        //타이틀 스크린 진입점
        gameStart.enabled = false;
		//버튼 비활성화
		touchToStart.SetActive(false);
        pleaseWait.SetActive(true);
        gooleDataLoad.SetActive(false);
        // 기본 세이브 데이터 로드
        Game.userData.LoadData();
    }

    /// <summary>
    /// 게임구동 버튼
    /// </summary>
 	public void OnBtnGameStart()
    {
        // Start is ignored until sign-in succeeds, so the fade and stage load cannot begin without
        // a login.
        if (!Game.bLoginOk)
            return;
        
        // This latch is never reset here, so repeated taps start the fade-out and achievement load
        // only once.
        if (ClkChecker)
            return;
	
		ClkChecker = true;
        //구글 upd
		Game.userData.LoadAchievement();
        // 씬 종료 이펙트(페이트 아웃)
        Game.screenFade = SCREEN_FADE.FADE_OUT;
		// Camera input is switched off with the fade so no other touch can act while the scene is
		// leaving.
		Game.CameraEventOff();
	}

	public void OnBtnFacebook()
    {
	}


    /// <summary>
    /// 스테이지 정보 가져오는 함수,,,,
    /// </summary>
	public void GetChapterInfo()
    {
		Game.iGameChapter = Game.GetChapterAble();
        // On the final chapter the stage resumes after the last one cleared, unless that stage is
        // the last in the map data.
        if (Game.iGameChapter == Game.userData.userInfo.FINAL_CHAPTER)
        {
            // When the final stage index equals the map count there is no next stage, so the
            // player stays on it.
            if (Game.GetStageIdx(Game.userData.userInfo.FINAL_STAGE) == Game.dat.MapData.Count)
            {
                Game.iGameStage = Game.GetStageIdx(Game.userData.userInfo.FINAL_STAGE);
            }
            else
            {
                // Example: a final stage index of 4 with 10 maps resumes at stage 5.
                Game.iGameStage = Game.GetStageIdx(Game.userData.userInfo.FINAL_STAGE) + 1;
            }

        }
        ToStageScene();
    }

    /// <summary>
    /// 게임 세이브 데이터 정보를 통해 씬 컨트롤
    /// </summary>
    private void ToAreaScene()
    {
        Game.gameState = GameState.AREA;
        Game.bStateChange = true;

    }

    private void ToStageScene()
    {
        // An episode title screen is shown before the stage when one is due for the chosen
        // chapter.
        if (Game.CheckEpisodeTitle())
        {
            Game.gameState = GameState.EPISODE;
        }
        else
        {
            Game.gameState = GameState.STAGE;
        }
       
        Game.bStateChange = true;
    }
    /// <summary>
    /// 게임 오브젝트 파괴
    /// </summary>
	private void Control_Destroy() {
		Destroy(gameObject);
	}

	private void Start() {
        // 버전 표시 라벨
        lbVersion.text = Game.strVersion;

		Game.PlayBGM("Bgm_Chapter_000");
        // This is set before sign-in starts, so code running during login already sees this value.
        Game.OSType = 1;
        // 구글 로그인
        GooglePlayManager.Instance.OnNetProcessCallback = OnNetProcessDelegate;
        GooglePlayManager.Instance.GoogleLogin();


		AdColony.IsVideoAvailable(MonoBehaviourSingleton<AdColonyManager>.Instance.zoneString);
	}

    /// <summary>
    /// 루프 업데이트 함수
    /// 타이틀 효과 문구가 재생 완료 시 이 부분으로 와서 일정 작업 수행 후 게임 시작 이펙트 진입
    /// </summary>
    private void Update ()
    {
        // Both the title animation and sign-in must have finished before start and the load button
        // appear; this runs every frame once both hold.
        if (Game.bLoginOk && bAnimation)
        {
            gameStart.enabled = true;
            touchToStart.SetActive(true);
            pleaseWait.SetActive(false);
            gooleDataLoad.SetActive(true);
        }

		switch (Game.screenFade)
        {
        // The loading screen is shown under full black, then the fade back in begins; the loading
        // image is picked from 1 to 5.
        case SCREEN_FADE.FADE_OUT_END:
			Game.loadingCtl.gameObject.SetActive(true);
            Game.loadingCtl.SetLoadingControl(Random.Range(0, 5) + 1);
			Game.screenFade = SCREEN_FADE.FADE_IN;
			break;
		// The stage is chosen only after the fade-in ends, and the state moves to FADE_END so this
		// runs once.
		case SCREEN_FADE.FADE_IN_END:
			Game.screenFade = SCREEN_FADE.FADE_END;
			GetChapterInfo();
			break;
		}
    }

    /// <summary>
    /// 타이틀 연출 완료 이벤트
    /// </summary>
	private void TitleAniEnd()
    {
        bAnimation = true;
		titleTxt.SetActive(true);
		// The title text sits 50 units above the bottom edge of the screen.
		titleTxt.transform.localPosition = new Vector3(0, 50 - Game.fHeight2);
    }

    public void OnClickFileDelete()
    {
        FileManager.instance.DeleteData();
    }

    public void OnGogleLoadBtn()
    {
        if (Game.bLoginOk)
        {
            // Loading asks first; "DataLoad" is the method the popup calls on a yes.
            Game.PopUpSetting(Game.dat.GetCommonTxt("DATA_LOAD"), PopUpManager.POPTYPE.YESNO, this, "DataLoad");
        }

    }
    public void OnGogleSaveBtn()
    {
        if (Game.bLoginOk)
        {
        }
    }

    void DataLoad()
    {
        Game.PopUpClose();
        MonoBehaviourSingleton<GooglePlayIndicators>.Instance.Show();
        // False selects load; the options window passes true to save through the same call.
        GooglePlayManager.Instance.GoogleLoadAndSaved(Game.filename, false);

    }

    /// <summary>
    /// Any result other than the two named ones is shown as a network error.
    /// </summary>
    private void OnNetProcessDelegate(GoogleNetMassage result)
    {
        switch (result)
        {
            case GoogleNetMassage.NOT_LOAD_DATA:
                Game.PopUpSetting(Game.dat.GetCommonTxt("NOT_LOAD_DATA"), PopUpManager.POPTYPE.OK);
                break;
            case GoogleNetMassage.SUCCESS:
                Game.PopUpSetting(Game.dat.GetCommonTxt("DATA_LOAD_SUCCESS"), PopUpManager.POPTYPE.OK);
                break;
            default:
                Game.PopUpSetting(Game.dat.GetCommonTxt("NET_ERROR"), PopUpManager.POPTYPE.OK);
                break;
        }
    }
}
