/*
 * Builds a horizontal row of digit and symbol glyphs as child objects of this GameObject and lays
 * them out around x = 0. It has two paths. The NGUI path runs StringSetting, then CharMaker for
 * each character, then PivotSetting: it adds a prefab with a UISprite for each character, names
 * the sprite from an NType prefix, and positions the glyphs by sprite width and NumberGab
 * according to NPivot. The battle path calls SetBattleInit once to create SpriteRenderer children,
 * and later SetBattleString calls swap their sprites in place and centre them. The layout loops
 * run over NumberData.Length while indexing Objects, so the two are kept the same length.
 */
using UnityEngine;

public class NumberManager : MonoBehaviour {
	
	/*
	 * Number Type enum
	 */
	public enum NUMBERTYPE 
	{
		/// <summary>
		/// Each value selects a sprite-name prefix in GetSpriteName.
		/// </summary>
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
		MAX
	}
	/*
	 * Pivot Type Enum
	 */
	public enum PIVOT
	{
		CENTER,
		LEFT,
		RIGHT,
		/// <summary>
		/// MAX has no case in PivotSetting, so no positions are assigned for it.
		/// </summary>
		MAX
	}
	/*
	 * Number Component
	 */
	public NUMBERTYPE NType;
	public PIVOT NPivot;
	/// <summary>
	/// Text to render; each char becomes one glyph, and the pivot routines loop over its length
	/// while indexing Objects in parallel.
	/// </summary>
	public string NumberData;
	/*
	 * Settin Depth Property
	 */
	private int nowDepth;
	public bool AutoStart = true;
	/// <summary>
	/// Horizontal spacing added between neighbouring glyphs in every layout routine.
	/// </summary>
	public float NumberGab = 1.0f;
	/// <summary>
	/// One Transform per character of NumberData, in string order; rebuilt by StringSetting and
	/// SetBattleInit.
	/// </summary>
	private Transform[] Objects;
	
	private SpriteRenderer[] BattleNumberRenderer;
	private UISprite[] Images;
	
	private Vector3 TempVector;
	
	/// <summary>
	/// Filled by SetBattleInit and searched by name in GetSpriteIdx.
	/// </summary>
	private Sprite[] BattleSprites;
	
	// Use this for initialization
	void Start ()
	{
		// With AutoStart off, nothing is built until a caller uses a public StringSetting
		// overload.
		if(AutoStart)
			StringSetting ();
	}
	
	/// <summary>
	/// Order matters: old glyphs are cleared, a new Objects array sized to NumberData is filled,
	/// and only then can PivotSetting read widths from the new sprites.
	/// </summary>
	private void StringSetting()
	{
		/*
		 * 기존 넘버 오브젝트가 있을 경우 제거해 준다.
		 */
		if(Objects != null)
		{
			// Old glyphs are destroyed before the array is replaced, so repeated calls do not
			// stack children.
			for(int i=0;i<Objects.Length;i++)
				DestroyObject(Objects[i].gameObject);
		}
		Objects = null;
		
		/*
		 * 넘버 데이터를 문자로 변경후 개수 만큼 넘버 오브젝트를 생성해 준다.
		 */
		char[] NumArr = NumberData.ToCharArray();
		// An empty string returns here with Objects left null, so the old glyphs are removed and
		// nothing is shown.
		if(NumArr.Length <= 0)
			return;
		Objects = new Transform[NumArr.Length];

		for(int i=0;i<NumArr.Length;i++)
		{
			CharMaker(NumArr[i], i);
		}
		/*
		 * 넘버의 피봇을 설정해 준다.
		 */
		PivotSetting();
	}
	
	/// <summary>
	/// Replaces NumberData and rebuilds every glyph; depth keeps its previous value.
	/// </summary>
	public void StringSetting(string _Data)
	{
		NumberData = _Data;
		StringSetting();
	}
	
	/// <summary>
	/// Depth is stored before the rebuild so CharMaker applies it to each new glyph.
	/// </summary>
	public void StringSetting(string _Data, int _depth)
	{
		NumberData = _Data;
		nowDepth = _depth;
		StringSetting();
	}
	
