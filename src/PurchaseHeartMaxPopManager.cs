using UnityEngine;

public class PurchaseHeartMaxPopManager : MonoBehaviour {

	public UILabel Title;
	public UILabel Explain;
	public UILabel Sum;
	
	private int type;
	
	public void Setting()
	{	
		type = 0;
		if(Game.userData.HEARTMAX == 5)
			type = 0;
		if(Game.userData.HEARTMAX == 7)
			type = 1;
		if(Game.userData.HEARTMAX == 10)
			type = 2;
		
		Sum.text = "US$"+Game.googleProductUSD2[type];
		
		if(type == 0)
		{
			Title.text = Game.dat.GetCommonTxt("HEARTMAX_PURCHASE_TITLE");
			Explain.text = Game.dat.GetCommonTxt("HEARTMAX_PURCHASE1");
		}
		else if(type == 1)
		{
			Title.text = Game.dat.GetCommonTxt("HEARTMAX_PURCHASE_TITLE");
			Explain.text = Game.dat.GetCommonTxt("HEARTMAX_PURCHASE2");
		}
		else if(type == 2)
		{
			Title.text = Game.dat.GetCommonTxt("HEARTMAX_PURCHASE_TITLE");
			Explain.text = Game.dat.GetCommonTxt("HEARTMAX_PURCHASE3");
		}
	}
	
	public void OnClickClose()
	{
		Game.PlaySE("Eff_Ingame_001");
		Destroy(this.gameObject);
	}
	
	public void OnClickPuchase()
	{
		#if UNITY_ANDROID
		Game.purchaseCashSendIdx = type + 1000;
		GoogleIAB.purchaseProduct(Game.googleProductID2[type]);
		#endif
	}

	void Start () 
	{
		Game.popUpCount++;
		
		Setting();
	}
	
	void OnDestroy()
	{
		int popCnt = Game.popUpCount - 1;
		Game.popUpCount = popCnt;
		if(popCnt < 0) Game.popUpCount = 0;
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
