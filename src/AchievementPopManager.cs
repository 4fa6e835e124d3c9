/*
 * Builds the achievement list popup: it creates one Reward_Bar prefab per entry in
 * Game.userData.achivementStar under the grid and fills each through AchievementBar.Setting. It
 * then lays out the grid, resets the scroll view and plays the open animation. Game.popUpCount
 * goes up on start and down, never below zero, on destroy.
 */
using UnityEngine;

public class AchievementPopManager : MonoBehaviour {

	public UIGrid Grid;
	public UIScrollView scrollView;
	public AchievementBar bar;
	
	void Start () {
		for(int i = 0; i < Game.userData.achivementStar.Count; i++){
			GameObject barObj = Instantiate(Resources.Load("Pop_up/Reward_Bar"), new Vector3(0,0,0), Quaternion.identity) as GameObject;
			AchievementBar achievementBar = barObj.GetComponent<AchievementBar>();
			achievementBar.transform.parent = Grid.transform;
			achievementBar.transform.localScale = new Vector3(1, 1, 1);
			achievementBar.Setting(Game.userData.achivementStar[i]);	
		}
		
		Game.popUpCount ++;
		
		Grid.repositionNow = true;
		Grid.Reposition();
		scrollView.ResetPosition();
		
		this.GetComponent<Animation>().Play("WindowAni");
	}
	
	void OnDestroy(){
		int num = Game.popUpCount - 1;
		Game.popUpCount = num;
		if(num < 0) Game.popUpCount = 0;
	}
	
	public void OnClickClose(){
		Game.PlaySE("Eff_Ingame_001");
		this.GetComponent<Animation>().Play("WindowOut");
		// The 0.6-second delay lets WindowOut play before the popup is removed.
		GameObject.Destroy(this.gameObject, 0.6f);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
