/*
 * Configures and handles one stage icon on a chapter's stage map. StageSetting takes the stage
 * index and earned stars, then sets the mission sprites, the stars and the stage number. It also
 * starts a pulsing highlight for the next unplayed stage and stores the index that StageClk and
 * the friend functions use. StageClk checks the parent's and global blocking flags and stage
 * unlocking, then sends the 1-based stage to Game.pCtl by message.
 */
using UnityEngine;
using System.Collections;

public class StageIcon : MonoBehaviour {

	const float LIGHTMAXALPHA = 0.5f;
	const int LIGHTMAXFRAME = 50; // *0.02초
	
	public NumberManager ClearStageNum;
	public UISprite[] Stars;
	public UISprite BaseTSprite;

	public Transform[] FListObjects;
	
	private StageManager nowParent;

	public UISprite IconBSprite;
	public UISprite IconTSprite;

	int nowIdx;
	bool b_OnOff;

	int nowAniIdx;
	int nowAniFrame;

	Vector3 TempPos;

	bool fListView;

	System.Collections.Generic.List<FriendData> CheckList = new System.Collections.Generic.List<FriendData> ();

	public void StageClk()
	{
		if (!nowParent.StageTouchAbleChecker ())
						return;

		if(GameObject.Find("Stages(Clone)").GetComponent<StageManager>().bGoPopUp)
			return;
		
		if(Game.bStateChange || Game.popUpCount > 0){
			return ;
		}

		// 1-based stage number; the field holds the 0-based index.
		int nowIdx = this.nowIdx + 1;

		int StageCount = 0;

		// StageCount is the index of the player's final stage when this chapter has been reached,
		// else 0.
		if(Game.userData.userInfo.FINAL_CHAPTER < Game.iGameChapter){
			StageCount = 0;
		}else{
			StageCount = Game.GetStageIdx(Game.userData.userInfo.FINAL_STAGE);
				
		}

		// In the current frontier chapter, an unstarred stage is blocked past the one after the
		// final stage; e.g. a final index of 4 allows stage 5 but not stage 6.
		if(
			Game.userData.userInfo.FINAL_CHAPTER <= Game.iGameChapter && 
			Game.myData.GetStageStar(nowIdx) == 0 && nowIdx > StageCount + 1
			){
			Game.PlaySE ("Eff_Chapter_003");
			Game.PopUpSetting(PopUpManager.POPMESSAGE.NOTABLESTAGE, PopUpManager.POPTYPE.OK, null);
			return ;
		}
		
		Game.pCtl.SendMessage("SetNowStage", nowIdx );
		Game.pCtl.SendMessage("SetStagePop");
	}

	string GetIconBSpriteName(int _num)
	{
		// The mission key is chapter*1000 plus the 1-based stage, e.g. chapter 2, index 4 gives
		// 2005; unknown kinds fall back to the first icon.
		int nowKind = Game.dat.GetMissionFromIdx ( Game.iGameChapter*1000 + (_num+1) ).iKind;
		
		switch(nowKind)
		{
		case MISSION_KIND.FISH:
			return "icon_Mission1_b";
			
		case MISSION_KIND.CLUE:
			return "icon_Mission2_b";
			
		case MISSION_KIND.MONSTER:
			return "icon_Mission3_b";
			
		case MISSION_KIND.JEWEL_EATER:
			return "icon_Mission4_b";
			
		case MISSION_KIND.SKILL_EATER:
			return "icon_Mission5_b";
			
		case MISSION_KIND.ROCK:
			return "icon_Mission6_b";
			
		case MISSION_KIND.BOSS:
			return "icon_Mission7_b";
			
		default:
			return "icon_Mission1_b";
		}
	}
	
	string GetIconTSpriteName(int _num)
	{
		int nowKind = Game.dat.GetMissionFromIdx ( Game.iGameChapter*1000 + (_num+1) ).iKind;
		
		switch(nowKind)
		{
		case MISSION_KIND.FISH:
			return "icon_Mission1_a";
			
		case MISSION_KIND.CLUE:
			return "icon_Mission2_a";
			
		case MISSION_KIND.MONSTER:
			return "icon_Mission3_a";
			
		case MISSION_KIND.JEWEL_EATER:
			return "icon_Mission4_a";
			
		case MISSION_KIND.SKILL_EATER:
			return "icon_Mission5_a";
			
		case MISSION_KIND.ROCK:
			return "icon_Mission6_a";
			
		case MISSION_KIND.BOSS:
			return "icon_Mission7_a";
			
		default:
			return "icon_Mission1_a";
		}
	}

