/*
 * Drives a chapter-select ring: twelve star slots sit on a 600 by 470 ellipse, 50 degrees apart,
 * and the single angle nowD sets every slot's position, rotation, scale and visibility through
 * SpinPosSet. Horizontal drags on the "Map" collider rotate nowD directly. On release the recent
 * drag deltas become a decaying fling, which ends in a one-degree-per-step snap to a slot boundary
 * that sets nowAreaIdx. Arrow and quick buttons instead glide nowD to a target slot in twenty
 * fixed steps. FixedUpdate runs fling, snap and glide in that order, while Update handles touch
 * input, the map button and the bobbing arrows.
 */
using UnityEngine;
using System.Collections;

public class SpinAreaManager : MonoBehaviour {
	/// <summary>
	/// A fling lasts at most this many fixed steps, even if its speed is still above FIXDEGREE.
	/// </summary>
	const int SCROLLFRAME = 30;
	const int STARNUM = 12;
	/// <summary>
	/// Angular spacing between neighbouring slots; chapter n is centred when nowD equals -(n-1)*50,
	/// so chapter 12 sits at -550, the ring's limit.
	/// </summary>
	const float STARGABDEGREE = 50f;
	/// <summary>
	/// Slots 70 degrees or more from the top are deactivated; closer ones shrink linearly toward
	/// zero at this edge.
	/// </summary>
	const float STARENABLEANGLE = 70f;
	/// <summary>
	/// A fling stops once its per-step speed in degrees is no more than this.
	/// </summary>
	const float FIXDEGREE = 1f;
	/// <summary>
	/// Step count both for arrow and quick glides and for the star UI fade.
	/// </summary>
	const float QUICKFRAME = 20f;
	/// <summary>
	/// Length of the ring buffer of drag deltas that is averaged into the fling speed.
	/// </summary>
	const int SCROLLVALUENUM = 5;
	/// <summary>
	/// Pixels of drag per degree of rotation, and also the dead zone in pixels before a drag
	/// counts.
	/// </summary>
	const float DRAGRATE = 5f;
	const int CIRCLEMAXWIDTH = 600;
	const int CIRCLEMAXHEIGHT = 470;

	/// <summary>
	/// Direction FixSetting picks for the snap; FixScrollUpdate acts on DIR_LEFT and DIR_RIGHT.
	/// </summary>
	enum DIRTYPE
	{
		DIR_RIGHT=0,
		DIR_LEFT,
		DIR_RETURNR,
		DIR_RETURNL,
		MAX,
	};

	Camera GuiCamera;
	bool b_MapDraged;
	/// <summary>
	/// Screen x of the touch that started the drag.
	/// </summary>
	float MapClkedHeight;

	public Transform TransPanel;
	public UILabel StarName;
	public UIPanel StarUIPanel;
	public UISprite Button_Arrow;
	public UISprite Button_Lock;

	bool b_Scroll;
	int nowSFrame;
	/// <summary>
	/// Ring buffer, indexed by lastIdx, of how far nowD moved on each of the last accepted drag
	/// updates.
	/// </summary>
	float[] LastValues;
	/// <summary>
	/// Fling speed in degrees per fixed step, decayed by 39/40 each step.
	/// </summary>
	float scrollBase;
	int lastIdx;

	Vector3 TempPos;
	Vector3[] StarPos;
	Transform[] StarTrans;
	GameObject[] StarObjects;

	/// <summary>
	/// 1-based chapter of the centred slot; changed only when a snap or glide finishes.
	/// </summary>
	int nowAreaIdx;
	int quickAreaIdx;

	DIRTYPE nowDir;

	Quaternion TempQ;
	Vector3 TempD;
	/// <summary>
	/// nowD at drag start; each drag update is computed from it rather than accumulated.
	/// </summary>
	float TSBaseD;
	/// <summary>
	/// Ring angle in degrees, kept between -550 and 0.
	/// </summary>
	float nowD;

	bool b_Fix;
	bool b_Quick;

	/// <summary>
	/// During a snap, nowD's offset from the slot boundary, stepped by one each frame alongside
	/// nowD.
	/// </summary>
	float FixMoveValue;

	/// <summary>
	/// Target angle of a glide, and the total distance at its start; each step moves one twentieth
	/// of that distance.
	/// </summary>
	float QuickD;
	float QuickMoveValue;

