/*
 * Item purchase popup: Init shows the icon, price, name and current cash for one item type, and
 * OnClickCharge spends cash for five of that item. Without enough cash it asks whether to open the
 * cash purchase popup, which OpenPurchase adds beside this one. Start and OnDestroy maintain
 * Game.popUpCount, clamped at zero.
 */
using UnityEngine;

public class ItemChargePopManager : MonoBehaviour {
    public UIPlayAnimation OpenAni;
    public Animation WindowAni;

    public NumberManager chargeSum;
    public UILabel Explain;
    public UILabel Title;
    public UISprite Item;
    public UITexture BackTexture;
    public UILabel CashAmount;

    /// <summary>
    /// Cash price per item type, indexed by (int)type, so type must cast to 0, 1 or 2 here.
    /// </summary>
    private int[] chargeNum = new int[] { 19, 22, 25 };
    private ITEM_TYPE type;

    public void CloseClk()
    {
                
    }

    public void CloseSE()
    {
        Game.PlaySE("Eff_Ingame_001");
        WindowAni.enabled = true;
        WindowAni.Play("WindowOut");
        DestroyObject(this.gameObject, 0.5f);
    }   

    public void Close()
    {
        DestroyObject(this.gameObject);
    }

    public void Init(ITEM_TYPE type_)
    {
        type = type_;
        OpenAni.Play(true);

        // Types other than the three listed keep the prefab's icon name.
        if(type == ITEM_TYPE.HAMMER)        
            Item.spriteName = "icon_hammer_c";
        else if(type == ITEM_TYPE.SATELITE)        
            Item.spriteName = "icon_satellite_c";
        else if (type == ITEM_TYPE.UFO)        
            Item.spriteName = "icon_UFO_c";
        
        Item.MakePixelPerfect();
        chargeSum.StringSetting(chargeNum[(int)type].ToString(), 2);

        switch (type)
        {
            case ITEM_TYPE.HAMMER:
                Title.text = Game.dat.GetCommonTxt("ITEM_NAME_1")+"×"+5;
                Explain.text = Game.dat.GetCommonTxt("SKILL_TIP1");
                break;
            case ITEM_TYPE.SATELITE:
                Title.text = Game.dat.GetCommonTxt("ITEM_NAME_2") + "×" + 5;
                Explain.text = Game.dat.GetCommonTxt("SKILL_TIP2");
                break;
            case ITEM_TYPE.UFO:
                Title.text = Game.dat.GetCommonTxt("ITEM_NAME_3") + "×" + 5;
                Explain.text = Game.dat.GetCommonTxt("SKILL_TIP3");
                break;
        }   

        // The localized text is a format string whose placeholder receives the current cash.
        CashAmount.text = string.Format(Game.dat.GetCommonTxt("CURRENT_CASH_AMOUNT"), Game.userData.userInfo.CASH);
    }

    /// <summary>
    /// Storing this popup as PopupCallObj lets both the success path and the not-enough-cash popup
    /// call back into it by method name.
    /// </summary>
    public void OnClickCharge()
    {
        Game.PopupCallObj = this;        
        Purchase();
    }

    /// <summary>
    /// Closes the open message popup and adds the purchase popup under this popup's parent.
    /// </summary>
    void OpenPurchase()
    {        
        Game.PopUpClose();

        PurChasePopManager temp = NGUITools.AddChild(transform.parent.gameObject, Resources.Load("pjcR/LoadR/PurChasePop") as GameObject).GetComponent<PurChasePopManager>();
        temp.Init();
        Game.PlaySE("Eff_Ingame_001");
    }

	// Use this for initialization
	void Start () {
        Game.popUpCount ++;
        
        if (Game.gameState == GameState.TITLE || Game.gameState == GameState.GAME)
        {            
            BackTexture.enabled = false;
        }
	}	

    void OnDestroy()
    {
        int popCnt = Game.popUpCount - 1;
        Game.popUpCount = popCnt;
        if (popCnt < 0)
            Game.popUpCount = 0;
    }

    void Purchase()
    {
        
        // With 30 cash and a price of 22, cash drops to 8 and the item count rises by 5.
        if(Game.userData.userInfo.CASH >= chargeNum[(int)type])
        {
            Game.userData.userInfo.CASH -= chargeNum[(int)type];

            UserItem temp = new UserItem();
            temp.NO_ITEM_CNT = 5;
            temp.NO_USER_IDX = Game.userData.userInfo.USERINFO_IDX;
            int index = -1;
            if(type == ITEM_TYPE.HAMMER)            
                temp.NO_ITEM_IDX = Game.INVEN1_CD_IDX;            
            else if (type == ITEM_TYPE.SATELITE)            
                temp.NO_ITEM_IDX = Game.INVEN2_CD_IDX;            
            else if (type == ITEM_TYPE.UFO)           
                temp.NO_ITEM_IDX = Game.INVEN3_CD_IDX;
                        

            // An existing entry for the item is raised by 5 and written back at the same index, so
            // list order is kept; otherwise the new entry with count 5 is appended.
            index = Game.userData.UserItem.FindIndex(i => i.NO_ITEM_IDX == temp.NO_ITEM_IDX);
            
            if (index == -1)
                Game.userData.UserItem.Add(temp);
            else
            {
                temp = Game.userData.UserItem[index];
                temp.NO_ITEM_CNT += 5;
                Game.userData.UserItem.RemoveAt(index);
                Game.userData.UserItem.Insert(index, temp);
            }
            if (Game.gameState == GameState.GAME)
                Game.pCtl.SendMessage("PuchaseItem");
            
            // Close is invoked with zero delay rather than called directly; it destroys this
            // popup.
            Game.PopupCallObj.Invoke("Close", 0f);
            
            Game.userData.SaveData();

            // Init runs on the loaded prefab's component before AddChild instantiates it under
            // Game.uiRoot; the last argument is the type as a 1-based number.
            GameObject rewardbox = (Resources.Load("Pop_up/Reward_Get_PopUp")) as GameObject;
            string new_o = string.Format(Game.dat.GetCommonTxt("ITEM_CHARGE2"), Title.text);

            rewardbox.GetComponent<RewardGetPopup>().Init(Game.dat.GetCommonTxt("ITEM_CHARGE1"), new_o, (int)type + 1);
            NGUITools.AddChild(Game.uiRoot, rewardbox);
        }
        else
        {
            // Passes this object and the name OpenPurchase to the yes/no popup.
            Game.PopUpSetting(PopUpManager.POPMESSAGE.CHARGE_NOTENOUGH, PopUpManager.POPTYPE.YESNO, Game.PopupCallObj, "OpenPurchase");            
        }
    }

	// Update is called once per frame
	void Update () {	

	}
}
