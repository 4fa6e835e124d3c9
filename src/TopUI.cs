/*
 * The top bar over the stage screens. It shows cash and hearts, either a heart countdown or a max
 * marker, the user name and the current chapter icon. It also opens the purchase, heart charge and
 * options popups. Start loads the popup prefabs and sizes the layout, and Update then calls
 * TimeSetting every frame to refresh the counts. Each opener returns early while a stage popup is
 * pending (parentIdx 2), while Game.bStateChange is set or while Game.popUpCount is above 0.
 */
using UnityEngine;
using System;

public class TopUI : MonoBehaviour {
	public UISprite[] stageIcon;
	
	public NumberMgr Text_GoldNum;
	public NumberMgr Text_MoonNum;
	public UILabel Text_Time;
	public UILabel Text_Stage;
	public UISprite Text_Max;
	
	UnityEngine.Object PurChasePop;
	UnityEngine.Object MoonChargePop;

	public GameObject ChildObject;
	
	TimeSpan HeartRegenTime;
	
	public int parentIdx;
	
	int nowAreaIdx;
	
	
	public UILabel uiLb;
	
	public Transform Icon1;	
	public Transform Icon2;
	public Transform Icon3;
	public Transform Icon4;
	
	public UISprite BG_C;
	
	// Use this for initialization
	void Start () {		
		// The label fills the screen width minus 648 units; a width of 1280 gives 632.
		uiLb.width = (int)(Game.fWidth - 648);
		
		//유저이름 일단 셋팅
		uiLb.text = Game.strUserName;
		
		Game.GoogleIABInit();
		
		// FindChild returns null when no direct child is named ChildObject, and reading gameObject
		// from that null then throws.
		ChildObject = transform.FindChild("ChildObject").gameObject;
		
		PurChasePop = Resources.Load("pjcR/LoadR/PurChasePop");
		MoonChargePop = Resources.Load("pjcR/LoadR/MoonChargePop");

		
		BGSetting();
		
		Text_GoldNum.MakeNumber(10);
		Text_MoonNum.MakeNumber(5);

		// The span is 0 hours, HEARTREGENTIME minutes and 0 seconds; a value of 10 gives a
		// ten-minute regeneration time.
		HeartRegenTime = new TimeSpan(0 ,Game.HEARTREGENTIME,0);
		
		TimeSetting();
		
		nowAreaIdx = Game.GetChapterAble();
		
		transform.name = "StageTop";
		
		SetStageText();
	}
	
	void BGSetting()
	{
		int height = BG_C.height;
		
		BG_C.SetRect(0,0,Game.fWidth,height);

		
		BG_C.transform.localPosition = new Vector3(0,-10,0);
	}
	
	void TimeSetting()
	{
        // The "n0" format groups thousands and shows no decimals, so 12345 appears as 12,345 in a
        // culture that uses commas.
        string strTemp = Game.userData.userInfo.CASH.ToString("n0");
        Text_GoldNum.StringSetting( strTemp, 10);
		
		MoonSetting();
		
		Game.HeartNTimeUpdate();
		
		strTemp = Game.userData.userInfo.HEART.ToString("n0");
		Text_MoonNum.StringSetting( strTemp, 10);
				
		if(Game.userData.userInfo.HEART < Game.userData.HEARTMAX)
		{
			// The remaining time is the regen span minus the time since FINAL_HEART_UPDATE. With
			// 10 minutes and 3:20 elapsed it shows 06:40, and hours are never printed.
			TimeSpan ts = DateTime.Now - Game.userData.userInfo.FINAL_HEART_UPDATE;
			ts = HeartRegenTime - ts;
			Text_Time.text = string.Format("{0:d2}", ts.Minutes) + ":" + string.Format("{0:d2}", ts.Seconds);
			Text_Time.gameObject.SetActive(true);
			Text_Max.gameObject.SetActive(false);
		}		
		else
		{
			Text_Time.gameObject.SetActive(false);
			Text_Max.gameObject.SetActive(true);
		}
	}
	
	void MoonSetting()
	{
	}
	
