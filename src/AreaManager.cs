/*
 * Scrolls the world map vertically between four stars. Start places the stars in TransPanel,
 * STARMOVEGAB apart in y with a random x. Update runs StageCheck, which starts a drag when a touch
 * hits the map or a star, moves the panel with the finger, and on release chooses a direction.
 * FixedUpdate then runs ScrollUpdate, which glides the panel until it snaps onto a star and
 * updates nowAreaIdx. While the panel moves, its x follows a curve between neighbouring stars' x,
 * and StarScaleSet shrinks the current star while growing the one being approached.
 */
using UnityEngine;

public class AreaManager : MonoBehaviour {
	
	/// <summary>
	/// Both the frame count that ends a scroll and the scroll speed base: -SCROLLFRAME * 2 gives 40
	/// units per fixed step, so a full 800-unit gap takes 20 steps.
	/// </summary>
	const int SCROLLFRAME = 20;
	const int STARMOVEFRAME = 20;
	const int STARRETURNFRAME = 8;	
	/// <summary>
	/// Panel y of -nowAreaIdx * STARMOVEGAB centres star nowAreaIdx; star 2, for example, sits at
	/// panel y -1600.
	/// </summary>
	const float STARMOVEGAB = 800;
	const float STARRETURNGAB = 40;
	const int STARNUM =4;
	const float STARSCALEV = 0.5f;
	/// <summary>
	/// UP and DOWN move to the next or previous star; RETURNU and RETURND glide back to the current
	/// one.
	/// </summary>
	enum DIRTYPE{
		DIR_UP,
		DIR_DOWN,
		DIR_RETURNU,
		DIR_RETURND,
		MAX,
	};

	Camera GuiCamera;
	bool b_MapDraged;
	float MapClkedHeight;
	
	public Transform TransPanel;
	public Transform TransMap;
	public Transform TransUIPanel;
	public Transform TransNowPlanet;
	
	bool b_Scroll;
	int nowSFrame;
	/// <summary>
	/// Holds the last three drag deltas, with lastIdx as the write position.
	/// </summary>
	float[] LastValues;
	float scrollBase;
	int lastIdx;
	
	int starAniframe;
	const int STARANIMAXFRAME = 160;
	const float STARANIMOVE = 0.3f;
	
	Vector3 TempPos;
	Vector3[] StarPos;	
	Transform[] StarTrans;
	
	int nowAreaIdx;
	AreaManager.DIRTYPE nowDir;
	
	// Use this for initialization
	void Start () {
		GuiCamera = GameObject.Find("UiCamera").GetComponent<Camera>();
		
		TempPos = Vector3.zero;
		
		LastValues = new float[3];
		
		Game.PlayBGM("BGM_Menu");
		
		StarPos = new Vector3[STARNUM];
		StarTrans = new Transform[STARNUM];
		for(int i=0; i< STARNUM; i++){
			Transform star = NGUITools.AddChild(TransPanel.gameObject, Resources.Load ("pjcR/LoadR/Star") as GameObject).transform;
			star.name = "Star"+ (i+1);
			star.parent = TransPanel;
			star.GetComponent<AreaIcon>().SetStar(i);
			
			// The int overload of Random.Range excludes its max, so x falls in -200 to 199.
			StarPos[i].x = Random.Range(-200, 200);
			StarPos[i].y = i * STARMOVEGAB;
			StarPos[i].z = 0;
			star.localPosition = StarPos[i];
			StarTrans[i] = star;
			// The label is reparented to the panel so that later star scaling does not resize it.
			star.FindChild("Label").parent = TransPanel;
			if(i != 0 )
				star.localScale = STARSCALEV * Vector3.one;
		}
		
		// Shifts the panel by the first star's x so that star starts centred.
		TempPos.x = -StarPos[0].x;
		TransPanel.localPosition = TempPos;
		TempPos.x = -280;
		TransUIPanel.localPosition = TempPos;
	}
	
