/*
 * Draws a short string of digits and symbols as a row of NGUI sprites placed under this object.
 * MakeNumber must run first: it creates a fixed number of sprite slots from a prefab. Each
 * StringSetting call writes the characters into those slots, naming each sprite by the NType
 * prefix from GetSpriteName, hides slots past the string's end and then lays the visible ones out
 * by NPivot. The layout uses each sprite's pixel width plus NumberGab as the spacing.
 */
using UnityEngine;

public class NumberMgr : MonoBehaviour {
	
	/// <summary>
	/// MAX matches no case in PivotSetting, so positions are then left as they were.
	/// </summary>
	public enum PIVOT
	{
		CENTER,
		LEFT,
		RIGHT,
		MAX
	}
	/// <summary>
	/// Selects the sprite-name prefix; MAX falls to the default and adds none.
	/// </summary>
	public enum NUMBERTYPE
	{
		WBLUE,
		WRED,
		STAGEC,
		STAGEN,
		WSCORE,
		NEWSTATEN,
		JHSCORE,
		GAMETURN,
		PURCHARGE_NUM,
		PURCHARGE_SUM,
		MOONCHARGE_BB,
		STAGE_NUM,
		STAGE_NUM2,
		FRIEND_NUM,
		MAX
	}
	
	public NumberMgr.NUMBERTYPE NType;
	public NumberMgr.PIVOT NPivot;
	
	public float NumberGab = 1.0f;
	
	string NumberData;
	int nowDepth;
	int maxCipher;
	int curCipher;
	
	/// <summary>
	/// Objects[i] is the transform of numSprite[i]; both arrays have maxCipher entries.
	/// </summary>
	Transform[] Objects;
	UISprite[] numSprite;
	Vector3 TempVector;
	
	
	/// <summary>
	/// Must be called before StringSetting. It creates _MaxCipher child sprites, all showing '0'.
	/// </summary>
	public void MakeNumber(int _MaxCipher)
	{
		nowDepth = 0;
		maxCipher = _MaxCipher;
		numSprite = new UISprite[maxCipher];
		Objects = new Transform[maxCipher];
		
		for(int i=0; i<maxCipher; ++i)
		{
			CharMaker('0', i);
		}
	}
	
	void StringSetting()
	{
		char[] buff = NumberData.ToCharArray();
		// Characters beyond maxCipher are ignored, and unused slots are hidden.
		curCipher = Mathf.Min(buff.Length, maxCipher);
		
		for(int i=0; i<maxCipher; ++i)
		{
			if(i < curCipher)
			{
				Objects[i].gameObject.SetActive(true);
				// Characters outside this set keep the previous sprite name but are still shown.
				switch(buff[i])
				{
					case '0':
					case '1':
					case '2':
					case '3':
					case '4':
					case '5':
					case '6':
					case '7':
					case '8':
					case '9':
						numSprite[i].spriteName = GetSpriteName(""+buff[i]);
						break;
						
					case '/':
						numSprite[i].spriteName = GetSpriteName("s");
						break;
					case '+':
						numSprite[i].spriteName = GetSpriteName("plus");
						break;
					case '-':
						numSprite[i].spriteName = GetSpriteName("minus");
						break;
					case ':':
						numSprite[i].spriteName = GetSpriteName("t");
						break;
					case '%':
						numSprite[i].spriteName = GetSpriteName("p");
						break;
					case '(':
						numSprite[i].spriteName = GetSpriteName("k");
						break;
					case ')':
						numSprite[i].spriteName = GetSpriteName("kk");
						break;
					case ',':
					case '.':
						numSprite[i].spriteName = GetSpriteName("c");
						break;
				}
				numSprite[i].depth = nowDepth;
				// Resizing to the sprite's native size here is what gives the layout below the
				// current widths.
				numSprite[i].MakePixelPerfect();
			}
			else
			{
				Objects[i].gameObject.SetActive(false);
			}
		}
		
		PivotSetting();
	}
	
	void PivotSetting()
	{
		switch(NPivot)
		{
			case PIVOT.CENTER:
				CenterPivotSetting();
				break;
				
			case PIVOT.LEFT:
				LeftPivotSetting();
				break;
				
			case PIVOT.RIGHT:
				RightPivotSetting();
				break;
		}
	}
	
	/// <summary>
	/// The first sprite's left edge sits at x = 0; widths 20 and 30 with a gap of 1 put the centres
	/// at 10 and 36.
	/// </summary>
	void LeftPivotSetting()
	{
		float checkSum = 0;
		
		for(int i=0; i<curCipher; ++i)
		{
			TempVector.Set(checkSum + GetNumWidth(i)/2, 0, 0);
			Objects[i].localPosition = TempVector;
			checkSum += GetNumWidth(i)+NumberGab;
		}
	}
	