	/// <summary>
	/// Builds battle glyphs from the current NumberData; it must run before SetBattleString, which
	/// reuses Objects and BattleNumberRenderer and only swaps sprites.
	/// </summary>
	public void SetBattleInit(string _Data)
	{	
		/*
		 * 넘버 데이터를 문자로 변경후 개수 만큼 넘버 오브젝트를 생성해 준다.
		 */
		char[] NumArr = NumberData.ToCharArray();
		if(NumArr.Length <= 0)
			return;
		Objects = new Transform[NumArr.Length];
		BattleNumberRenderer = new SpriteRenderer[NumArr.Length];
		
		// Loaded once here; BattleCharMaker reads this array on every later update.
		BattleSprites = Resources.LoadAll<Sprite>("UiImages/Common/Numbers/BattleNumbers");
		for(int i = 0; i < NumArr.Length; i++)
			BattleCharInstance(NumArr[i], i);
	}
	
	public void SetBattleString(string _Data)
	{
		NumberData = _Data;
		/*
		 * 넘버 데이터를 문자로 변경후 개수 만큼 넘버 오브젝트를 생성해 준다.
		 */
		char[] NumArr = NumberData.ToCharArray();
		if(NumArr.Length <= 0)
			return;
		// Loops over the existing glyphs, not the new string; a longer string is cut to the glyph
		// count.
		if(NumArr.Length > Objects.Length)
			NumberData = _Data.Substring(0, Objects.Length);
		for(int i = 0; i < Objects.Length; i++)
		{
			// Surplus glyphs are hidden rather than destroyed, so a later, longer string can
			// reactivate them.
			if(i < NumArr.Length)
			{
				if(!Objects[i].gameObject.activeSelf)
					Objects[i].gameObject.SetActive(true);
				BattleCharMaker(NumArr[i], i);
			}
			else
			{
				Objects[i].gameObject.SetActive(false);
			}
		}
		/*
		 * 넘버의 피봇을 설정해 준다.
		 */
		BattleCenterPivotSetting();
	}
	
	/*
	 * 재활용을 위해 Recycle을 해준다.
	 */
	public void SetRecycle()
	{
		// Caches each glyph's UISprite in Images, index-matched with Objects.
		Images = new UISprite[Objects.Length];
		for(int i=0;i<Objects.Length;i++)
		{
			Images[i] = Objects[i].GetComponent<UISprite>();
		}
	}
	
	/*
	 * 넘버 알파값 설정해 준다.
	 */
	public void AlphaSetting(float _alpha)
	{
		// Needs Objects to be built; gives every glyph the same alpha.
		for(int i=0;i<Objects.Length;i++)
		{
			Objects[i].GetComponent<UISprite>().alpha = _alpha;
		}
	}
	
	private void PivotSetting()
	{
		/*
		 * 넘버의 피봇에 맞게 Pivot Setting를 해준다.
		 */
		switch(NPivot)
		{
		case PIVOT.CENTER :
			CenterPivotSetting();	
			break;
			
		case PIVOT.LEFT :
			LeftPivotSetting();
			break;
			
		case PIVOT.RIGHT :
			RightPivotSetting();
			break;
		}
	}
	
	private float GetNumWidth(int index)
	{
		// After MakePixelPerfect in CharMaker, this width is the sprite's pixel width.
		UISprite sprite = Objects[index].GetComponent<UISprite>();
		return sprite.width;
	}
	
	private void LeftPivotSetting()
	{
		// Glyphs run rightward from x = 0, and each centre is StartX plus half its width; for two
		// 20-wide glyphs with gap 1 the centres are 10 and 31.
		float StartX = 0.0f;
		for(int i=0;i<NumberData.Length;i++)
		{
			TempVector.Set(StartX + GetNumWidth(i) / 2, 0.0f, 0.0f);
			Objects[i].localPosition = TempVector;
			StartX += GetNumWidth(i) + NumberGab;
		}
	}
	