	// Update is called once per frame
	void Update () {
		TimeSetting();
	}
	
	public void HeartPlusClk()
	{
		if(parentIdx == 2)
		{
			// With parentIdx 2, the grandparent must hold a "Stages(Clone)" child with a
			// StageManager, and the click is ignored while its bGoPopUp is set.
			if(transform.parent.parent.FindChild("Stages(Clone)").GetComponent<StageManager>().bGoPopUp == true)
			{
				return;
			}
		}		
		
		if(Game.bStateChange == true || Game.popUpCount > 0)
		{
			return;
		}

        MoonChargePopManager clone = NGUITools.AddChild(this.gameObject, MoonChargePop as GameObject).GetComponent<MoonChargePopManager>();

        clone.Init();
		
		Game.PlaySE("Eff_Ingame_001");
	}
	
	public void GoldPlusClk()
	{
		if(parentIdx == 2)
		{
			if(transform.parent.parent.FindChild("Stages(Clone)").GetComponent<StageManager>().bGoPopUp == true)
			{
				return;
			}
		}
		
		
		if(Game.bStateChange == true || Game.popUpCount > 0)
		{
			return;
		}

        // The gold and mirror buttons open the same purchase popup.
        PurChasePopManager clone = NGUITools.AddChild(this.gameObject, PurChasePop as GameObject).GetComponent<PurChasePopManager>();

        clone.Init();

		Game.PlaySE("Eff_Ingame_001");
	}
	
	public void MirrorPlusClk()
	{
		if(parentIdx == 2)
		{
			if(transform.parent.parent.FindChild("Stages(Clone)").GetComponent<StageManager>().bGoPopUp == true)
			{
				return;
			}
		}
		
		if(Game.bStateChange == true || Game.popUpCount > 0)
		{
			return;
		}

        PurChasePopManager clone = NGUITools.AddChild(this.gameObject, PurChasePop as GameObject).GetComponent<PurChasePopManager>();

        clone.Init();

		Game.PlaySE("Eff_Ingame_001");
	}
	
	public void OnClickCancel()
	{
		if(parentIdx == 2)
		{
			if(transform.parent.parent.FindChild("Stages(Clone)").GetComponent<StageManager>().bGoPopUp == true)
			{
				return;
			}
		}
		
		if(Game.bStateChange == true || Game.popUpCount > 0)
		{
			return;
		}
		Transform options = NGUITools.AddChild(this.gameObject, Game.OptionPop).transform;
		// The options popup is created under this object and then moved to its parent, so it is
		// centered on the parent's origin.
		options.parent = transform.parent;
		options.localPosition =  Vector3.zero;
		
		TopManager optionPop = options.GetComponent<TopManager>();
		// The int from GetnowPause is cast to POPTYPE, so its values must match that enum's
		// members.
		optionPop.Setting((TopManager.POPTYPE)Game.GetnowPause());
	}
	
	public void OnClickFacebookLogin()
	{
		Game.FacebookCtl.ClickLogin(FacebookControl.LOGIN_STATUS.STAGE);
	}
	
	public void OnClickRequestHeart()
	{
		Game.FacebookCtl.RequestHeart();
	}
	
	public void OnClickMessage()
	{
	}
	
	public void BackButtonClk()
	{
		Transform stageParent = transform.parent.parent;
		if(parentIdx == 2)
		{
			if(transform.parent.parent.FindChild("Stages(Clone)").GetComponent<StageManager>().bGoPopUp == true)
			{
				return;
			}
		}
		
		// Back goes straight to StageManager; only bGoPopUp is checked here, not bStateChange or
		// popUpCount.
		stageParent.FindChild("Stages(Clone)").GetComponent<StageManager>().BackButtonClk();
	}
	
	public void SetStageText()
	{
		for ( int i =0 ; i < stageIcon.Length; i++)
			stageIcon[i].enabled = false;

		// iGameChapter counts from 1, so chapter 1 lights stageIcon[0]; any value outside 1 to
		// stageIcon.Length throws.
		stageIcon[Game.iGameChapter - 1].enabled = true;
	}
}