	/// <summary>
	/// Walks from the last sprite backwards so its right edge sits at x = 0; widths 20 and 30 with
	/// a gap of 1 put the centres at -41 and -15.
	/// </summary>
	void RightPivotSetting()
	{
		float checkSum = 0;
		
		for(int i=0; i<curCipher; ++i)
		{
			TempVector.Set(checkSum - GetNumWidth(curCipher-1-i)/2, 0, 0);
			Objects[curCipher-1-i].localPosition = TempVector;
			checkSum -= GetNumWidth(curCipher-1-i)+NumberGab;
		}
	}
	
	/// <summary>
	/// Starts at minus half of the total width plus gaps; widths 20 and 30 with a gap of 1 start at
	/// -25.5, giving centres -15.5 and 10.5, so the row spans -25.5 to 25.5.
	/// </summary>
	void CenterPivotSetting()
	{
		float checkSum = 0;
		
		for(int i=0; i<curCipher; ++i)
		{
			checkSum -= GetNumWidth(i)/2;
		}
		
		checkSum -= (curCipher-1)*NumberGab/2;
		
		for(int i=0; i<curCipher; ++i)
		{
			TempVector.Set(checkSum + GetNumWidth(i)/2, 0, 0);
			Objects[i].localPosition = TempVector;
			checkSum += GetNumWidth(i)+NumberGab;
		}
	}
	
	float GetNumWidth(int index)
	{
		// The int width becomes a float, so halving it keeps fractions, e.g. 15 gives 7.5.
		return numSprite[index].width;
	}
	
	/// <summary>
	/// Keeps the depth from the last call, which is 0 after MakeNumber.
	/// </summary>
	public void StringSetting(string _Data)
	{
		NumberData = _Data;
		StringSetting();
	}
	
	public void StringSetting(string _Data, int _depth)
	{
		NumberData = _Data;
		nowDepth = _depth;
		StringSetting();
	}
	
	/// <summary>
	/// Loads the prefab, adds it as a child, names its sprite as StringSetting does and stores it
	/// at slot _idx.
	/// </summary>
	void CharMaker(char _char, int _idx)
	{
		GameObject resobj = Resources.Load("pjcR/LoadR/NumberPref") as GameObject;
		GameObject retobj = NGUITools.AddChild(gameObject, resobj);
		UISprite resultspr = retobj.GetComponent<UISprite>();
		

		switch(_char)
		{
			case '0':
			case '1':
			case '2':
			case '3':
			case '4':
			case '5':
			case '6':
			case '7':
			case '8':
			case '9':
				resultspr.spriteName = GetSpriteName(""+_char);
				break;
				
			case '/':
				resultspr.spriteName = GetSpriteName("s");
				break;
			case '+':
				resultspr.spriteName = GetSpriteName("plus");
				break;
			case '-':
				resultspr.spriteName = GetSpriteName("minus");
				break;
			case ':':
				resultspr.spriteName = GetSpriteName("t");
				break;
			case '%':
				resultspr.spriteName = GetSpriteName("p");
				break;
			case '(':
				resultspr.spriteName = GetSpriteName("k");
				break;
			case ')':
				resultspr.spriteName = GetSpriteName("kk");
				break;
			case ',':
			case '.':
				resultspr.spriteName = GetSpriteName("c");
				break;
		}
		
		resultspr.MakePixelPerfect();
		
		numSprite[_idx] = resultspr;
		Objects[_idx] = numSprite[_idx].transform;
	}
	
	/// <summary>
	/// Joins the NType prefix and the character code: WBLUE with '7' gives WBlue_7 and with '/'
	/// gives WBlue_s, while STAGEC adds no underscore, giving Stage_num7.
	/// </summary>
	string GetSpriteName(string _name)
	{
		string retStr = string.Empty;
		switch(NType)
		{
			case NUMBERTYPE.WBLUE:
				retStr = "WBlue_";
				break;
				
			case NUMBERTYPE.WRED:
				retStr = "WRed_";
				break;
				
			case NUMBERTYPE.STAGEC:
				retStr = "Stage_num";
				break;
				
			case NUMBERTYPE.STAGEN:
				retStr = "Stage_num_";
				break;
				
			case NUMBERTYPE.WSCORE:
				retStr = "score";
				break;
				
			case NUMBERTYPE.NEWSTATEN:
				retStr = "New_Stage_Num_";
				break;
				
			case NUMBERTYPE.JHSCORE:
				retStr = "score_Font_";
				break;
				
			case NUMBERTYPE.GAMETURN:
				retStr = "Timer_Font_";
				break;
				
			case NUMBERTYPE.PURCHARGE_NUM:
				retStr = "Font_money_";
				break;
				
			case NUMBERTYPE.PURCHARGE_SUM:
				retStr = "Font_buy_";
				break;
				
			case NUMBERTYPE.MOONCHARGE_BB:
				retStr = "bb_Font_";
				break;
				
			case NUMBERTYPE.STAGE_NUM:
				retStr = "Font_";
				break;
				
			case NUMBERTYPE.STAGE_NUM2:
				retStr = "Stage_Font_";
				break;
			case NUMBERTYPE.FRIEND_NUM:
				retStr = "Friend_Font_";
				break;
			default:
				break;
		}
		retStr += _name;
		return retStr;
	}
}
