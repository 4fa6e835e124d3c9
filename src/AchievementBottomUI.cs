/*
 * Shows progress toward the first unclaimed star achievement and lets the player claim it. Setting
 * walks Game.userData.achivementStar in order and stops at the first entry whose bReward is false.
 * It shows the claim button when totalStar has reached that entry's targetStar, and otherwise the
 * list button; currentRewardIndex remembers the entry that can be claimed. OnClickReward marks
 * that entry as claimed, grants the reward into user data, saves, opens a reward popup and then
 * calls Setting again to move on to the next entry.
 */
using UnityEngine;

public class AchievementBottomUI : MonoBehaviour {

	public UILabel RewardItemName;
	public UILabel StarNum;

	public UISprite Gage;
	public UISprite RewardItem;

	public GameObject RewardBtn;
	public GameObject RewardListBtn;
	/// <summary>
	/// -1 means nothing can be claimed right now, and OnClickReward then does nothing.
	/// </summary>
	private int currentRewardIndex = -1;

	void Start () {
		Setting();
	}
	
	void Setting(){
		// Stays false when the list is empty or every entry is claimed; the block after the loop
		// then shows a full bar.
		bool doing = false;
		for(int i = 0; i < Game.userData.achivementStar.Count; i++){
			if(!Game.userData.achivementStar[i].bReward){
				if(Game.userData.totalStar >= Game.userData.achivementStar[i].targetStar){
					currentRewardIndex = i;
					RewardBtn.SetActive(true);
					RewardListBtn.SetActive(false);
				} else {
					currentRewardIndex = -1;
					RewardBtn.SetActive(false);
					RewardListBtn.SetActive(true);
				}
				
				StarNum.text = Game.userData.totalStar + "/" + Game.userData.achivementStar[i].targetStar;
				SetGage(Game.userData.totalStar, Game.userData.achivementStar[i].targetStar);
				
				string[] parts = Game.userData.achivementStar[i].Explain.Split('@');
				// Only the text after "@" is used as the reward name.
				RewardItemName.text = parts[1];
				RewardItem.spriteName = GetItemSpriteName(Game.userData.achivementStar[i].rewardItemType);
				RewardItem.MakePixelPerfect();
				
				doing = true;
				break;
			}
		}
		
		if(!doing){
			currentRewardIndex = -1;
			RewardBtn.SetActive(false);
			RewardListBtn.SetActive(true);
			
			// With nothing left to earn, the counter reads totalStar/totalStar and SetGage(1, 1)
			// fills the whole gauge.
			StarNum.text = Game.userData.totalStar + "/" + Game.userData.totalStar;
			SetGage(1, 1);
		}
	}
	
	/// <summary>
	/// Clamps current to max and scales to a 204-pixel gauge with integer division; for example,
	/// 150 of 300 stars gives 204*150/300 = 102. If max is 0, the integer division throws
	/// DivideByZeroException.
	/// </summary>
	void SetGage(int current, int max){
		if(current > max)	current = max;
		
		Gage.width = (204 * current / max);
	}
	
	private string GetItemSpriteName(int itemType){
		string spriteName = string.Empty;
		if(itemType == 0)	spriteName = "icon_Stamina_1";
		if(itemType == 1)	spriteName = "icon_hammer_c";
		if(itemType == 2)	spriteName = "icon_satellite_c";
		if(itemType == 3)	spriteName = "icon_UFO_c";
		// Unlike the list row, type 4 maps to "icon_money_5" here.
		if(itemType == 4)	spriteName = "icon_money_5";
		return spriteName;
	}

	// Update is called once per frame
	void Update () {
	}
	
	public void OnClickReward(){
		if(currentRewardIndex != -1){
			AchievementStar data = Game.userData.achivementStar[currentRewardIndex];
			// The changed entry is put back at the same index with RemoveAt and Insert, which
			// keeps the list order.
			data.bReward = true;
			Game.userData.achivementStar.RemoveAt(currentRewardIndex);
			Game.userData.achivementStar.Insert(currentRewardIndex, data);
			
			// Type 0 adds to HEART and type 4 adds to CASH; types 1 to 3 become inventory items
			// keyed by Game.INVEN1_CD_IDX to INVEN3_CD_IDX.
			if(data.rewardItemType == 0){
				Game.userData.userInfo.HEART += data.rewardItemNum;
			} else if(data.rewardItemType == 4) {
				Game.userData.userInfo.CASH += data.rewardItemNum;
			} else {
				UserItem tempItem = new UserItem();
				tempItem.NO_ITEM_CNT = data.rewardItemNum;
				tempItem.NO_USER_IDX = Game.userData.userInfo.USERINFO_IDX;
				
				int itemIndex = -1;
				if(data.rewardItemType - 1 == 0){
					tempItem.NO_ITEM_IDX = Game.INVEN1_CD_IDX;
				} else if(data.rewardItemType - 1 == 1){
					tempItem.NO_ITEM_IDX = Game.INVEN2_CD_IDX;
				} else if(data.rewardItemType - 1 == 2){
					tempItem.NO_ITEM_IDX = Game.INVEN3_CD_IDX;
				}
									
				// An item the player already holds has its count raised and is written back in
				// place; otherwise the new record is appended.
				itemIndex = Game.userData.UserItem.FindIndex(i => i.NO_ITEM_IDX == tempItem.NO_ITEM_IDX);
				if(itemIndex == -1){
					Game.userData.UserItem.Add(tempItem);
				} else {
					tempItem = Game.userData.UserItem[itemIndex];
					tempItem.NO_ITEM_CNT += data.rewardItemNum;
					Game.userData.UserItem.RemoveAt(itemIndex);
					Game.userData.UserItem.Insert(itemIndex, tempItem);
				}
			}
			
			Game.userData.SaveData();
			
			GameObject RewardPop = Resources.Load("Pop_up/Reward_Get_PopUp") as GameObject;
			string[] splitSet = Game.userData.achivementStar[currentRewardIndex].Explain.Split('@');
			string desc1 = Game.dat.GetCommonTxt("REWARD_TEXT04");
			string desc2 = Game.dat.GetCommonTxt("REWARD_TEXT05");
			desc2 = string.Format(desc2, splitSet[1]);
			// Init is called on the loaded prefab before NGUITools.AddChild creates the instance.
			RewardPop.GetComponent<RewardGetPopup>().Init(desc1, desc2, data.rewardItemType);
			NGUITools.AddChild(Game.uiRoot, RewardPop);
			Game.PlaySE("Eff_Ingame_026");
			
			// Because bReward is now true, the rescan skips this entry, so a repeated click cannot
			// claim it twice.
			Setting();
		}
	}
	
	public void OnClickRewardList(){
		NGUITools.AddChild(Game.uiRoot, Resources.Load("Pop_up/Reward_Pop_up") as GameObject);
		Game.PlaySE("Eff_Ingame_001");
	}
}
