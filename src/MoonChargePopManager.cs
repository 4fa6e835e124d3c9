/*
 * Heart purchase popup offering 1, 3 or 5 hearts at 5 cash each; the three click handlers pass the
 * count to OnClickCharge. Without enough cash it offers the cash purchase popup through
 * OpenPurchase. Start and OnDestroy maintain Game.popUpCount, clamped at zero.
 */
using UnityEngine;

public class MoonChargePopManager : MonoBehaviour
{
    public UIPlayAnimation OpenAni;
    public Animation WindowAni;

    public UILabel Title;
    public UILabel Explain;

    public NumberManager[] chargeSum;
    public UILabel[] chargeNum;
    
    public void CloseClk()
    {
                
    }

    /// <summary>
    /// Plays the closing animation and destroys the popup 0.7 seconds later.
    /// </summary>
    public void CloseSE()
    {
        Game.PlaySE("Eff_Ingame_001");
        WindowAni.enabled = true;
        WindowAni.Play("WindowOut");
        DestroyObject(this.gameObject, 0.7f);
    }

    



    public void Close()
    {
        DestroyObject(this.gameObject);
    }

    public void Init()
    {
        OpenAni.Play(true);

        // The displayed prices 5, 15 and 25 match the num × 5 cost charged in OnClickCharge for 1,
        // 3 and 5 hearts.
        chargeSum[0].StringSetting("5",2);
        chargeSum[1].StringSetting("15", 2);
        chargeSum[2].StringSetting("25", 2);

        chargeNum[0].text = "x1 " + Game.dat.GetCommonTxt("HEART_PUCHASE");
        chargeNum[1].text = "x3 " + Game.dat.GetCommonTxt("HEART_PUCHASE");
        chargeNum[2].text = "x5 " + Game.dat.GetCommonTxt("HEART_PUCHASE");

        Title.text = Game.dat.GetCommonTxt("MOON_POPUP_TITLE");
        Explain.text = Game.dat.GetCommonTxt("MOON_POPUP_EXPLAIN");
    }

    public void OnClickRequest()
    {

    }

    public void OnClickCharge1()
    {
        OnClickCharge(1);
    }

    public void OnClickCharge2()
    {
        OnClickCharge(3);
    }

    public void OnClickCharge3()
    {
        OnClickCharge(5);
    }

    public void OnClickCharge(int num)
    {
        Game.PopupCallObj = this;
        // Cost is 5 cash per heart: buying 3 needs 15, so with 20 cash the player keeps 5 and
        // gains 3 hearts.
        if(Game.userData.userInfo.CASH >= num*5)
        {
            Game.userData.userInfo.CASH -= (num * 5);
            Game.userData.userInfo.HEART += num;
            Game.PopUpSetting(PopUpManager.POPMESSAGE.CHARGE_SUCCESS, PopUpManager.POPTYPE.OK);
            if (Game.gameState == GameState.GAME)
                Game.pCtl.SendMessage("PuchaseItem");
            // PopupCallObj is this popup, so Close destroys it after the success message is set
            // up; the purchase is then saved.
            Game.PopupCallObj.Invoke("Close",0f);
            Game.userData.SaveData();
        }
        else
        {
            Game.PopUpSetting(PopUpManager.POPMESSAGE.CHARGE_NOTENOUGH, PopUpManager.POPTYPE.YESNO, Game.PopupCallObj, "OpenPurchase");            
        }
    }

    /// <summary>
    /// Closes the open message popup and adds the cash purchase popup as a sibling of this one.
    /// </summary>
    void OpenPurchase()
    {
        Game.PopUpClose();

        PurChasePopManager temp = NGUITools.AddChild(transform.parent.gameObject, Resources.Load("pjcR/LoadR/PurChasePop") as GameObject).GetComponent<PurChasePopManager>();
        temp.Init();
        Game.PlaySE("Eff_Ingame_001");
    }

    void Start()
    {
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
	void Update ()
    {
	
	}
}