	void StarAni(){
		if(b_Scroll || b_MapDraged) 
			return;
		if(starAniframe > STARANIMAXFRAME)
			starAniframe = 0;
		else
			starAniframe ++;
		
		float MovePoint = 0;
		
		if(starAniframe < STARANIMAXFRAME /4){
			MovePoint = starAniframe * STARANIMOVE;
		} else if(starAniframe < STARANIMAXFRAME * 3 /4 ){
			MovePoint = STARANIMAXFRAME /4 * STARANIMOVE - (starAniframe - STARANIMAXFRAME /4) * STARANIMOVE;
		} else {
			MovePoint = - STARANIMAXFRAME /4 * STARANIMOVE + (starAniframe - STARANIMAXFRAME * 3 /4 ) * STARANIMOVE;
		}
		TempPos.x = StarTrans[nowAreaIdx].localPosition.x;
		TempPos.y = nowAreaIdx * STARMOVEGAB + MovePoint;
		StarTrans[nowAreaIdx].localPosition = TempPos;
	}
	void StageCheck(){
		if(Game.GetTouchDown()){
			Ray ray = GuiCamera.ScreenPointToRay(Game.GetTouchPosition());
			RaycastHit hit;
			if(Physics.Raycast(ray, out hit, 1000, GuiCamera.cullingMask)){
				// A touch on the map or a star begins a drag, clears the delta buffer and cancels
				// any scroll in progress.
				if( hit.transform.name == "Map" || hit.transform.name.Contains("Star") ){
					print("2 b_MapDraged = "+b_MapDraged);
					b_MapDraged = true;
					MapClkedHeight = Game.GetTouchPosition().y;
					for(int i=0; i < LastValues.Length ;i++){
						LastValues[i] = 0;
					}
					lastIdx = 0;
					b_Scroll =  false;
					nowSFrame = 0;
					return;
				}
			}
		}
		if(b_MapDraged && Game.GetTouchUp()){
			b_MapDraged = false;
			b_Scroll = true;
			
			float tempY = TransPanel.localPosition.y;
			
			// For example, with nowAreaIdx 1 (target -800): a release at -830 gives 30, which is
			// under 50 and positive, so DIR_RETURND glides back. A release at -900 gives 100, so
			// DIR_UP moves on to star 2.
			if(Mathf.Abs(nowAreaIdx * -STARMOVEGAB - tempY) < 50){
				if(nowAreaIdx * -STARMOVEGAB - tempY > 0){
					nowDir = DIRTYPE.DIR_RETURND;
				}
				else{
					nowDir = DIRTYPE.DIR_RETURNU;
				}
			} else {
				if(nowAreaIdx * -STARMOVEGAB - tempY > 0){
					nowDir = DIRTYPE.DIR_UP;
				}
				else{
					nowDir = DIRTYPE.DIR_DOWN;
				}
			}
			for(int i=0; i < LastValues.Length ;i++){
				scrollBase = LastValues[i];
			}
			scrollBase /= 3;
		}
		if(b_MapDraged){
			
			// The per-frame finger movement in y is added straight to the panel's y.
			float distance = Game.GetMovePosition().y - MapClkedHeight;
			
			MapClkedHeight = Game.GetMovePosition().y;
			TempPos.y = TransPanel.localPosition.y + distance;
			
			// Drag is applied only strictly between 0 and -2400, that is, between the first and
			// last star (3 * 800).
			if(TempPos.y < 0 && TempPos.y > -2400){
				
				// Below the current star's position means heading to the next star, so the UP
				// curve is used.
				if(TempPos.y < -nowAreaIdx * STARMOVEGAB){
					TempPos.x = GetXPanelPosUPFromY(TempPos.y);
				}
				else{
					TempPos.x = GetXPanelPosDNFromY(TempPos.y);
				}
				TransPanel.localPosition = TempPos;
				MapPosSet();
				
				LastValues[lastIdx] = distance;
				StarScaleSet();
				lastIdx++;
				if( lastIdx >= 3 )
					lastIdx = 0;
			}
			else{
				LastValues[lastIdx] = 0;
			}
		}
	}
	
	/// <summary>
	/// The Game.Sin argument runs from 0 to 90 as y crosses the gap. For example, with nowAreaIdx 0
	/// and y -400 it is 45, giving x = -(x0 + (x1 - x0) * Game.Sin(45)). Reads StarPos[nowAreaIdx +
	/// 1], so nowAreaIdx must be below the last star.
	/// </summary>
	float GetXPanelPosUPFromY(float TempPosY){
		return -(StarPos[nowAreaIdx].x + (StarPos[nowAreaIdx+1].x - StarPos[nowAreaIdx].x) * Game.Sin((Mathf.Abs(TempPosY +StarPos[nowAreaIdx].y ) / STARMOVEGAB * 90)));
	}
	
	/// <summary>
	/// The mirror of the UP curve, toward the previous star; it reads StarPos[nowAreaIdx - 1].
	/// </summary>
	float GetXPanelPosDNFromY(float TempPosY){
		return -(StarPos[nowAreaIdx].x + (StarPos[nowAreaIdx-1].x - StarPos[nowAreaIdx].x) * Game.Sin((Mathf.Abs(TempPosY +StarPos[nowAreaIdx].y) / STARMOVEGAB * 90)));
	}
	
	void MapPosSet(){
		Vector3 Temp = TransPanel.localPosition * STARANIMOVE;
		Temp.x = 0;
	}
	