	private void RightPivotSetting()
	{
		// Walks from the last character to the first so the row ends at x = 0; for two 20-wide
		// glyphs with gap 1 the last centre is -10, StartX becomes -21, and the first centre is
		// -31.
		float StartX = 0.0f;
		for(int i=0;i<NumberData.Length;i++)
		{
			TempVector.Set(StartX - GetNumWidth(NumberData.Length-1-i) / 2, 0.0f, 0.0f);
			Objects[NumberData.Length-1-i].localPosition = TempVector;
			StartX -= GetNumWidth(NumberData.Length-1-i) + NumberGab;
		}
	}
	
	/// <summary>
	/// Starts at minus half the total width so the row is centred on x = 0; for two 20-wide glyphs
	/// with gap 1, StartX ends at -20 - 0.5 = -20.5 and the glyphs sit at -10.5 and 10.5.
	/// </summary>
	private void CenterPivotSetting()
	{
		float StartX = 0.0f;
		
		/*
		 * 넘버의 길이만큼 피봇을 설정
		 */
		for(int i=0;i<NumberData.Length;i++)
		{
			StartX -= GetNumWidth(i) / 2;
		}
		
		// n glyphs have n-1 gaps, and half of that spacing goes on the left.
		StartX -= (NumberData.Length-1)*NumberGab/2;
		for(int i=0;i<NumberData.Length;i++)
		{
			TempVector.Set(StartX + GetNumWidth(i) / 2, 0.0f, 0.0f);
			Objects[i].localPosition = TempVector;
			StartX += GetNumWidth(i) + NumberGab;
		}
	}
	
	/// <summary>
	/// Centring pass for battle glyphs that measures each width from its sprite's textureRect, so
	/// it needs BattleNumberRenderer filled by SetBattleInit.
	/// </summary>
	private void BattleCenterPivotSetting()
	{
		float StartX = 0.0f;
		
		for(int i=0;i<NumberData.Length;i++)
		{
			StartX -= BattleNumberRenderer[i].sprite.textureRect.width / 2;
		}
		
		StartX -= (NumberData.Length-1)*NumberGab/2;
		for(int i=0;i<NumberData.Length;i++)
		{
			TempVector.Set(StartX + BattleNumberRenderer[i].sprite.textureRect.width, 0.0f, 0.0f);
			Objects[i].localPosition = TempVector;
			StartX += BattleNumberRenderer[i].sprite.textureRect.width + NumberGab;
		}
	}
	
