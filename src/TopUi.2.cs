/*
 * Runs the top HUD during play. Start hides the stars and shows either the timer label or the turn
 * label, depending on Game.GetMissionTime. SetScore lights stars as Game.iStar1Score to
 * iStar3Score are reached and slides the score gauge between fixed x marks. SetTurnNTime refreshes
 * the turn count or the timer and its fill.
 */
using UnityEngine;

public class TopUi : MonoBehaviour
{
	public MissionUi missionUI = null;
	/// <summary>
	/// Gauge x positions at zero score and at each star threshold. The segment after star 3 runs to
	/// x = 0 at Game.iMaxScore.
	/// </summary>
	float startX = -430.0f;
	float star1X = -372.0f;
	float star2X = -232.0f;
	float star3X = -92.0f;

	public GameObject scoreGauge;
	public UISprite star1Sprite;
	public UISprite star2Sprite;
	public UISprite star3Sprite;

	public NumberManager scoreNumMgr;
	public NumberManager turnNumMgr;

	public UILabel turnLabel;
	public UILabel timeLabel;
	public UISprite spTime;
	public GameObject starBoxObj;

	/// <summary>
	/// Number of stars lit so far, from 0 to 3. It selects the gauge segment in SetScore.
	/// </summary>
	int iStar = 0;
		
	void Start()
	{		
		star1Sprite.enabled = false;
		star2Sprite.enabled = false;
		star3Sprite.enabled = false;
		timeLabel.enabled = false;
		turnLabel.enabled = false;
		if( Game.GetMissionTime() == true )
			timeLabel.enabled = true;
		else
			turnLabel.enabled = true;
		
		scoreNumMgr.StringSetting("0", 5);
		turnNumMgr.StringSetting("0", 5);
	}

	string 	GetScoreString( int score )
	{
		// "n0" adds the current culture's group separators, so 12345 becomes "12,345" under en-US.
		return score.ToString("n0");
	}
	
	void 	MakeStarget(Vector3 makePos)
	{
		iStar ++;
		switch( iStar )
		{
		case 1:
			star1Sprite.enabled = true;
			break;
		case 2:
			star2Sprite.enabled = true;
			break;
		case 3:
			star3Sprite.enabled = true;
			break;
		}
	}
	
	public void 	SetScore( int score )
	{
		float moveX = 0;
		
		// The checks run in order, so one large score jump can light several stars in a single
		// call.
		if( iStar == 0 && Game.iStar1Score <= score )
		    MakeStarget(star1Sprite.transform.localPosition );
		if( iStar == 1 && Game.iStar2Score <= score )
		    MakeStarget(star2Sprite.transform.localPosition );
		if( iStar == 2 && Game.iStar3Score <= score )
		    MakeStarget(star3Sprite.transform.localPosition );
		
		// Interpolates within the current segment. For example, with iStar1Score 1000 and a score
		// of 500, x = -430 + 0.5 * 58 = -401. At or above iMaxScore, moveX stays 0.
		if( Game.iMaxScore > score )
		{
			switch( iStar )
			{
			case 0:
				moveX = startX + (float)score / Game.iStar1Score * (star1X - startX);
				break;
			case 1:
				moveX = star1X + (float)(score - Game.iStar1Score) / (Game.iStar2Score - Game.iStar1Score) * (star2X - star1X);
				break;
			case 2:
				moveX = star2X + (float)(score - Game.iStar2Score) / (Game.iStar3Score - Game.iStar2Score) * (star3X - star2X);
				break;
			case 3:
				moveX = star3X + (float)(score - Game.iStar3Score) / (Game.iMaxScore - Game.iStar3Score) * ( 0 - star3X);
				break;
			}
		}
			
		scoreGauge.transform.localPosition = new Vector3(moveX, 0); 
		scoreNumMgr.StringSetting(GetScoreString(score));
	} 
	
	void 	SetTimeLabel()
	{
		// Counts hundredths of a second and shows them as "ss:hh". For example, fPlayTime 12.34
		// gives 1234, shown as "12:34". A negative time shows "00:00".
		int totalTime = (int)(Game.fPlayTime * 100f);
		if( totalTime < 0 )
			totalTime = 0;
		
		timeLabel.text = (totalTime / 1000).ToString();
		timeLabel.text += (totalTime / 100 % 10).ToString();		
		timeLabel.text += ":" + (totalTime / 10 % 10 ).ToString();		
		timeLabel.text += (totalTime % 10).ToString();
	}
	
	public void 	SetTurnNTime()
	{
		if( Game.GetMissionTime() == true )
		{
			SetTimeLabel();
			turnLabel.enabled = false;

			// The fill fraction is fPlayTime divided by fGameTime.
			spTime.fillAmount = Game.fPlayTime / Game.fGameTime;
		
		}
		else {
			turnLabel.text = Game.iGameTurn.ToString();
			timeLabel.enabled = false;
		}
	}
}
