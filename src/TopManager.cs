/*
 * Drives the options popup. Setting(type) turns on the object for that type, copies Game.soundBG
 * and Game.soundSE into the sliders, places the audio rows, plays the open animation and fills in
 * the labels and icons. The slider callbacks write the sound values back to Game, storing zero
 * below a small threshold. Each close action sets a flag and plays "WindowOut". Update then waits
 * until the animation stops before it runs the matching step: save the preferences and destroy,
 * return to the stage, or restart. Start and OnDestroy keep Game.popUpCount in step with open
 * popups.
 */
using UnityEngine;
using Facebook;
using System;

/// <summary>
/// 팝업 관련 이벤트 관리자
/// </summary>
public class TopManager : MonoBehaviour
{
    // 팝업 타입,, 
    public enum POPTYPE
    {
        /// <summary>
        /// GAME and STAGE are cast to int to index typeObjects; MAX is a count and not a popup type
        /// to pass in.
        /// </summary>
        GAME,
        STAGE,
        
        MAX,
    }

    //TYPE 관련 오브젝트
    public UISlider BGSlider;
    public UISlider SESlider;

    public UISprite PushBtn;
    public UISprite PushBtnText;
    public UILabel LoginOnOff;

    //Animation
    public Animation WindowAni;

    /// <summary>
    /// Indexed by (int)POPTYPE in Setting, so it needs at least an entry for GAME and one for
    /// STAGE.
    /// </summary>
    public GameObject[] typeObjects;

    //Text
    public UILabel Title;
    public UILabel lblSound_Bgm;					//배경음 문구
    public UILabel lblSound_Eff;					//효과음 문구

    public UISprite Bgm_On, Bgm_Off;
    public UISprite SE_On, SE_Off;

    //팝창 시작과 종료 bool
    private bool b_First = true;
    /// <summary>
    /// b_CloseWindow, b_Exit and b_Retry each select which step Update runs once WindowOut has
    /// finished playing.
    /// </summary>
    private bool b_CloseWindow;
    private bool b_Exit;
    private bool b_Retry;

    /// <summary>
    /// A slider value below this is stored as an exact 0; for example 0.03 turns sound off and
    /// shows the Off icon, while the bar still shows 0.03.
    /// </summary>
    const float SOUNDOFFVALUE = 0.05f;

    //bar
    public UISprite BgmBar;						//배경음 값
    public UISprite SeBar;						//효과음 값

    public UITexture BackTexture;
    public UnityEngine.Transform BGMObj;
    public UnityEngine.Transform EFFObj;

    /// <summary>
    /// Resets b_First, so the first SEChangerValue call after each Setting is ignored.
    /// </summary>
    public void Setting(POPTYPE _type)
    {
        //시작사운드 방지용 변수
        b_First = true;

        //팝업창 타입의 오브젝트 On
        typeObjects[(int)_type].SetActive(true);

        //슬라이터 포지션
        BGSlider.value = Game.soundBG;
        SESlider.value = Game.soundSE;

        // STAGE sets the login label and places the rows higher (-50 and -156.8) than GAME does
        // (-156.8 and -265). Any other type plays no sound and leaves the rows where they were.
        if (_type == POPTYPE.STAGE)
        {
            Game.PlaySE("Eff_Ingame_001");//팝업창 사운드
            LoginOnOff.text = FB.IsLoggedIn == true? Game.dat.GetCommonTxt("OPTION_FACEBOOK_LOGOUT") : Game.dat.GetCommonTxt("OPTION_FACEBOOK_LOGIN");
            BGMObj.localPosition = new Vector3(-5f, -50f, 0f);
            EFFObj.localPosition = new Vector3(-5f, -156.8f, 0f);
        }
        else if (_type == POPTYPE.GAME)
        {
            Game.PlaySE("Eff_Ingame_001");//팝업창 사운드
            BGMObj.localPosition = new Vector3(-5f, -156.8f, 0f);
            EFFObj.localPosition = new Vector3(-5f, -265f, 0f);

        }

        //팝업창 애님 시작
        WindowAni.Play("WindowAni");

        //bar 값 초기자
        BgmBar.fillAmount = BGSlider.value;
        SeBar.fillAmount = SESlider.value;

        //팝업창 텍스트
        Title.text = Game.dat.GetCommonTxt("OPTION_TITLE");
        lblSound_Bgm.text = Game.dat.GetCommonTxt("SOUND_BGM");
        lblSound_Eff.text = Game.dat.GetCommonTxt("SOUND_EFF");

        SetBgmOnOffIcon();
        SetSEOnOffIcon();
        
    }

    /// <summary>
    /// 배경음 변경
    /// </summary>
    public void BGChangeValue()
    {
        if (BGSlider.value < SOUNDOFFVALUE )
            Game.soundBG = 0f;
        else
            Game.soundBG = BGSlider.value;
        // Applies the new volume at once to the background track that is playing.
        Game.NowBG.volume = Game.soundBG;

        //bar 값 초기자
        BgmBar.fillAmount = BGSlider.value;

        //on/off icon 값 초기자
        SetBgmOnOffIcon();
        
    }