	/// <summary>
	/// Each supported character adds the same prefab as a child through NGUITools.AddChild, sets
	/// its depth and sprite name, and resizes it with MakePixelPerfect; only the sprite name
	/// differs. A character without a case creates nothing and leaves Objects[_idx] unset.
	/// </summary>
	private void CharMaker(char _char, int _idx)
	{
		/*
		 * 해당하는 문자에 맞는 넘버 오브젝트를 만들어 주고 해당 스프라이트의 이름을 맞게 변경을 해준다.
		 */
		switch(_char)
		{
		
		/*numer*/
		case '0' :
			// Digits use themselves as the suffix: '0' with NType WBLUE gives "WBlue_0".
			Transform TempNumber = NGUITools.AddChild(this.gameObject, Resources.Load("pjcR/LoadR/NumberPref") as GameObject).transform;
			UISprite TempNumberSprite = TempNumber.GetComponent<UISprite>();
			TempNumberSprite.depth = nowDepth;
			TempNumberSprite.spriteName = GetSpriteName(""+_char);
			
			TempNumberSprite.MakePixelPerfect();
			
			Objects[_idx] = TempNumber;
			break;
		case '1' :
			Transform TempNumber1 = NGUITools.AddChild(this.gameObject, Resources.Load("pjcR/LoadR/NumberPref") as GameObject).transform;
			UISprite TempNumberSprite1 = TempNumber1.GetComponent<UISprite>();
			TempNumberSprite1.depth = nowDepth;
			TempNumberSprite1.spriteName = GetSpriteName(""+_char);
			
			TempNumberSprite1.MakePixelPerfect();

			Objects[_idx] = TempNumber1;
			break;
		case '2' :
			Transform TempNumber2 = NGUITools.AddChild(this.gameObject, Resources.Load("pjcR/LoadR/NumberPref") as GameObject).transform;
			UISprite TempNumberSprite2 = TempNumber2.GetComponent<UISprite>();
			TempNumberSprite2.depth = nowDepth;
			TempNumberSprite2.spriteName = GetSpriteName(""+_char);
			
			TempNumberSprite2.MakePixelPerfect();

			Objects[_idx] = TempNumber2;
			break;
		case '3' :
			Transform TempNumber3 = NGUITools.AddChild(this.gameObject, Resources.Load("pjcR/LoadR/NumberPref") as GameObject).transform;
			UISprite TempNumberSprite3 = TempNumber3.GetComponent<UISprite>();
			TempNumberSprite3.depth = nowDepth;
			TempNumberSprite3.spriteName = GetSpriteName(""+_char);
			
			TempNumberSprite3.MakePixelPerfect();

			Objects[_idx] = TempNumber3;
			break;
		case '4' :
			Transform TempNumber4 = NGUITools.AddChild(this.gameObject, Resources.Load("pjcR/LoadR/NumberPref") as GameObject).transform;
			UISprite TempNumberSprite4 = TempNumber4.GetComponent<UISprite>();
			TempNumberSprite4.depth = nowDepth;
			TempNumberSprite4.spriteName = GetSpriteName(""+_char);
			
			TempNumberSprite4.MakePixelPerfect();

			Objects[_idx] = TempNumber4;
			break;
		case '5' :
			Transform TempNumber5 = NGUITools.AddChild(this.gameObject, Resources.Load("pjcR/LoadR/NumberPref") as GameObject).transform;
			UISprite TempNumberSprite5 = TempNumber5.GetComponent<UISprite>();
			TempNumberSprite5.depth = nowDepth;
			TempNumberSprite5.spriteName = GetSpriteName(""+_char);
			
			TempNumberSprite5.MakePixelPerfect();

			Objects[_idx] = TempNumber5;
			break;
		case '6' :
			Transform TempNumber6 = NGUITools.AddChild(this.gameObject, Resources.Load("pjcR/LoadR/NumberPref") as GameObject).transform;
			UISprite TempNumberSprite6 = TempNumber6.GetComponent<UISprite>();
			TempNumberSprite6.depth = nowDepth;
			TempNumberSprite6.spriteName = GetSpriteName(""+_char);
			
			TempNumberSprite6.MakePixelPerfect();

			Objects[_idx] = TempNumber6;
			break;
		case '7' :
			Transform TempNumber7 = NGUITools.AddChild(this.gameObject, Resources.Load("pjcR/LoadR/NumberPref") as GameObject).transform;
			UISprite TempNumberSprite7 = TempNumber7.GetComponent<UISprite>();
			TempNumberSprite7.depth = nowDepth;
			TempNumberSprite7.spriteName = GetSpriteName(""+_char);
			
			TempNumberSprite7.MakePixelPerfect();

			Objects[_idx] = TempNumber7;
			break;
		case '8' :
			Transform TempNumber8 = NGUITools.AddChild(this.gameObject, Resources.Load("pjcR/LoadR/NumberPref") as GameObject).transform;
			UISprite TempNumberSprite8 = TempNumber8.GetComponent<UISprite>();
			TempNumberSprite8.depth = nowDepth;
			TempNumberSprite8.spriteName = GetSpriteName(""+_char);
			
			TempNumberSprite8.MakePixelPerfect();

			Objects[_idx] = TempNumber8;
			break;
		case '9' :
			Transform TempNumber9 = NGUITools.AddChild(this.gameObject, Resources.Load("pjcR/LoadR/NumberPref") as GameObject).transform;
			UISprite TempNumberSprite9 = TempNumber9.GetComponent<UISprite>();
			TempNumberSprite9.depth = nowDepth;
			TempNumberSprite9.spriteName = GetSpriteName(""+_char);
			
			TempNumberSprite9.MakePixelPerfect();

			Objects[_idx] = TempNumber9;
			break;
			
		/*simbol*/
		case '/' :
			// Symbols map to fixed suffixes; '/' with JHSCORE gives "score_Font_s".
			Transform TempSlash = NGUITools.AddChild(this.gameObject, Resources.Load("pjcR/LoadR/NumberPref") as GameObject).transform;
			UISprite TempSlashSprite = TempSlash.GetComponent<UISprite>();
			TempSlashSprite.depth = nowDepth;
			TempSlashSprite.spriteName = GetSpriteName("s");
			
			TempSlashSprite.MakePixelPerfect();

			Objects[_idx] = TempSlash;
			break;
		case '+' :
			Transform TempPlus = NGUITools.AddChild(this.gameObject, Resources.Load("pjcR/LoadR/NumberPref") as GameObject).transform;
			UISprite TempPlusSprite = TempPlus.GetComponent<UISprite>();
			TempPlusSprite.depth = nowDepth;
			TempPlusSprite.spriteName = GetSpriteName("plus");
			
			TempPlusSprite.MakePixelPerfect();

			Objects[_idx] = TempPlus;
			break;
			
		case '-' :
			Transform TempMinus = NGUITools.AddChild(this.gameObject, Resources.Load("pjcR/LoadR/NumberPref") as GameObject).transform;
			UISprite TempMinusSprite = TempMinus.GetComponent<UISprite>();
			TempMinusSprite.depth = nowDepth;
			TempMinusSprite.spriteName = GetSpriteName("minus");

			TempMinusSprite.MakePixelPerfect();

			Objects[_idx] = TempMinus;
			break;
			
		case ':' :
			Transform TempTime = NGUITools.AddChild(this.gameObject, Resources.Load("pjcR/LoadR/NumberPref") as GameObject).transform;
			UISprite TempTimeSprite = TempTime.GetComponent<UISprite>();
			TempTimeSprite.depth = nowDepth;
			TempTimeSprite.spriteName = GetSpriteName("t");
			
			TempTimeSprite.MakePixelPerfect();

			Objects[_idx] = TempTime;
			break;
		case '%' :
			Transform TempPercent = NGUITools.AddChild(this.gameObject, Resources.Load("pjcR/LoadR/NumberPref") as GameObject).transform;
			UISprite TempPercentSprite = TempPercent.GetComponent<UISprite>();
			TempPercentSprite.depth = nowDepth;
			TempPercentSprite.spriteName = GetSpriteName("p");
			
			TempPercentSprite.MakePixelPerfect();

			Objects[_idx] = TempPercent;
			break;
		case '(' :
			Transform TempLeft = NGUITools.AddChild(this.gameObject, Resources.Load("pjcR/LoadR/NumberPref") as GameObject).transform;
			UISprite TempLeftSprite = TempLeft.GetComponent<UISprite>();
			TempLeftSprite.depth = nowDepth;
			TempLeftSprite.spriteName = GetSpriteName("k");
			
			TempLeftSprite.MakePixelPerfect();

			Objects[_idx] = TempLeft;
			break;
		case ')' :
			Transform TempRight = NGUITools.AddChild(this.gameObject, Resources.Load("pjcR/LoadR/NumberPref") as GameObject).transform;
			UISprite TempRightSprite = TempRight.GetComponent<UISprite>();
			TempRightSprite.depth = nowDepth;
			TempRightSprite.spriteName = GetSpriteName("kk");
			
			TempRightSprite.MakePixelPerfect();

			Objects[_idx] = TempRight;
			break;
		// Comma and period share one glyph sprite.
		case ',' :
		case '.' :
			Transform TempDot = NGUITools.AddChild(this.gameObject, Resources.Load("pjcR/LoadR/NumberPref") as GameObject).transform;
			UISprite TempDotSprite = TempDot.GetComponent<UISprite>();
			TempDotSprite.depth = nowDepth;
			TempDotSprite.spriteName = GetSpriteName("c");
			
			TempDotSprite.MakePixelPerfect();

			Objects[_idx] = TempDot;
			break;
		}
	}
	
