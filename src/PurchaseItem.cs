using UnityEngine;

public class PurchaseItem : MonoBehaviour {
	
	public UISprite item;
	public UISprite btn;
	
	public NumberManager nmgrNum;
	public NumberManager nmgrSum;	
	
	private int itemNum;
	private int idx;
	private string productID;
	
	public void Setting(int num_, string sum_, int idx_, string productID_)
	{
		itemNum = num_;
		idx = idx_;
		productID = productID_;
		nmgrNum.StringSetting(itemNum.ToString(), 1);
		nmgrSum.NType = NumberManager.NUMBERTYPE.PURCHARGE_SUM;
		
		nmgrSum.StringSetting(sum_, 2);
		
		item.spriteName = "icon_money_"+(idx+1);
		item.MakePixelPerfect();
	}
	
	public void ClickBuy()
	{
		#if UNITY_ANDROID
		Game.purchaseCashSendIdx = idx;
		GoogleIAB.purchaseProduct(productID);
		#endif
	}
}