	void StarScaleSet(){
		// Halfway across a gap (distance 400), the current star scales to 1 - 0.25 = 0.75 and its
		// neighbour to 0.5 + 0.25 = 0.75.
		if(TransPanel.localPosition.y < - nowAreaIdx * STARMOVEGAB){
			StarTrans[nowAreaIdx].localScale = Vector3.one - Vector3.one * Mathf.Abs(TempPos.y + StarPos[nowAreaIdx].y) / STARMOVEGAB * STARSCALEV;
			StarTrans[nowAreaIdx+1].localScale = Vector3.one * STARSCALEV + Vector3.one * Mathf.Abs(TempPos.y + StarPos[nowAreaIdx].y) / STARMOVEGAB * STARSCALEV;
		} else {
			StarTrans[nowAreaIdx].localScale = Vector3.one - Vector3.one * Mathf.Abs(TempPos.y + StarPos[nowAreaIdx].y) / STARMOVEGAB * STARSCALEV;
			StarTrans[nowAreaIdx-1].localScale = Vector3.one * STARSCALEV + Vector3.one * Mathf.Abs(TempPos.y + StarPos[nowAreaIdx].y) / STARMOVEGAB * STARSCALEV;
		}
	}
	
	/// <summary>
	/// The index argument is not used; any click goes to the STAGE state.
	/// </summary>
	public void StarClk(int i){
		TempPos = Vector3.zero;
		Game.gameState = GameState.STAGE;
		Game.bStateChange = true;
	}
	
	void Control_Destroy(){
		AudioController.Stop("BGM_Menu");
		Destroy(gameObject);
	}

	// Update is called once per frame
	void FixedUpdate () {
		ScrollUpdate();
	}
	
	void ScrollUpdate(){
		if(!b_Scroll) return;
		
		float speed = -SCROLLFRAME * 2;
		if(nowDir == DIRTYPE.DIR_UP){
			TempPos.y = TransPanel.localPosition.y + speed;
			
			// Keeps moving until the next star's y is passed, then snaps exactly onto it and sets
			// nowSFrame to SCROLLFRAME to end the scroll.
			if( TempPos.y > (nowAreaIdx+1) * -STARMOVEGAB ){
				TempPos.x = GetXPanelPosUPFromY(TempPos.y);
				TransPanel.localPosition = TempPos;
				nowSFrame ++;
			}
			else{
				nowAreaIdx ++;
				TempPos.x = -1 * StarPos[nowAreaIdx].x;
				TempPos.y = nowAreaIdx * -STARMOVEGAB;
				TransPanel.localPosition = TempPos;
				nowSFrame = SCROLLFRAME;
			}
		}
		if(nowDir == DIRTYPE.DIR_DOWN){
			TempPos.y = TransPanel.localPosition.y - speed;
			
			if( TempPos.y < (nowAreaIdx -1) * - STARMOVEGAB ){
				TempPos.x = GetXPanelPosDNFromY(TempPos.y);
				TransPanel.localPosition = TempPos;
				nowSFrame ++;
			}
			else{
				nowAreaIdx -= 1;
				TempPos.x = -1 * StarPos[nowAreaIdx].x;
				TempPos.y = nowAreaIdx * -STARMOVEGAB;
				TransPanel.localPosition = TempPos;
				nowSFrame = SCROLLFRAME;
			}
		}
		if(nowDir == DIRTYPE.DIR_RETURNU){
			// Returns to the current star move 5 units per step.
			speed = -5;
			TempPos.y = TransPanel.localPosition.y + speed;
			if( TempPos.y > nowAreaIdx * -STARMOVEGAB){
				TempPos.x = GetXPanelPosDNFromY(TempPos.y);
				TransPanel.localPosition = TempPos;
				nowSFrame ++;
			}
			else{
				TempPos.x = -1 * StarPos[nowAreaIdx].x;
				TempPos.y = nowAreaIdx * -STARMOVEGAB;
				TransPanel.localPosition = TempPos;
				nowSFrame = SCROLLFRAME;
			}
		}
		if(nowDir == DIRTYPE.DIR_RETURND){
			speed = -5;
			TempPos.y = TransPanel.localPosition.y - speed;
			if( TempPos.y < nowAreaIdx * -STARMOVEGAB){
				TempPos.x = GetXPanelPosUPFromY(TempPos.y);
				TransPanel.localPosition = TempPos;
				nowSFrame ++;
			}
			else{
				TempPos.x = -1 * StarPos[nowAreaIdx].x;
				TempPos.y = nowAreaIdx * -STARMOVEGAB;
				TransPanel.localPosition = TempPos;
				nowSFrame = SCROLLFRAME;
			}
		}
		
		
		MapPosSet();
		if(nowSFrame < SCROLLFRAME){
			StarScaleSet();
		}
		else{
			StarTrans[nowAreaIdx].localScale = Vector3.one;
			b_Scroll = false;
			
			TempPos.x = 0;
			TempPos.y = -75 + nowAreaIdx * 50;
			TransNowPlanet.localPosition = TempPos;
		}
	}
	
	/// <summary>
	/// Touch input is read each frame, while panel scrolling advances in FixedUpdate.
	/// </summary>
	void Update () {
		StageCheck();
	}
}
