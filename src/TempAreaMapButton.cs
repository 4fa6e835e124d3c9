/*
 * Sets up a map button: Awake loads every sprite of one sheet, and SetLock and SetIcon pick
 * sprites from it by name, leaving the current sprite when none matches.
 */
using UnityEngine;

public class TempAreaMapButton : MonoBehaviour {
	public Animator anim;
	public UILabel uiTxt;
	public UILabel uiNum;
	public SpriteRenderer sprIcon;
	public SpriteRenderer sprLock;
	
	public Sprite[] mapBtnImg;
	
	void Awake() {
		mapBtnImg = Resources.LoadAll<Sprite>("pjcR/Map_btn/Img/map_btn_Img");
	}
	
	public void SetLock(bool bGo) {
		string iconName;
		if(bGo) iconName = "lock_0";
		else iconName = "lock_1";
		for(int i=0;i<mapBtnImg.Length; i++) {
			if(mapBtnImg[i].name == iconName) {
				sprLock.sprite = mapBtnImg[i];
				break;
			}
		}
	}

	/// <summary>
	/// chapter is zero-based here: chapter 0 selects icon_0, reads StarNames[0] and totals STAR
	/// over scores with CHAPTER_IDX 1, shown out of 90.
	/// </summary>
	public void SetIcon(int chapter) {
		string iconName = "icon_"+(chapter);
		for(int i=0;i<mapBtnImg.Length; i++) {
			if(mapBtnImg[i].name == iconName) {
				sprIcon.sprite = mapBtnImg[i];
				break;
			}
		}
		
		uiTxt.text = Game.dat.StarNames[chapter];
		
		int iCount = 0;
		for(int i=0;i<Game.userData.StageScores.Count; i++) {
			if(chapter+1 == Game.userData.StageScores[i].CHAPTER_IDX) {
				iCount += Game.userData.StageScores[i].STAR;	
			}
		}
		uiNum.text = iCount+"/90";
	}
}