	private void BattleCharInstance(char _char, int _idx)
	{
		/*
		 * 해당하는 문자에 맞는 넘버 오브젝트를 만들어 주고 해당 스프라이트의 이름을 맞게 변경을 해준다.
		 */
		switch(_char)
		{
		case '0' :
		case '1' :
		case '2' :
		case '3' :
		case '4' :
		case '5' :
		case '6' :
		case '7' :
		case '8' :
		case '9' :
			Transform TempNumber = ((GameObject) Instantiate(Resources.Load("UiImages/Common/Numbers/BattleNumberPrefab"))).transform;
			// Setting parent directly keeps the new object's world position rather than its local
			// one.
			TempNumber.parent = this.transform;
			
			BattleNumberRenderer[_idx] = TempNumber.GetComponent<SpriteRenderer>();
			// GetSpriteName builds the name and GetSpriteIdx turns it into an index into
			// BattleSprites.
			BattleNumberRenderer[_idx].sprite = BattleSprites[GetSpriteIdx(GetSpriteName(""+_char))];
			
			Objects[_idx] = TempNumber;
			
			break;
		}
	}
	
	private void BattleCharMaker(char _char, int _idx)
	{
		/*
		 * 해당하는 문자에 맞게 넘버 오브젝트의 스프라이트를 변경해 준다.
		 */
		switch(_char)
		{
		case '0' :
		case '1' :
		case '2' :
		case '3' :
		case '4' :
		case '5' :
		case '6' :
		case '7' :
		case '8' :
		case '9' :
			// Reuses the existing child and only swaps its sprite, so updates create no objects.
			Objects[_idx].GetComponent<SpriteRenderer>().sprite = BattleSprites[GetSpriteIdx(GetSpriteName(""+_char))];
			break;
		}
	}
	
