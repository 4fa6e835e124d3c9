/*
 * Drives the top play bar: the shown score counts up toward the latest target, a gauge slides
 * across star marks, stars appear as Game thresholds are passed, and the turn and mission counters
 * refresh on request. SetScore only stores a target, and Update advances curScore and calls
 * SetStar to award stars and move the gauge.
 */
using UnityEngine;
using System.Collections;

public class PuzzleTopUi : MonoBehaviour{

	public GameObject scoreGauge;
	public UISprite star1Sprite;
	public UISprite star2Sprite;
	public UISprite star3Sprite;
	public NumberMgr scoreNumMgr;
	public NumberMgr turnNumMgr;
	
	public GameObject missionObj;
	public UISprite btPause;
	public UISprite missionIcon;
	public UILabel missionTxt;
	
	private int iStar = 0;
	private int setScore = 0;
	private int curScore = 0;
	
	private int oldNum = 0;
	private int newNum = 0;
	
	private bool bAddEff = false;
	private float fAddTime = 0;
	
	private float startX = -430; 
	private float star1X = -372; 
	private float star2X = -232; 
	private float star3X = -92; 
	private int addScore = 500;
	private float fStarSize = 5f;
	// Use this for initialization
	void Start (){
		// Puts the pause button at x = Game.fWidth2 minus half its width minus 8, and at y below
		// zero by half its height plus 8.
		btPause.transform.localPosition = new Vector3(Game.fWidth2 - btPause.localSize.x / 2f - 8f, -(btPause.localSize.y / 2f) - 8);
		scoreNumMgr.MakeNumber(10);
		turnNumMgr.MakeNumber(2);
		ScoreReset();
	}
	
	// Update is called once per frame
	void Update (){
		if(curScore < setScore){
			// Counts up at addScore per second and is clamped so it never passes setScore.
			curScore += (int)(Time.deltaTime * addScore);
			if(curScore > setScore) curScore = setScore;
			SetStar();
		}
		if(bAddEff){
			// fAddTime starts at 2 and falls by 10 per second, so the mission icon shrinks from 3x
			// to normal size in 0.2 seconds.
			fAddTime -= Time.deltaTime * 10;
			if(fAddTime < 0){
				fAddTime = 0;
				bAddEff = false;
			}
			missionIcon.transform.localScale = new Vector3(1 + fAddTime, 1 + fAddTime);
		}
	}
	private string GetScoreString(int score){
		// The n0 format adds group separators and no decimals, so 12345 becomes 12,345 under an
		// English culture.
		return score.ToString("n0");
	}
	
	
	IEnumerator StarAnimation(UISprite sprStar){
		float fAniTime = 0;
		Color starColor = new Color(1, 1, 1 ,0);
		
		sprStar.enabled = true;
		
		sprStar.transform.localScale = new Vector3(fStarSize, fStarSize, fStarSize);
		sprStar.color = starColor;
		// Over one second the star fades from alpha 0 to 1 and shrinks from fStarSize (5) to 1;
		// fAniTime is clamped to 1, so the equality check ends the loop.
		while(fAniTime < 1){
		yield return new WaitForEndOfFrame();
			fAniTime += Time.deltaTime;
			if(fAniTime > 1) fAniTime = 1;
			starColor.a = fAniTime;
			sprStar.transform.localScale = new Vector3(fStarSize - fAniTime * (fStarSize - 1), fStarSize - fAniTime * (fStarSize - 1), fStarSize - fAniTime * (fStarSize - 1));
			sprStar.color = starColor;
			star3Sprite.transform.localEulerAngles = new Vector3(0, 0, fAniTime * 360);
			
			if(fAniTime == 1){
				star3Sprite.transform.localRotation = Quaternion.identity;
				break;
			}
		}
	}
	
	
	void MakeStarget(Vector3 makePos){
		// Each call awards the next star in order and starts its fade-in.
		iStar++;
		switch(iStar){
			case 1:	
				StartCoroutine(StarAnimation(star1Sprite));
				break;
			case 2: 
				StartCoroutine(StarAnimation(star2Sprite));
				break;
			case 3: 
				StartCoroutine(StarAnimation(star3Sprite));
				break;
			default: break;
		}
	}
	public void ScoreReset(){
		star1Sprite.enabled = false;
		star2Sprite.enabled = false;
		star3Sprite.enabled = false;
		setScore = 0;
		curScore = 0;
		iStar = 0;
		SetStar();
	}
	public void SetScore(int score){
		setScore = score;
		// The speed is the whole gap per second, at least 500, so a catch-up takes at most about
		// one second: going from 1000 to 4000 runs at 3000 per second, and going to 1200 runs at
		// 500 per second (0.4 s).
		addScore = setScore - curScore;
		if(addScore < 500) addScore = 500;
	}
	private void SetStar(){
		float gaugePosX = 0;
		
		// The checks run in sequence after each award, so one jump past several thresholds grants
		// several stars in the same call.
		if(iStar == 0 && Game.iStar1Score <= curScore){
			MakeStarget(star1Sprite.transform.localPosition);
		}
		if(iStar == 1 && Game.iStar2Score <= curScore){
			MakeStarget(star2Sprite.transform.localPosition);
		}
		if(iStar == 2 && Game.iStar3Score <= curScore){
			MakeStarget(star3Sprite.transform.localPosition);
		}
		
		if(Game.iMaxScore > curScore){
			
			// Gauge X is linear between marks: score 0 sits at startX, each star threshold at its
			// star's X, and Game.iMaxScore at 0; with iStar1Score 1000 and curScore 500 it is -430
			// + 0.5 * 58 = -401. At or above the maximum it stays 0, the right end.
			switch(iStar){
				case 0:
					gaugePosX = startX + curScore / (float)(Game.iStar1Score) * (star1X - startX);
					break;
				case 1:
					gaugePosX = star1X + (curScore - Game.iStar1Score) / (float)(Game.iStar2Score - Game.iStar1Score) * (star2X - star1X);
					break;
				case 2:
					gaugePosX = star2X + (curScore - Game.iStar2Score) / (float)(Game.iStar3Score - Game.iStar2Score) * (star3X - star2X);
					break;
				case 3:
					gaugePosX = star3X + (curScore - Game.iStar3Score) / (float)(Game.iMaxScore - Game.iStar3Score) * (0 - star3X);
					break;
			}			
		}
		
		scoreGauge.transform.localPosition = new Vector3(gaugePosX, 0);

		scoreNumMgr.StringSetting(GetScoreString(curScore));
	}
	
