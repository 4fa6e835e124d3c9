using UnityEngine;

/// <summary>
/// The coin shop dialog; it fills five item rows from the Google product tables.
/// </summary>
public class PurChasePopManager : MonoBehaviour {
	
	public UIPlayAnimation OpenAni;
	public Animation WindowAni;
	public PurchaseItem[] purchaseItem;
	public UITexture BackTexture;
	
	public void CloseClk()
	{
		// During a game with item index 11 the window is destroyed at once, so the out animation
		// is cut off; otherwise CloseSE waits 0.5 seconds for it.
		if(Game.gameState == GameState.GAME && Game.purchaseItemIndex == 11)
		{
			Game.PlaySE("Eff_Ingame_001");
			WindowAni.enabled = true;
			WindowAni.Play("WindowOut");
			DestroyObject(this.gameObject, 0);
			Game.purchaseItemIndex = 0;
		}
		else
			CloseSE();
	}
	
	public void CloseSE()
	{
		Game.PlaySE("Eff_Ingame_001");
		WindowAni.enabled = true;
		WindowAni.Play("WindowOut");
		Game.purchaseItemIndex = 0;
		DestroyObject(this.gameObject, 0.5f);
	}
	
	public void Init()
	{
		OpenAni.Play(true);
		for(int i=0; i<5; i++)
		{
			// Five rows are filled, so purchaseItem and the product arrays need at least five
			// entries; each row gets its own product ID.
			purchaseItem[i].Setting(Game.googleProductCashMoney[i],Game.googleProductUSD[i],i,Game.googleProductID[i] );
		}
	}
	
	void Start ()
	{
		if(Game.gameState == GameState.FIRST || Game.gameState == GameState.GAME)
		{
			BackTexture.enabled = false;
		}
		Game.popUpCount++;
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
