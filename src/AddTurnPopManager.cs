/*
 * A popup that offers extra turns for 5 cash. Start counts the popup in Game.popUpCount and picks
 * its explanation text from the current mission kind; OnDestroy undoes the count. With enough
 * cash, OnClickCharge deducts it, sends "SuccessPuchaseRetry" to Game.pCtl and closes the popups.
 * Without enough cash, a yes/no popup calls OpenPurchase back on this object. Closing without
 * paying sends "FailPopSetting" to Game.pCtl after 0.7 seconds.
 */
using UnityEngine;

public class AddTurnPopManager : MonoBehaviour {
	
	public UIPlayAnimation OpenAni;
	public Animation WindowAni;
	public NumberManager chargeSum;
	public UILabel Explain;
	
	public GameObject purchaseBtn;
	
	// Use this for initialization
	void Start () {
		Game.popUpCount++;
		OpenAni.Play(true);
		
		// Mission kinds not listed keep the label's existing text; kinds 13 and 18 share the
		// ADD_TURN9 text with BOSS.
		switch(Game.dat.GetMission().iKind){
		case MISSION_KIND.JEWEL_EATER:
			Explain.text = Game.dat.GetCommonTxt("ADD_TURN6");
			break;
		case MISSION_KIND.ROCK:
			Explain.text = Game.dat.GetCommonTxt("ADD_TURN3");
			break;
		case MISSION_KIND.SKILL_EATER:
			Explain.text = Game.dat.GetCommonTxt("ADD_TURN5");
			break;
		case 13:
		case MISSION_KIND.BOSS:
		case 18:
			Explain.text = Game.dat.GetCommonTxt("ADD_TURN9");
			break;
		case MISSION_KIND.CLUE:
			Explain.text = Game.dat.GetCommonTxt("ADD_TURN7");
			break;
		case MISSION_KIND.FISH:
			Explain.text = Game.dat.GetCommonTxt("ADD_TURN4");
			break;
		case MISSION_KIND.MONSTER:
			Explain.text = Game.dat.GetCommonTxt("ADD_TURN8");
			break;
		}
		
		Explain.MakePixelPerfect();
		chargeSum.StringSetting("5", 2);
	}
	
	void OnDestroy(){
		int num = Game.popUpCount - 1;
		Game.popUpCount = num;
		if(num < 0) Game.popUpCount = 0;
	}
	
	public void CloseClk(){
		Invoke("FailPopSetting", 0.7f);
		CloseSE();
	}
	
	public void CloseSE(){
		Game.PlaySE("Eff_Ingame_001");
		WindowAni.enabled = true;
		WindowAni.Play("WindowOut");
		
		DestroyObject(this.gameObject, 0.7f);
	}
	
	public void Close(){
		DestroyObject(this.gameObject);
	}
	
	public void OnClickCharge(){
		// Set first so that the not-enough-cash popup can call OpenPurchase on this popup.
		Game.PopupCallObj = this;
		if(Game.userData.userInfo.CASH >= 5){
			Game.userData.userInfo.CASH -= 5;
			Game.pCtl.SendMessage("SuccessPuchaseRetry", purchaseBtn.transform.position);
			Game.PopupCallObj.Invoke("CloseSE", 0);
			Game.PopUpAllClose();
		} else {
			Game.purchaseItemIndex = 11;
			Game.PopUpSetting(PopUpManager.POPMESSAGE.CHARGE_NOTENOUGH, PopUpManager.POPTYPE.YESNO, Game.PopupCallObj, "OpenPurchase");
		}
	}
	
	void FailPopSetting(){
		Game.pCtl.SendMessage("FailPopSetting");
	}
	
	void OpenPurchase(){
		Game.PopUpClose();
		// The purchase popup is added as a sibling under this popup's parent, after the current
		// popup has been closed.
		PurChasePopManager SetCtl = NGUITools.AddChild(transform.parent.gameObject, Resources.Load("pjcR/LoadR/PurChasePop") as GameObject).GetComponent<PurChasePopManager>();
		SetCtl.Init();
		
		Game.PlaySE("Eff_Ingame_001");
	}
	
	// Update is called once per frame
	void Update () {	
	}
}