	/// <summary>
	/// Set at the start of StarUIEnable, so repeated hide or show requests only fade once.
	/// </summary>
	bool b_StarUI = true;

	bool b_FRankListOn;
	bool b_FRankAni;
	bool[] b_FRankOnOff;

	int CurAbleChapter;

	bool bInMove = true;// THIS VARIABLE HAVE TO Contol Button Move Using MAGIC NUMBER!!!

	public GameObject leftObj;
	public GameObject rightObj;
	float fPos;

	Holmes holmes;
	Annie annie;

	bool bMapButtonPress;
	TempAreaMapButton mapButton;

	public BoxCollider lineBoxCollider;

	/// <summary>
	/// Does nothing while a snap or glide runs, but a new touch on the map interrupts a fling by
	/// clearing b_Scroll.
	/// </summary>
	void StageCheck()
	{
		if(b_Fix || b_Quick){
			return;
		}

		if(Game.GetTouchDown())
		{
			Ray ray = GuiCamera.ScreenPointToRay (Game.GetTouchPosition());
			
			RaycastHit Hit;
			if( Physics.Raycast (ray, out Hit, 1000 , GuiCamera.cullingMask) )
			{
				
				// Starting a drag resets the delta buffer and anchors the drag to the current
				// angle.
				if(Hit.collider.name == "Map"){
					b_MapDraged = true;
					MapClkedHeight = Game.GetTouchPosition ().x;

					for(int i=0;i<LastValues.Length;i++){
						LastValues[i] = 0;
					}

					TSBaseD = nowD;
					lastIdx = 0;

					b_Scroll = false;
					b_Fix = false;
					b_Quick = false;
					nowSFrame = 0;

					FixMoveValue = 0;
					return;
				}
			}
		}

		// The buffered deltas are summed and divided by five even if fewer were recorded, so short
		// drags fling slower; e.g. deltas 4, 6 and three zeros give scrollBase 2.
		if(b_MapDraged && Game.GetTouchUp ()){

			b_MapDraged = false;

			scrollBase = 0;
			for(int i=0;i<LastValues.Length;i++){
				scrollBase += LastValues[i];
			}

			scrollBase /= SCROLLVALUENUM;

			b_Scroll = true;
		}

		if(b_MapDraged)
		{
			float dragValue = (Game.GetMovePosition ().x - MapClkedHeight);

			// Moves under five pixels are ignored, so a tap does not hide the star UI.
			if(Mathf.Abs(dragValue) > DRAGRATE){

				if(b_StarUI){
					StopCoroutine("StarUIEnable");
					StartCoroutine("StarUIEnable",false);
				}

				// Example: starting at nowD -100, dragging 100 pixels right gives degree -80.
				float degree = dragValue / DRAGRATE + TSBaseD;

				// Updates outside the open range (-550, 0) are dropped, so the ring stops at the
				// end slots and the buffer keeps its last values.
				if(degree < 0 && degree > -550){
					LastValues[lastIdx] = degree - nowD;
					nowD = degree;

					Game.PlaySE("Eff_Chapter_000");

					SpinPosSet(nowD);

					lastIdx ++;

					if(lastIdx >= SCROLLVALUENUM){
						lastIdx = 0;
					}
				}
			}
		}
		
	}

