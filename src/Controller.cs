/*
 * Runs app start-up and every screen change through a timed black fade. Awake fills shared state
 * on the static Game class, reads the country code through Android telephony, builds the loading
 * screen, sound, indicator and service singletons, then shows the first screen. Update drives a
 * fade state machine on Game.screenFade: a set Game.bStateChange in FADE_END starts a fade-out,
 * StateChange swaps the screen controller at full black, and the fade-in then re-enables camera
 * events or, when the loading screen is up in the GAME state, creates the match controller. OnGUI
 * paints the overlay at the current alpha.
 */
using System;
using UnityEngine;


public class Controller : MonoBehaviour {
	
	public string		version;		// 버전 정보

	/// <summary>
	/// Divides Time.deltaTime in the fade steps; at 1.0 the alpha moves by deltaTime per frame, so
	/// a full fade takes about one second, roughly 60 frames at 0.0167 s each.
	/// </summary>
	float			fFadeInOutTime = 1.0f;				// 화면 Fade Time
	/// <summary>
	/// Doubles as the overlay alpha; Clamp01 keeps it within 0 to 1.
	/// </summary>
	float			fFadePlayTime;                     // 화면 Fade 진행시간	
	bool            bFadeDraw = false;       // 화면 Fade 그리기

	private Texture2D    m_FadeTexture;
	private GUIStyle     m_BackgroundStyle = new GUIStyle();    // Style for background tiling
	private Color        m_CurrentScreenOverlayColor = new Color( 0f, 0f, 0f, 0f );
	/// <summary>
	/// GUI.depth draws lower values on top, so -1000 puts the overlay above other OnGUI output.
	/// </summary>
	private int			 m_FadeGUIDepth = -1000;

	// Use this for initialization
	void Awake () 
	{
		Game.strVersion = version;
		
		// Keeps the display from dimming or sleeping while the game runs.
		Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;

		// 국가 코드 가져오기
		// The telephony manager has no public constructor: it is the activity's "phone" system service.
		AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject telephonyManager = activity.Call<AndroidJavaObject>("getSystemService", "phone");
		// Only the network code is kept, lower-cased and trimmed; DataLoad compares it with "kr"
		// to pick Korean or English text, so it must be set before DataLoad is built.
		string networkCountryIso = telephonyManager.Call<string>("getNetworkCountryIso"); 
		string simCountryIso = telephonyManager.Call<string>("getSimCountryIso"); 
		Game.countryISO = networkCountryIso.ToLower().Trim();
		Debug.Log("networkCountryIso : " + networkCountryIso +", simCountryIso : " + simCountryIso);

		// Fade
		m_FadeTexture = new Texture2D( 1, 1 );
		m_BackgroundStyle.normal.background = m_FadeTexture;
		// Starting at FADE_END makes Update idle until a state change is requested.
		Game.screenFade = SCREEN_FADE.FADE_END;
		Game.bLoadingPage = false;
		
		Game.InitGame();
		// StateChange below reads this to create the title controller.
		Game.gameState = GameState.TITLE;

		// 로딩화면
		Game.loadingCtl = ((GameObject)Instantiate(Resources.Load("Loading/LoadingCtl"))).GetComponent<LoadingControl>();
		// Must exist before StateChange runs, since StateChange calls SetActive on it
		// unconditionally.
		Game.loadingCtl.transform.parent = Game.uiRoot.transform;
		Game.loadingCtl.transform.localScale = new Vector3(1,1,1);
		Game.loadingCtl.gameObject.SetActive(false);
		
		// Sound
		((GameObject)Instantiate(Resources.Load("Sound/AudioController"))).transform.parent = transform;

		// Pop_up/Indicators	// 패키지 연동 인디게이터
		GameObject indicators = NGUITools.AddChild(Game.uiRoot, Resources.Load("Pop_up/Indicators") as GameObject);
		// Zero scale keeps the indicator object active but invisible.
		indicators.transform.localScale = Vector3.zero;

		// 첫상태로 만들기
		StateChange();

		// Camera, UnityAds
		MonoBehaviourSingleton<CameraManager>.Instance.CreateInstance();
		MonoBehaviourSingleton<UnityAdsManager>.Instance.CreateInstance();
		MonoBehaviourSingleton<AdColonyManager>.Instance.CreateInstance();
		MonoBehaviourSingleton<ChartboostManager>.Instance.CreateInstance();
	}