	public void StageSetting(int _num, int _star, StageManager _parent)
	{
		nowParent = _parent;
		
		for(int i=0;i<_star;i++){
			Stars[i].enabled = true;
		}

		// All stages count as reached in earlier chapters, and none in later ones.
		int StageCount = 0;

		if(Game.userData.userInfo.FINAL_CHAPTER < Game.iGameChapter){
			StageCount = 0;
		}else if(Game.userData.userInfo.FINAL_CHAPTER > Game.iGameChapter){
			StageCount = Game.dat.MapData.Count;
		}else{
			StageCount = Game.GetStageIdx(Game.userData.userInfo.FINAL_STAGE);
		}

		if (_star > 0)
		{
			BaseTSprite.enabled = true;
			IconTSprite.enabled = true;
		}
		else
		{
			BaseTSprite.enabled = false;
			IconTSprite.enabled = false;
		}

		IconBSprite.spriteName = GetIconBSpriteName(_num);
		IconBSprite.MakePixelPerfect();

		IconTSprite.spriteName = GetIconTSpriteName(_num);
		IconTSprite.MakePixelPerfect();

		// The stage at index StageCount with no stars is the next to play, so it gets the pulse
		// and its number.
		if(_num == StageCount && _star == 0){
			this.BaseTSprite.enabled = true;
			IconTSprite.enabled = true;

			StartCoroutine("LightAni");

			// Numbers run 30 per chapter, e.g. chapter 2, index 4 shows 35.
			int idx = (Game.iGameChapter - 1) * 30 + _num;
			
			ClearStageNum.StringSetting((idx+1).ToString(), 10);
		}

		nowIdx = _num;

		if(_star>0){
			int idx = (Game.iGameChapter - 1) * 30 + _num;
			ClearStageNum.StringSetting((idx+1).ToString(), 10);
		}
	}

	public void FriendImageSetting()
	{
		// Friends currently on this exact stage; pictures are shown only for two or more, filling
		// at most FListObjects.Length slots.
		CheckList = Game.FacebookCtl.friendsData.FindAll(f=> f.CurrentChapter == Game.iGameChapter && f.CurrentStage == nowIdx+1);
		
		if (CheckList.Count > 1) {
				Game.PlaySE ("Eff_Chapter_002");

				for(int i=0;i<CheckList.Count;i++){
					if(FListObjects.Length>i){
						FListObjects[i].gameObject.SetActive(true);
					
						FListObjects[i].FindChild("Pic").GetComponent<UITexture>().mainTexture = CheckList[i].Picture;
					}
			}
		}
	}

	/// <summary>
	/// One cycle raises alpha from 0.02 to 0.5 over 25 steps and lowers it back to 0.02 over 25
	/// more, then restarts itself, so it pulses until stopped or destroyed.
	/// </summary>
	IEnumerator LightAni()
	{
		for(int i=0;i<LIGHTMAXFRAME;i++){
			if(i<LIGHTMAXFRAME/2){
				BaseTSprite.alpha = LIGHTMAXALPHA * (i+1) / (LIGHTMAXFRAME/2);
			}else{
				BaseTSprite.alpha = LIGHTMAXALPHA - LIGHTMAXALPHA * (i-LIGHTMAXFRAME/2) / (LIGHTMAXFRAME/2);
			}

			IconTSprite.alpha = BaseTSprite.alpha;

			yield return new WaitForFixedUpdate() ;
		}

		StartCoroutine("LightAni");
	}

	/// <summary>
	/// Toggles the friend list, playing each listed slot's position tween forward or in reverse.
	/// </summary>
	public void FListButtonClk()
	{
		fListView = !fListView;

		if(fListView){
			for(int i=0;i<CheckList.Count;i++){
				if(FListObjects.Length>i){
					FListObjects[i].GetComponent<TweenPosition>().PlayForward();
				}
			}
		}else{
			for(int i=0;i<CheckList.Count;i++){
				if(FListObjects.Length>i){
					FListObjects[i].GetComponent<TweenPosition>().PlayReverse();
				}
			}
		}
	}
}