	/// <summary>
	/// Places slot i at angle _Degree + i*50 on the ellipse, rotated by the opposite angle; e.g. at
	/// -100, slot 2 is at the top with scale 1, slots 1 and 3 are 50 degrees off with scale about
	/// 0.29, and slot 4 at 100 degrees is deactivated.
	/// </summary>
	void SpinPosSet(float _Degree)
	{
		for(int i=0;i<StarTrans.Length;i++){
			TempD.z = -i*STARGABDEGREE - _Degree;
			TempQ.eulerAngles = TempD;
			StarTrans[i].rotation = TempQ;

			TempPos.x = CIRCLEMAXWIDTH * Mathf.Sin((_Degree + i*STARGABDEGREE) * Mathf.Deg2Rad);
			TempPos.y = CIRCLEMAXHEIGHT * Mathf.Cos((_Degree + i*STARGABDEGREE) * Mathf.Deg2Rad);
			TempPos.z = 0;
			
			StarTrans[i].localPosition = TempPos;
			
			// SetActive is called only when the active state has to change.
			if(TempD.z < STARENABLEANGLE && TempD.z > -STARENABLEANGLE){
				if(!StarObjects[i].activeSelf){
					StarObjects[i].SetActive(true);
				}

				StarTrans[i].localScale = Vector3.one * (1 - Mathf.Abs(TempD.z) / STARENABLEANGLE);
			}else{
				if(StarObjects[i].activeSelf){
					StarObjects[i].SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Glides one slot back; e.g. from chapter 3 at -100 the target is -50 and QuickMoveValue -50,
	/// so nowD rises 2.5 per step.
	/// </summary>
	public void LeftClk()
	{
		// Ignored while the ring is flinging, snapping or auto-moving, as in QuickClk.
		if(b_Scroll|| b_Fix || b_Quick){
			return;
		}

		b_MapDraged = false;

		quickAreaIdx = nowAreaIdx - 1;
		
		// Chapter 1 has no previous slot.
		if(nowAreaIdx < 2){
			return;
		}
		
		QuickD = -(quickAreaIdx - 1) * STARGABDEGREE;
		QuickMoveValue = nowD - QuickD;
		
		b_Quick = true;

		Game.PlaySE("Eff_Chapter_005");

		if(b_StarUI){
			StopCoroutine("StarUIEnable");
			StartCoroutine("StarUIEnable",false);
		}

	}

	public void RightClk()
	{
		// Ignored while the ring is flinging, snapping or auto-moving, as in QuickClk.
		if(b_Scroll|| b_Fix || b_Quick){
			return;
		}

		b_MapDraged = false;

		quickAreaIdx = nowAreaIdx+1;
		
		// Chapter 12 has no next slot.
		if(nowAreaIdx > STARNUM - 1){
			return;
		}
		
		QuickD = -(quickAreaIdx - 1) * STARGABDEGREE;
		QuickMoveValue = nowD - QuickD;
		
		b_Quick = true;

		Game.PlaySE("Eff_Chapter_005");


		if(b_StarUI){
			StopCoroutine("StarUIEnable");
			StartCoroutine("StarUIEnable",false);
		}

	}

	/// <summary>
	/// Opens the centred chapter; a fling or snap blocks it, but a glide in progress does not.
	/// </summary>
	public void StarClk()
	{
		if(b_Scroll|| b_Fix){
			return;
		}

		// Chapters past Game.LASTCHAPTER get a not-open popup, and released ones past
		// CurAbleChapter a locked popup, both with the same sound.
		if(nowAreaIdx > Game.LASTCHAPTER){
			Game.PopUpSetting(PopUpManager.POPMESSAGE.NOTOPENCHAPTER, PopUpManager.POPTYPE.OK, null);
			Game.PlaySE("Eff_Chapter_003");
			return;
		}

        if (nowAreaIdx > CurAbleChapter)
        {
            Game.PopUpSetting(PopUpManager.POPMESSAGE.NOTABLECHAPTER, PopUpManager.POPTYPE.OK, null);
            Game.PlaySE("Eff_Chapter_003");
        }
        else
        {
			ToStageScene();
			Game.PlaySE("Eff_Stage_007");
        }
	}

	/// <summary>
	/// Sets the chapter, stage 0, the STAGE state and the change flag on Game; nothing here loads
	/// the scene.
	/// </summary>
	public void ToStageScene(){
		Game.iGameChapter = nowAreaIdx;
		Game.iGameStage = 0;
		Game.gameState = GameState.STAGE;
		Game.bStateChange = true;
	}

	public void QuickClk()
	{
		if(b_Scroll|| b_Fix || b_Quick){
			return;
		}
		
		// Glides straight to the highest unlocked chapter, possibly across several slots, still in
		// twenty steps.
		quickAreaIdx = CurAbleChapter;

		if(nowAreaIdx == quickAreaIdx){
			return;
		}

		QuickD = -(quickAreaIdx - 1) * STARGABDEGREE;
		QuickMoveValue = nowD - QuickD;

		b_Quick = true;

		Game.PlaySE("Eff_Chapter_005");

		if(b_StarUI){
			StopCoroutine("StarUIEnable");
			StartCoroutine("StarUIEnable",false);
		}
	}

	/// <summary>
	/// Stops the music and destroys the two characters made in Start along with this object.
	/// </summary>
	void Control_Destroy()
	{
		AudioController.StopMusic();
		Destroy(holmes.gameObject);
		Destroy(annie.gameObject);
		Destroy(this.gameObject);
	}

	// Use this for initialization
	void Start () {
		// Builds the scene: map button and top UI, then the twelve slots with planets and
		// earned-star effects, then centres the slot of the highest unlocked chapter.
		mapButton = (Instantiate(Resources.Load ("pjcR/Map_btn/Map_btn")) as GameObject).GetComponent<TempAreaMapButton>();
		mapButton.transform.parent = transform;


		mapButton.SetIcon (Game.GetChapterAble () - 1);

		mapButton.anim.Play ("Map_btn_Ani",-1,0f);
		mapButton.name = "Map_btn";


		GuiCamera = GameObject.Find ("UiCamera").GetComponent<Camera>();
		TempPos = Vector3.zero;
		TempQ = new Quaternion ();
		TempD = Vector3.zero;
		LastValues = new float[SCROLLVALUENUM];

		Game.PlayBGM ("Bgm_Chapter_000");
		Game.LoadPop();

		Game.topUI = NGUITools.AddChild (GameObject.Find ("UI Root"), Resources.Load ("pjcR/LoadR/StageTop") as GameObject).GetComponent<TopUI> ();
		Game.topUI.parentIdx = 1;
		Game.topUI.SetStageText ();


		StarPos = new Vector3[STARNUM];
		StarTrans = new Transform[STARNUM];
		StarObjects = new GameObject[STARNUM];

		TempPos.Set (Game.fWidth2 - 100, -Game.fHeight2 + 100, 0);
		TempPos.Set(Game.fWidth2 - 60, -Game.fHeight2 + 220, 0);

		CurAbleChapter = Game.GetChapterAble ();
		nowAreaIdx = CurAbleChapter;

		Button_Arrow.enabled = true;
		
		Object[] Stars = new Object[3];
		for(int i=0;i<3;i++){
			Stars[i] = Resources.Load("Play/NewEffect/ChapterStar_"+(i+1));
		}

		GameObject star = Resources.Load("pjcR/LoadR/SpinStar") as GameObject;

		GameObject planet = null;

		// Slot i gets its planet prefab when connectCount > i, that is when chapter i+1 is
		// unlocked and within Game.LASTCHAPTER; slot 0 always gets Aries, and slots 5 and up
		// always get the generic lock sprite.
		long connectCount = CurAbleChapter ;
		if (connectCount > Game.LASTCHAPTER)
			connectCount = Game.LASTCHAPTER;

		for(int i=0;i<STARNUM;i++){
			Transform tStar = NGUITools.AddChild (TransPanel.gameObject, star).transform;
			tStar.name = "Star" + (i+1);
			tStar.parent = TransPanel;

			switch(i){

			case 0:
				planet = Instantiate (Resources.Load ("Play/Planet/Aries")) as GameObject;
				break;

			case 1:
				if(connectCount > i)
					planet = Instantiate (Resources.Load ("Play/Planet/Libra")) as GameObject;
				else
				{
					planet = new GameObject("Libra_lock");
					planet.AddComponent<SpriteRenderer>();
					planet.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("pjcR/SpinArea/Libra_lock");
					planet.GetComponent<SpriteRenderer>().sortingOrder = 3;
				}
				break;

			case 2:
				if(connectCount > i)
					planet = Instantiate (Resources.Load ("Play/Planet/Aqua")) as GameObject;
				else
				{
					planet = new GameObject("Aquarius_lock");
					planet.AddComponent<SpriteRenderer>();
					planet.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("pjcR/SpinArea/Aquarius_lock");
					planet.GetComponent<SpriteRenderer>().sortingOrder = 3;
				}
				break;

			case 3:
				if(connectCount > i)
					planet = Instantiate (Resources.Load ("Play/Planet/Goat")) as GameObject;
				else
				{
					planet = new GameObject("goat_lock");
					planet.AddComponent<SpriteRenderer>();
					planet.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("pjcR/SpinArea/goat_lock");
					planet.GetComponent<SpriteRenderer>().sortingOrder = 3;
				}
				break;
			case 4:
				if(connectCount > i)
					planet = Instantiate (Resources.Load ("Play/Planet/Cancer")) as GameObject;
				else
				{
					planet = new GameObject("Cancer_lock");
					planet.AddComponent<SpriteRenderer>();
					planet.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("pjcR/SpinArea/crab_lock");
					planet.GetComponent<SpriteRenderer>().sortingOrder = 3;
				}
				break;

			default:
				planet = new GameObject("Chapters_lock");
				planet.AddComponent<SpriteRenderer>();
				planet.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("pjcR/SpinArea/Chapters_lock");
				planet.GetComponent<SpriteRenderer>().sortingOrder = 3;
				break;
				
			}
			
			StarPos[i].x = CIRCLEMAXWIDTH * Game.Sin(i * STARGABDEGREE);
			StarPos[i].y = CIRCLEMAXHEIGHT * Game.Cos(i * STARGABDEGREE);
			StarPos[i].z = 0;
			
			tStar.localPosition = StarPos[i];

			TempD.z = -i*STARGABDEGREE;
			TempQ.eulerAngles = TempD;
			tStar.rotation = TempQ;

			StarTrans[i] = tStar;
			
			StarObjects[i] = tStar.gameObject;
			
			// Initial visibility matches SpinPosSet at angle 0; it is reapplied once nowD is set
			// below.
			if(-i*STARGABDEGREE < -STARENABLEANGLE){
				StarObjects[i].SetActive(false);
			}else{
				StarTrans[i].localScale = Vector3.one * (1 - Mathf.Abs(TempD.z) / STARENABLEANGLE);
			}
			
			if(planet!=null){
				planet.transform.parent = tStar;
				planet.transform.rotation = Quaternion.identity;
				planet.transform.localPosition = new Vector3(0,-320);

				// Unlocked planets are shrunk and lose their PlanetBack child; lock art keeps full
				// scale on the background camera's layer.
				if(connectCount > i || i == 0){
					planet.transform.localScale = new Vector3(0.6f,0.6f);
					planet.transform.FindChild("PlanetBack").gameObject.SetActive(false);

				}
				else
				{
					planet.layer = Game.cameraBack.gameObject.layer;
					planet.transform.localScale = new Vector3(1f, 1f);
				}
				
			}
			
			// Earned-star effects are built only for chapters before the player's final chapter.
			if(Game.userData.userInfo.FINAL_CHAPTER > i){
				Game.dat.LoadStageData(i+1);
				Game.dat.LoadChapterData(i+1);
				
				
				// Stages are grouped by Grop; the integer average of a group's stars picks
				// ChapterStar_1 to _3, e.g. stars 3, 2 and 2 give 7/3 = 2, and an average of zero
				// shows nothing.
				for(int j=0;j<Game.dat.StarPos2.Count;j++){
					System.Collections.Generic.List<MAPSTRUCT> GropList = Game.dat.MapData.FindAll(x=>x.Grop == j);

					int StarCount = 0;
				
					for(int k=0;k<GropList.Count;k++){
						// The stage's chapter must match this ring slot (i+1).
						StageScore stageScore = Game.userData.StageScores.Find(x=>x.CHAPTER_IDX == (i+1)  && Game.GetStageIdx(x.STAGE_IDX) == GropList[k].Idx);
						if(stageScore!=null)
							StarCount += stageScore.STAR;
					}
					
					int findLv = StarCount / GropList.Count;

					if(findLv > 0){
						Transform eTrans = (Instantiate (Stars[findLv-1]) as GameObject).transform;
						eTrans.parent = StarTrans[i];
						eTrans.localScale = Vector3.one * 0.5f;
						
						TempPos.x = Game.dat.StarPos2 [j].x;
						// The y from StarPos2 is negated when placing the effect.
						TempPos.y = -Game.dat.StarPos2 [j].y;
						
						eTrans.localPosition = TempPos;
					}
				}
			}

		}

		TempPos.x = -StarPos [0].x;
		TempPos.y = 0;
		TransPanel.localPosition = TempPos;

		// Centres the highest unlocked chapter, e.g. chapter 3 gives -100.
		nowD = -(STARGABDEGREE * (nowAreaIdx-1));

		SpinPosSet (nowD);

		StarUISetting ();

		leftObj.transform.localPosition = new Vector3 (50f - Game.fWidth2, 80);
		rightObj.transform.localPosition = new Vector3 (Game.fWidth2 - 50f, 80f);


		holmes = (Instantiate(Resources.Load("Play/Holmes")) as GameObject).GetComponent<Holmes>();
		annie = (Instantiate(Resources.Load("Play/Annie")) as GameObject).GetComponent<Annie>();

		holmes.transform.parent = GameObject.Find ("3D Root").transform;
		annie.transform.parent = GameObject.Find ("3D Root").transform;

		holmes.SetHolmes(-235, -622);
		annie.SetAnnie(-110, -622);
	}
	
	/// <summary>
	/// Creates the tutorial popup under UI Root, then moves it under this object's parent.
	/// </summary>
	public void ChapterTutoSetting(){
		Game.PlaySE ("Eff_Stage_007");
		Transform tutoPop = NGUITools.AddChild(GameObject.Find("UI Root"), Resources.Load("pjcR/Controller/ChapterTutoPop") as GameObject).transform;
		tutoPop.parent = this.transform.parent;
		
	}

	/// <summary>
	/// Moves nowD by a twentieth of the original distance per fixed step in either direction,
	/// clamps on reaching or passing QuickD, then commits quickAreaIdx and refreshes the star UI.
	/// </summary>
	void QuickScrollUpdate()
	{
		if(!b_Quick){
			return;
		}

		if(nowD > QuickD){
			nowD -= QuickMoveValue/QUICKFRAME;
			
			if(nowD <= QuickD){
				nowD = QuickD;
				b_Quick = false;
				nowAreaIdx = quickAreaIdx;

				StarUISetting();
			}
		}else{
			nowD -= QuickMoveValue/QUICKFRAME;
			
			if(nowD >= QuickD){
				nowD = QuickD;
				b_Quick= false;
				nowAreaIdx = quickAreaIdx;

				StarUISetting();
			}
		}
		
		SpinPosSet(nowD);
	}

	/// <summary>
	/// Snaps nowD one degree per step to a slot boundary, then derives the chapter from the angle.
	/// </summary>
	void FixScrollUpdate()
	{
		if(!b_Fix){
			return;
		}

		// Example: nowD -110 gives FixMoveValue -10; after 11 steps it is 1 and nowD is -99, so
		// the extra degree is removed to land on -100, chapter 3.
		if(nowDir == DIRTYPE.DIR_LEFT ){
			FixMoveValue ++;
			nowD ++;

			if(FixMoveValue > 0){
				nowD -= FixMoveValue;
				b_Fix = false;

				
				nowAreaIdx = (int)(-nowD / STARGABDEGREE) + 1;
			}
		}

		// Example: nowD -140 gives -40; after 11 steps it is -51 and nowD is -151, chapter
		// (int)(151/50)+1 = 4 is taken, then nowD is corrected by 1 to -150.
		if(nowDir == DIRTYPE.DIR_RIGHT){
			FixMoveValue --;
			nowD--;

			if(FixMoveValue < -STARGABDEGREE){
				nowAreaIdx = (int)(-nowD / STARGABDEGREE) + 1;
				nowD -= FixMoveValue + STARGABDEGREE;
				
				b_Fix = false;
			}

		}


		if(b_Fix == false){
			StarUISetting();
		}

		SpinPosSet(nowD);
	}

	/// <summary>
	/// Shows the name of the centred chapter and fades the UI in if it is hidden.
	/// </summary>
	void StarUISetting()
	{
		StarName.text = Game.dat.StarNames [nowAreaIdx-1];

		if (!b_StarUI) {
			StopCoroutine ("StarUIEnable");
			StartCoroutine ("StarUIEnable", true);
		}
	}

	void ScrollUpdate()
	{
		if(!b_Scroll){
			return;
		}

		// The fling runs while under 30 steps and faster than one degree per step; otherwise it
		// hands over to the snap.
		if(nowSFrame < SCROLLFRAME && Mathf.Abs(scrollBase) > FIXDEGREE){
			nowD += scrollBase;

			if(nowD < 0 && nowD > -550){

				SpinPosSet(nowD);

				scrollBase *= 39/40f;
				
				nowSFrame ++;
				}else{
					// Leaving the range clamps nowD to the nearest end slot before snapping.
					if(nowD > 0){
						nowD = 0;
					}
					if(nowD < -550){
						nowD = -550;
					}

					FixSetting();
				}
		}else{
			FixSetting();
		}
	}

	/// <summary>
	/// C#'s % keeps nowD's sign, so FixMoveValue lies in (-50, 0]; offsets above -20 snap toward
	/// the less negative boundary, larger ones to the next boundary down.
	/// </summary>
	void FixSetting()
	{
		b_Scroll = false;
		b_Fix = true;

		FixMoveValue = nowD % STARGABDEGREE;

		if(FixMoveValue > -20f){
			nowDir = DIRTYPE.DIR_LEFT;
		}else{
			nowDir = DIRTYPE.DIR_RIGHT;
		}
	}

	/// <summary>
	/// Fades the star UI panel over twenty fixed steps; it is started by name so that
	/// StopCoroutine("StarUIEnable") can first cancel an unfinished fade.
	/// </summary>
	IEnumerator StarUIEnable(bool _enable)
	{
		float nowalpha = StarUIPanel.alpha;

		b_StarUI = _enable;

		if(_enable)
		{
			Game.PlaySE ("Eff_Chapter_002");

			// Unlocked chapters show the arrow, locked ones the lock icon; the map button appears
			// only for chapters 1 to 5.
			if(nowAreaIdx <= CurAbleChapter) {
				Button_Arrow.enabled = true;
				Button_Lock.enabled = false;
				mapButton.SetLock(true);
			}else{
				Button_Arrow.enabled = false;
				Button_Lock.enabled = true;
				mapButton.SetLock(false);
			}
			if(nowAreaIdx < 6)
			{
				mapButton.gameObject.SetActive(true);
				mapButton.SetIcon(nowAreaIdx - 1);
				mapButton.anim.Play("Map_btn_Ani", -1, 0f);
			}
			else{
				mapButton.gameObject.SetActive(false);
			}
		}
		else
		{
			mapButton.anim.Play("Map_btn_Ani_2", -1, 0f);
		}

		for(int i=0;i<QUICKFRAME;i++){

			if(_enable){
				// Fade-in always starts from 0 and goes from 0.05 up to 1; fade-out subtracts from
				// the alpha read at start.
				StarUIPanel.alpha = (i+1) * 1f/QUICKFRAME;
			}else{
				StarUIPanel.alpha = nowalpha - (i+1) * 1f/QUICKFRAME;
			}

			yield return new WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// Order matters: a fling that ends in this step starts its snap in the same step.
	/// </summary>
	void FixedUpdate()
	{
		ScrollUpdate ();

		FixScrollUpdate();

		QuickScrollUpdate();
	}

	/// <summary>
	/// Bobs the two arrows inward and back by about 50 units at 100 units per second, using frame
	/// time.
	/// </summary>
	void ButtonUpdate()
	{
		if(bInMove)
		{
			fPos += Time.deltaTime * 100f;
			if(fPos > 50f)
				bInMove = false;
		}
		else
		{
			fPos -= Time.deltaTime * 100f;
			if(fPos < 0f)
				bInMove = true;
		}

		leftObj.transform.localPosition = new Vector3 (50f - Game.fWidth2 + fPos, 80);
		rightObj.transform.localPosition = new Vector3 (Game.fWidth2 - 50f - fPos, 80f);
	}

	bool episodeChecker;
	
	void Update () {
		// Map button presses are tracked apart from drags: while pressed, Update returns before
		// StageCheck, a release calls StarClk, and moving off the button cancels the press.
		if(Game.GetTouchDown())
		{

			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			
			if (Physics.Raycast (ray, out hit, 1000))
			{
				if (hit.collider.name == "Map_btn")
				{
					bMapButtonPress = true;
					mapButton.anim.Play ("Map_btn_Ani_3", -1, 0f);
					return;
				}
			} 
			
			
		}
		
		if(Game.GetTouchUp() && bMapButtonPress)
		{
			mapButton.anim.Play ("Map_btn_Ani_4", -1, 0f);
			bMapButtonPress = false;
			StarClk();
			
			return ;
		}
		
		if(bMapButtonPress)
		{
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			
			if (Physics.Raycast (ray, out hit, 1000) && hit.collider.name == "Map_btn")
			{
				return ;
			} 
			
			bMapButtonPress = false;
			mapButton.anim.Play ("Map_btn_Ani_4", -1, 0f);
			
			return ;
		}
		
		
		StageCheck();

		ButtonUpdate();
		
		// The episode check runs once, on the first frame with no state change pending, and may
		// switch to the EPISODE state.
		if(!Game.bStateChange)
		{
			if(episodeChecker == false)
			{
				episodeChecker = true;
				
				if(Game.CheckEpisodeArea())
				{
					Game.gameState = GameState.EPISODE;
					Game.bStateChange = true;
					
				}
				
				
			}
		}
		
	}
}