	/// <summary>
	/// Sends Control_Destroy to the current screen controller, frees unused assets, then creates
	/// the controller for Game.gameState and parents it under this object. The GAME state instead
	/// shows the loading screen with a random tip and leaves the controller to FadeIn. Called from
	/// FadeOut once the screen is fully black, so the swap is not seen.
	/// </summary>
	void StateChange()
	{
		bool bPCtlParent = true;			// Controller_Destroy 제어
		
		// 현재 있는 Controller_Destroy 함수 호출
		if (Game.pCtl != null)
		{
			// SendMessage looks for a Control_Destroy method on the old controller's components.
			Game.pCtl.SendMessage("Control_Destroy");

			// 화면전환시 메모리 사용 최적화
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
		}
		
		// 로딩화면
		Game.loadingCtl.gameObject.SetActive(false);
		// 새로운 controller 출력
		switch (Game.gameState)
		{
		case GameState.TITLE:
			// Screens made with NGUITools.AddChild start under uiRoot and are moved under this
			// object at the end; AREA and EPISODE are instantiated at the root first.
			Game.pCtl = NGUITools.AddChild(Game.uiRoot, (Resources.Load("pjcR/Controller/Title") as GameObject));
			break;
		case GameState.IDCREATE:
			Game.pCtl = NGUITools.AddChild(Game.uiRoot, (Resources.Load("pjcR/Controller/IDCreate") as GameObject));
			break;
		case GameState.AREA:
			Game.pCtl = (GameObject)Instantiate(Resources.Load("pjcR/Controller/TempArea") as GameObject);
			break;
		case GameState.STAGE:
			Game.pCtl = NGUITools.AddChild(Game.uiRoot, (Resources.Load("pjcR/Controller/Stages") as GameObject));
			
			break;
		case GameState.GAME:
			Game.loadingCtl.gameObject.SetActive(true);
			// Random.Range with ints excludes the upper bound, so this picks tip 1 to 5.
			Game.loadingCtl.SetLoadingControl(UnityEngine.Random.Range(0, 5) + 1);

			// No new controller exists yet, so the reparenting step is skipped; FadeIn creates the
			// match controller once the fade-in ends.
			bPCtlParent = false;
			break;
		case GameState.EPISODE:
			Game.pCtl = (GameObject)Instantiate(Resources.Load("pjcR/Episode/EpisodeManager") as GameObject);
			break;
		default:
			// Unknown states return before reparenting, leaving Game.pCtl unchanged.
			return;
		}

		if (bPCtlParent)
		{
			Game.pCtl.transform.parent = gameObject.transform;
		}
	}
	
	void GameExit()
	{
		Application.Quit();
	}


	/// <summary>
	/// Raises the alpha each frame; at full black it marks FADE_OUT_END and, if a change is
	/// pending, builds the next screen, after which Update switches to FADE_IN on the next frame.
	/// </summary>
	void FadeOut()
	{	
		fFadePlayTime = Mathf.Clamp01( fFadePlayTime + Time.deltaTime / fFadeInOutTime );
		
		if( fFadePlayTime >= fFadeInOutTime )
		{
			fFadePlayTime = fFadeInOutTime;
			Game.screenFade = SCREEN_FADE.FADE_OUT_END;

			if (Game.bStateChange)
			{
				StateChange();
			}
		}
		
		m_CurrentScreenOverlayColor.a = fFadePlayTime;
	}

	/// <summary>
	/// Lowers the alpha; once clear, the loading screen decides the ending: hidden means the change
	/// is done and camera events return, shown in GAME means the match controller is created under
	/// this object.
	/// </summary>
	void FadeIn()
	{
		fFadePlayTime = Mathf.Clamp01( fFadePlayTime - Time.deltaTime / fFadeInOutTime );
		
		if( fFadePlayTime <= 0.0f )
		{
			fFadePlayTime = 0.0f;
			Game.screenFade = SCREEN_FADE.FADE_IN_END;

			if (Game.loadingCtl.gameObject.activeSelf == false)
			{
				Game.CameraEventOn();
				Game.screenFade = SCREEN_FADE.FADE_END;
			}
			else if (Game.gameState == GameState.GAME)
			{
				Game.pCtl = (GameObject)Instantiate(Resources.Load("Play/3MatchCtl") as GameObject);
				Game.pCtl.transform.parent = gameObject.transform;
			}
		}
		
		m_CurrentScreenOverlayColor.a = fFadePlayTime;
	}

	/// <summary>
	/// The fade states advance from FADE_END to FADE_OUT, FADE_OUT_END, FADE_IN and then
	/// FADE_IN_END or FADE_END.
	/// </summary>
	void Update()
	{

		// 안드로이드 백버튼 처리
		if ( Application.platform == RuntimePlatform.Android &&
		    Game.popUpCount == 0 &&	Input.GetKey(KeyCode.Escape))
		{
			// Only when no pop-up is open; the pop-up is given this component and the name
			// GameExit to call.
			Game.PopUpSetting(PopUpManager.POPMESSAGE.GAMEEXIT, PopUpManager.POPTYPE.YESNO, this, "GameExit");
		}

		switch (Game.screenFade)
		{
			case SCREEN_FADE.FADE_OUT:
				bFadeDraw = true;
				FadeOut();
				break;
			case SCREEN_FADE.FADE_OUT_END:
				if (Game.bStateChange)
				{
					Game.screenFade = SCREEN_FADE.FADE_IN;
					// Cleared here, after StateChange has run in FadeOut, so the next FADE_END
					// does not start another transition.
					Game.bStateChange = false;
				}
				break;
			case SCREEN_FADE.FADE_IN:
				bFadeDraw = true;
				FadeIn();
				break;
			case SCREEN_FADE.FADE_END:
				bFadeDraw = false;

				if (Game.bStateChange)
				{
					// Camera events are turned off for the whole transition; FadeIn turns them
					// back on when it ends without the loading screen.
					Game.CameraEventOff();
					Game.screenFade = SCREEN_FADE.FADE_OUT;
					
					// Restarts the alpha from zero for the new fade-out.
					fFadePlayTime = 0;
					
				}
				break;
		}		
	}
	
	void OnGUI()
	{
		// bFadeDraw is set during fades and cleared only in FADE_END, so the overlay stays drawn
		// through FADE_OUT_END and FADE_IN_END.
		if (!bFadeDraw)
		{
			return;
		}
		
		// The single pixel takes the current colour and Apply uploads it each frame, so the style
		// background shows the latest alpha.
		m_FadeTexture.SetPixel( 0, 0, m_CurrentScreenOverlayColor );
		m_FadeTexture.Apply();
		
		GUI.depth = m_FadeGUIDepth;
		
		// Starts 10 pixels off-screen so the top and left edges are fully covered.
		GUI.Label( new Rect( -10.0f, -10.0f, Screen.width + 10, Screen.height + 10 ), m_FadeTexture, m_BackgroundStyle );
	}
}