	public void SetTurnNTime(){
		if(Game.GetMissionTime()) return;

		turnNumMgr.StringSetting(Game.iGameTurn.ToString());
	
	}
	
	public void SetMission(bool bMake){
		// Removal missions show cleared items as target minus remaining; clue and fish show
		// collected counts, and monster shows only its count.
		switch(Game.iMissionKind){
			case MISSION_KIND.JEWEL_EATER:
				newNum = Game.iClearCount - Game.iJewelEaterCount;
				if(bMake){
					missionIcon.spriteName = "icon_Mission_b";
					missionIcon.MakePixelPerfect();
				}
				missionTxt.text = newNum + "/" + Game.iClearCount;
				break;
			case MISSION_KIND.ROCK:
				newNum = Game.iClearCount - Game.iRockCount;
				if(bMake){
					missionIcon.spriteName = "icon_Mission_c";
					missionIcon.MakePixelPerfect();
				}
				missionTxt.text = newNum + "/" + Game.iClearCount;
				break;
			case MISSION_KIND.SKILL_EATER:
				newNum = Game.iClearCount - Game.iSkillEaterCount;
				if(bMake){
					missionIcon.spriteName = "icon_Mission_d";
					missionIcon.MakePixelPerfect();
				}
				missionTxt.text = newNum + "/" + Game.iClearCount;
				break;
			case MISSION_KIND.BOSS:
				newNum = Game.iClearCount - Game.iBossCount;
				if(bMake){
					missionIcon.spriteName = "icon_Mission_g";
					missionIcon.MakePixelPerfect();
				}
				missionTxt.text = newNum + "/" + Game.iClearCount;
				break;
			case MISSION_KIND.CLUE:
				newNum = Game.iClueCount;
				if(bMake){
					missionIcon.spriteName = "icon_Mission_e";
					missionIcon.MakePixelPerfect();
				}
				missionTxt.text = newNum + "/" + Game.iClearCount;
				break;
			case MISSION_KIND.FISH:
				newNum = Game.iFishCount;
				if(bMake){
					missionIcon.spriteName = "icon_Mission_f";
					missionIcon.MakePixelPerfect();
				}
				missionTxt.text = newNum + "/" + Game.iClearCount;
				break;
			case MISSION_KIND.MONSTER:
				newNum = Game.iMonsterCount;
				if(bMake){
					missionIcon.spriteName = "icon_Mission_a";
					missionIcon.MakePixelPerfect();
				}
				missionTxt.text = newNum.ToString();
				break;
		}
		// bMake marks the first setup, which sets the icon without a pulse; after that the icon
		// pulses only when the count changes.
		if(!bMake && newNum != oldNum){
			bAddEff = true;
			fAddTime = 2;
		}
		oldNum = newNum;
	}
}
