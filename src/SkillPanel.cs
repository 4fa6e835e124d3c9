/*
 * Shows or hides the skill info panel for the chosen skill, filling its two labels from common
 * text entries and setting its button sprite by name. The cancel handler notifies pCtl and hides
 * the panel.
 */
using UnityEngine;

public class SkillPanel : MonoBehaviour {
	public UISprite Skill_Info;
	public UILabel Skill_Txt_1;
	public UILabel Skill_Txt_2;
	public UISprite Skill_Img;
	
	public void SetSkillType(SKILL_TYPE skillType){
		// Skill types without a case leave the panel as it was.
		switch (skillType) {
		case SKILL_TYPE.NOT_SKILL:
			Skill_Info.gameObject.SetActive(false);
			break;
		case SKILL_TYPE.MAGIC_MISSILE:
			Skill_Info.gameObject.SetActive(true);
			Skill_Txt_1.text = Game.dat.GetCommonTxt("SKILL_TXT_INFO1");
			Skill_Txt_2.text = Game.dat.GetCommonTxt("SKILL_TXT_MANA1");
			Skill_Img.spriteName = "Btn_skill01_on";
			break;
		case SKILL_TYPE.RAINBOW_CHANGE:
			Skill_Info.gameObject.SetActive(true);
			Skill_Txt_1.text = Game.dat.GetCommonTxt("SKILL_TXT_INFO2");
			Skill_Txt_2.text = Game.dat.GetCommonTxt("SKILL_TXT_MANA2");
			Skill_Img.spriteName = "Btn_skill02_on";
			break;
		case SKILL_TYPE.CROSS_FIRE:
			Skill_Info.gameObject.SetActive(true);
			Skill_Txt_1.text = Game.dat.GetCommonTxt("SKILL_TXT_INFO3");
			Skill_Txt_2.text = Game.dat.GetCommonTxt("SKILL_TXT_MANA3");
			Skill_Img.spriteName = "Btn_skill03_on";
			break;
		case SKILL_TYPE.METEOR_STRIKE:
			Skill_Info.gameObject.SetActive(true);
			Skill_Txt_1.text = Game.dat.GetCommonTxt("SKILL_TXT_INFO4");
			Skill_Txt_2.text = Game.dat.GetCommonTxt("SKILL_TXT_MANA4");
			Skill_Img.spriteName = "Btn_skill04_on";
			break;
		}
	}
	
	public void OnSkillCancel(){
		// Sends OnSkillCancel to pCtl's GameObject before hiding the panel.
		Game.pCtl.SendMessage("OnSkillCancel");
		Skill_Info.gameObject.SetActive(false);
	}
}