	/*
	 * 해당하는 스프라이트 이름의 인덱스를 불러 온다.
	 */
	private int GetSpriteIdx(string _name)
	{
		// Linear search by name; the first match wins.
		for(int i=0;i<BattleSprites.Length;i++)
		{
			if(BattleSprites[i].name == _name)
				return i;
		}
		// An unknown name falls back to the first loaded sprite instead of failing.
		return 0;
	}
	
	/// <summary>
	/// Joins the NType prefix and the given suffix; for example STAGEN and "3" give "Stage_num_3".
	/// </summary>
	private string GetSpriteName(string _name)
	{
		string SpriteName = string.Empty;
		switch(NType)
		{
		case NUMBERTYPE.WBLUE :
			SpriteName = "WBlue_";
			break;
		case NUMBERTYPE.WRED :
			SpriteName = "WRed_";
			break;
		case NUMBERTYPE.STAGEC :
			SpriteName = "Stage_num";
			break;
		case NUMBERTYPE.STAGEN :
			SpriteName = "Stage_num_";
			break;
		case NUMBERTYPE.WSCORE :
			SpriteName = "score";
			break;
		case NUMBERTYPE.NEWSTATEN :
			SpriteName = "New_Stage_Num_";
			break;
		case NUMBERTYPE.JHSCORE :
			SpriteName = "score_Font_";
			break;
		case NUMBERTYPE.GAMETURN :
			SpriteName = "Timer_Font_";
			break;
		case NUMBERTYPE.PURCHARGE_NUM :
			SpriteName = "Font_money_";
			break;
		case NUMBERTYPE.PURCHARGE_SUM :
			SpriteName = "Font_buy_";
			break;
		case NUMBERTYPE.MOONCHARGE_BB :
			SpriteName = "bb_Font_";
			break;
		case NUMBERTYPE.STAGE_NUM :
			SpriteName = "Font_";
			break;
		case NUMBERTYPE.STAGE_NUM2 :
			SpriteName = "Stage_Font_";
			break;
		}
		return SpriteName+_name;
	}
}
