/*
 * Shows a reward popup. Init sets the title and explanation labels and picks an item icon for
 * itemType 0 to 4, resizing it with MakePixelPerfect. Start and OnDestroy raise and lower
 * Game.popUpCount, which is clamped at zero.
 */
using UnityEngine;

public class RewardGetPopup : MonoBehaviour {

	public UILabel Title;
	public UILabel Explain;
	public UISprite Item;
	
	public void Init(string title, string explain, int itemType)
	{
		Item.spriteName = GetItemSpriteName(itemType);
		Item.MakePixelPerfect();
		Title.text = title;
		Explain.text = explain;
	}
	
	private string GetItemSpriteName(int itemType)
	{
		string sprName = string.Empty;
		
		// A type outside 0 to 4 leaves the name empty.
		if(itemType == 0)
			sprName = "icon_Stamina_1";
		if(itemType == 1)
			sprName = "icon_hammer_c";
		if(itemType == 2)
			sprName = "icon_satellite_c";
		if(itemType == 3)
			sprName = "icon_UFO_c";
		if(itemType == 4)
			sprName = "icon_purchase";
		
		return sprName;
	}
	
	public void OnClickClose()
	{
		Destroy (this.gameObject);
	}
	
	void OnDestroy()
	{
		int popCnt = Game.popUpCount - 1;
		Game.popUpCount = popCnt;
		if(popCnt < 0) Game.popUpCount = 0;
	}

	// Use this for initialization
	void Start ()
	{
		Game.popUpCount++;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