    /// <summary>
    /// 효과음 변경
    /// </summary>
    private bool b_SeSoundChanged;
    /// <summary>
    /// Plays no sound itself; it sets b_SeSoundChanged, so Update plays one preview when the touch
    /// is released.
    /// </summary>
    public void SEChangerValue()
    {
        // The slider calls this once when it starts, after Setting; that first call is skipped so
        // it changes nothing and plays no preview sound.
        if (b_First)
        {
            b_First = false;
            return;
        }

        if (SESlider.value < SOUNDOFFVALUE)
            Game.soundSE = 0f;
        else
            Game.soundSE = SESlider.value;
        b_SeSoundChanged = true;

        //bar 값 초기자
        SeBar.fillAmount = SESlider.value;

        //on/off icon 값 초기자
        SetSEOnOffIcon();
        
    }

    /// <summary>
    /// 해당 값에 따라 아이콘 변경
    /// </summary>
    private void SetSEOnOffIcon()
    {
        // The exact-zero test works because the SOUNDOFFVALUE clamp stores 0 for low values; the
        // activeSelf checks call SetActive only when the state changes.
        if (Game.soundSE == 0f)
        {
            if (SE_On.gameObject.activeSelf)
            {
                SE_On.gameObject.SetActive(false);
            }
            if (!SE_Off.gameObject.activeSelf)
            {
                SE_Off.gameObject.SetActive(true);
            }
        }
        else
        {
            if (!SE_On.gameObject.activeSelf)
            {
                SE_On.gameObject.SetActive(true);
            }
            if (SE_Off.gameObject.activeSelf)
            {
                SE_Off.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 해당 값에 따라 아이콘 변경
    /// </summary>
    private void SetBgmOnOffIcon()
    {
        if (Game.soundBG == 0f)
        {
            if (Bgm_On.gameObject.activeSelf)
            {
                Bgm_On.gameObject.SetActive(false);
            }
            if (!Bgm_Off.gameObject.activeSelf)
            {
                Bgm_Off.gameObject.SetActive(true);
            }
        }
        else
        {
            if (!Bgm_On.gameObject.activeSelf)
            {
                Bgm_On.gameObject.SetActive(true);
            }
            if (Bgm_Off.gameObject.activeSelf)
            {
                Bgm_Off.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 진동 버튼 클릭
    /// </summary>
    public void OnClickVib()
    {
        // The new value is written to PlayerPrefs only when RemoveProcess runs.
        Game.bVib = !Game.bVib;
    }

    /// <summary>
    /// 지역 선택 클릭
    /// </summary>
    public void AreaSelectClk()
    {
        // Changes state and destroys the popup at once, with no out animation and without writing
        // the sound preferences.
        Game.gameState = GameState.AREA;
        Game.bStateChange = true;
        DestroyObject(gameObject);


    }

    /// <summary>
    /// 튜토리얼 버튼 클릭
    /// </summary>
    public void TutoClk()
    {
        Game.PlaySE("Eff_Stage_007");
        Transform tutoPop =
        NGUITools.AddChild(gameObject, Resources.Load("pjcR/Controller/TutoPop") as GameObject).transform;
        // Reparenting moves the tutorial popup out from under this popup, so destroying this one
        // does not take it along.
        tutoPop.parent = transform.parent;
    }

    /// <summary>
    /// 다시 시작 버튼 클릭
    /// </summary>
    public void RetryClk()
    {
        Game.PlaySE("Eff_Chapter_001");
        Game.HeartNTimeUpdate();
        // With no hearts left, no retry happens: the max-heart purchase popup opens when HEARTMAX
        // is below 15, otherwise a not-enough message is shown.
        if (Game.userData.userInfo.HEART < 1)
        {
            // 하트가 부족 할 때
            // 하트최대치 체크
            if (Game.userData.HEARTMAX < 15)
            {
                // 세이브 데이터 HEARTMAX 가 15 가 될 수 있는 초기 단계
                NGUITools.AddChild(Game.uiRoot, Resources.Load("Pop_up/PurchaseHeartMaxPopUp") as GameObject);
            }
            else
            {
                // 하트 구입
                // 15 가 가능 하나 15개가 안되는 겨우.
                Game.PopUpSetting(PopUpManager.POPMESSAGE.NOTENOUGHMOON, PopUpManager.POPTYPE.OK); 
            }


        }
        else
        {
            // When hearts are full, the time is stamped before one is spent; for example HEART 5
            // of HEARTMAX 5 records the time and then drops to 4. Below the maximum, the earlier
            // stamp is kept.
            if (Game.userData.userInfo.HEART == Game.userData.HEARTMAX)
            {
                Game.userData.userInfo.FINAL_HEART_UPDATE = System.DateTime.Now;
            }

            // The heart is spent and saved here, but the restart message is sent from Update only
            // after WindowOut stops.
            Game.userData.userInfo.HEART -= 1;
            RetryProcess();
            Game.userData.SaveData();
        }
    }

    /// <summary>
    /// 창 닫기
    /// </summary>
    public void RetryProcess()
    {
        b_Retry = true;
        WindowAni.Play("WindowOut");
    }

    //설정창 닫기
    public void RemoveGameWindow()
    {
        Game.PlaySE("Eff_Stage_007");
        b_CloseWindow = true;
        WindowAni.Play("WindowOut");
    }    



    //설정창 닫기
    public void RemoveWindow()
    {
        Game.PlaySE("Eff_Ingame_001");
        b_CloseWindow = true;
        WindowAni.Play("WindowOut");
    }    
    private void RemoveProcess()
    {
        // Only in GAME state is the game controller told to close its options. The preferences are
        // written in every state.
        if (Game.gameState == GameState.GAME)
        {
            Game.pCtl.SendMessage("OptionClose");   //게임 옵션창 닫기 SENDMESSAGE
        }

        PlayerPrefs.SetFloat("SOUNDBG", Game.soundBG);
        PlayerPrefs.SetFloat("SOUNDSE", Game.soundSE);
        PlayerPrefs.SetInt("VIB", Game.bVib ? 1 : 0);
        PlayerPrefs.Save();

        DestroyObject(gameObject);
    }

    /// <summary>
    /// 게임 종료 버튼
    /// </summary>
    public void ExitGame()
    {
        Game.PlaySE("Eff_Stage_007");
        // Choosing yes on the confirmation popup calls ExitWindow by name on this object.
        Game.PopUpSetting(PopUpManager.POPMESSAGE.REALEXIT, PopUpManager.POPTYPE.YESNO, this, "ExitWindow");

    }
    public void ExitWindow()
    {
        b_Exit = true;
        Game.PopUpClose();
        WindowAni.Play("WindowOut");
    }

    private void ExitProcess()
    {
        // Returns to the stage scene through the shared state-change flag.
        Game.gameState = GameState.STAGE;
        Game.bStateChange = true;
        DestroyObject(gameObject);
    }

    public void OnClickFacebook()
    {
        // 페이스북 로그인 / 로그 아웃 구분
        if (FB.IsLoggedIn)
            Game.FacebookCtl.ClickLogout();
        else
            Game.FacebookCtl.ClickLogin(FacebookControl.LOGIN_STATUS.OPTION);
    }

    public void OnClickFacebookInvite()
    {
        // When not logged in, the click does nothing.
        if(FB.IsLoggedIn)
        {
            Game.FacebookCtl.ClickInvite();
        }
    }

    public void OnClickDataSave()        //구글 연동
    {
        Game.PopUpSetting(Game.dat.GetCommonTxt("DATA_SAVE"), PopUpManager.POPTYPE.YESNO, this, "DataSave");
    }
    
    void DataSave()
    {
        Game.PopUpClose();
        // Sets the shared instance's callback, replacing any set earlier (such as TitleManager's),
        // so the save result is handled here.
        GooglePlayManager.Instance.OnNetProcessCallback = OnNetProcessDelegate;
        MonoBehaviourSingleton<GooglePlayIndicators>.Instance.Show();
        GooglePlayManager.Instance.GoogleLoadAndSaved(Game.filename, true);
    }

        private void OnNetProcessDelegate(GoogleNetMassage result)
    {
        // Any result other than SUCCESS shows the network error message.
        switch(result)
        {
            case GoogleNetMassage.SUCCESS:
            {
                Game.PopUpSetting(Game.dat.GetCommonTxt("DATA_SAVE_SUCCESS"), PopUpManager.POPTYPE.OK);
                return;
            }
            default:
            {
                Game.PopUpSetting(Game.dat.GetCommonTxt("NET_ERROR"), PopUpManager.POPTYPE.OK);
                return;
            }
        }
    }


    public void OnClickDataLoad()
    {
    }


    // Use this for initialization
    void Start()
    {
        // Counts this popup as open. BackTexture is hidden on the title screen and during play.
        Game.popUpCount++;

        if (Game.gameState == GameState.TITLE || Game.gameState == GameState.GAME)
        {
            BackTexture.enabled = false;
        }
    }

    void OnDestroy()
    {
        Game.popUpCount--;
        // The clamp keeps the count at zero or above even if destroys outnumber starts.
        if (Game.popUpCount < 0)
            Game.popUpCount = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // Plays one preview for each slider change, at touch release, at the new effect volume.
        if (b_SeSoundChanged && Game.GetTouchUp())
        {
            AudioObject preview = AudioController.Play("Eff_Ingame_000");
            preview.volume = Game.soundSE;
            b_SeSoundChanged = false;
        }

        // Each of these three checks waits for WindowOut to finish, then runs its step and clears
        // its flag.
        if (b_CloseWindow && WindowAni.isPlaying == false)
        {
            RemoveProcess();
            b_CloseWindow = false;
        }

        if (b_Exit && WindowAni.isPlaying == false)
        {
            ExitProcess();
            b_Exit = false;
        }

        if (b_Retry && WindowAni.isPlaying == false)
        {
            // Tells the game controller to restart; the heart was already spent in RetryClk.
            Game.pCtl.SendMessage("SetReStart");
            DestroyObject(gameObject);
            b_Retry = false;
        }
    }
}
