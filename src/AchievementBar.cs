/*
 * Fills one row of the achievement list from an AchievementStar: the target star count, a reward
 * icon chosen by item type, two explanation lines, and a cover that is shown once the reward has
 * been claimed.
 */
using UnityEngine;

public class AchievementBar : MonoBehaviour {

	public UILabel targetStarNum;
	
	public UILabel explain1;
	public UILabel explain2;
	
	public UISprite itemSprite;
	public GameObject Cover;

	public void Setting(AchievementStar achievement){
		targetStarNum.text = achievement.targetStar.ToString();
		itemSprite.spriteName = GetItemSpriteName(achievement.rewardItemType);
		itemSprite.MakePixelPerfect();
		// The scale is set after MakePixelPerfect, so the icon ends up at 80% of its native sprite
		// size.
		itemSprite.transform.localScale = new Vector3(0.8f, 0.8f, 1);
		
		// Explain must contain "@": the text before it goes to explain1 and the text after it to
		// explain2. Without an "@", parts[1] throws.
		string[] parts = achievement.Explain.Split('@');
		explain1.text = parts[0];
		explain2.text = parts[1];
		
		if(achievement.bReward == true){
			Cover.SetActive(true);
		} else {
			Cover.SetActive(false);
		}
	}
	
	/// <summary>
	/// Types 0 to 4 map to fixed sprite names, and any other type gives an empty name; type 4 maps
	/// to "icon_purchase" here.
	/// </summary>
	private string GetItemSpriteName(int itemType){
		string spriteName = string.Empty;
		if(itemType == 0)	spriteName = "icon_Stamina_1";
		if(itemType == 1)	spriteName = "icon_hammer_c";
		if(itemType == 2)	spriteName = "icon_satellite_c";
		if(itemType == 3)	spriteName = "icon_UFO_c";
		if(itemType == 4)	spriteName = "icon_purchase";
		return spriteName;
	}

	void Start () {
	}

	void Update () {
	}
}
