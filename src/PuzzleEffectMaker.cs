/*
 * Builds every in-game visual effect once Start runs, then hands the effects out on request. Most
 * kinds live in a fixed-size array of inactive instances parented to this object. Each Make method
 * activates the slot under that array's cursor, positions it, restarts its animation or start
 * routine, and advances the cursor, wrapping to 0, so once every slot is busy the oldest one is
 * restarted elsewhere. Gameover, clear, bonus time and rainbow are single instances that are just
 * shown and replayed. MakeScoreEffect also adds points to Game.puzCtl.score and refreshes the top
 * bar. The Make methods rely on Start having filled the arrays.
 */
using UnityEngine;

public class PuzzleEffectMaker : MonoBehaviour {
	
	#region Define
	//  게임오버
	private Animator gameoverAnim;
	//  게임클리어
	private Animator clearAnim;
	// 보너스 타임 이펙트
	private Animator bonusTimeAnim;
	//  보스 공격 이펙트
	private Animator[] bossAttackAnim;
	//  보석먹는몬스터 이펙트
	private Animator[] jewelEaterCrush1Anim;
	private Animator[] jewelEaterCrush2Anim;
	// 바위 파괴
	private PuzzleEffect[] rockEff;
	// 감옥 파괴
	private PuzzleEffect[] prisonBrokenEff;
	// 다이나마이트 파괴 이펙트
	private Animator[] dynamiteAnim;
	// 섬광 아이템 바닥반사이펙트
	private Animator[] FlareFloor;
	//  떨어질때 이펙트
	private PuzzleEffect[] effectTest;
	//  clue 이펙트
	private PuzzleEffect[] clueEffect;
	//  독 몬스터 이펙트
	private Animator[] monsterEff;
	//  점수 이펙트
	private PuzzleNumber[] numObj;
	//  스킬 별 이펙트
	private SkillStar[] skillStar;
	//  무지개 이팩트
	private Animator rainbowEff;
	//  초코스킬
	private Animator[] skill9Piece;
	//  KO 이펙트
	private PuzzleEffect[] bigPang;
	//  Flare 이팩트
	private PuzzleFlare[] puzzleFlare;
	//  돋보기 이팩트
	private PuzzleMagnifier[] magnifier;
	//  스킬 점점 이팩트
	private PuzzleSkillTail[] skillTail;

	/// <summary>
	/// Cursors: each holds the index of the next slot its pool hands out and stays between 0 and
	/// that pool's max minus 1.
	/// </summary>
	private int bossAttCnt = 0;
	private int jewelEaterCnt1 = 0;
	private int jewelEaterCnt2 = 0;
	private int rockEffCnt = 0;
	private int prisonBrokenCnt = 0;
	private int dynamiteCnt = 0;
	private int effectTestCnt = 0;
	private int clueEffCnt = 0;
	private int monEffCnt = 0;
	private int numCnt = 0;
	private int starCnt = 0;
	private int flareFloorCnt = 0;
	private int skill9PieceCnt = 0;
	private int flareEffCnt = 0;
	private int magnifierCnt = 0;
	private int skillTailCnt = 0;
	private int bigPangCnt = 0;

	/// <summary>
	/// Pool sizes read by Start; changing one resizes its array and moves the point where its
	/// cursor wraps.
	/// </summary>
	private int maxBossAtt = 3;
	private int maxJewelEater = 3;
	private int maxRockEff = 10;
	private int maxDynamite = 2;
	private int maxEffectTest = 100;
	private int maxClueEff = 10;
	private int maxMonEff = 20;
	private int maxNum = 20;
	private int maxStar = 40;
	private int maxFlareFloor = 20;
	private int maxSkill9Piece = 15;
	private int maxFlareEff = 81;
	private int maxMagnifier = 5;
	private int maxSkillTail = 50;
	private int maxBigPang = 3;
	#endregion

	void Start () {
		// Each instance is cloned from the object Game.GetResourceList returns for the path, cast
		// to GameObject, reparented here and kept inactive until a Make call shows it.
		gameoverAnim = ((GameObject)Instantiate( Game.GetResourceList("Play/NewEffect/Gameover") )).GetComponent<Animator>();
		gameoverAnim.transform.parent = transform;
		gameoverAnim.transform.localPosition = new Vector3(0, 0, -10);
		gameoverAnim.gameObject.SetActive(false);

		clearAnim = ((GameObject)Instantiate( Game.GetResourceList("Play/NewEffect/Clear") )).GetComponent<Animator>();
		clearAnim.transform.parent = transform;
		clearAnim.transform.localPosition = new Vector3(0, 0, -10);
		clearAnim.gameObject.SetActive(false);

		bonusTimeAnim = ((GameObject)Instantiate( Game.GetResourceList("Play/NewEffect/Bonus_Time") )).GetComponent<Animator>();
		bonusTimeAnim.transform.parent = transform;
		bonusTimeAnim.transform.localPosition = new Vector3(0, 0, 0);
		bonusTimeAnim.gameObject.SetActive(false);

		bossAttackAnim = new Animator[maxBossAtt];
		for(int i=0;i<maxBossAtt;i++){
			bossAttackAnim[i] = ((GameObject)Instantiate( Game.GetResourceList("Play/Boss_attack") )).GetComponent<Animator>();
			bossAttackAnim[i].transform.parent = transform;
			bossAttackAnim[i].gameObject.SetActive(false);
		}

		jewelEaterCrush1Anim = new Animator[maxJewelEater];
		jewelEaterCrush2Anim = new Animator[maxJewelEater];
		for(int i=0;i<maxJewelEater;i++){
			// Both jewel-eater pools are sized by maxJewelEater, so each holds three instances and
			// keeps its own cursor.
			jewelEaterCrush1Anim[i] = ((GameObject)Instantiate( Game.GetResourceList("Play/NewEffect/Obstacle_Jewel_Eater_Crush") )).GetComponent<Animator>();
			jewelEaterCrush1Anim[i].transform.parent = transform;
			jewelEaterCrush1Anim[i].gameObject.SetActive(false);
			jewelEaterCrush2Anim[i] = ((GameObject)Instantiate( Game.GetResourceList("Play/NewEffect/Obstacle_Jewel_Eater_Crush 2") )).GetComponent<Animator>();
			jewelEaterCrush2Anim[i].transform.parent = transform;
			jewelEaterCrush2Anim[i].gameObject.SetActive(false);
		}
		rockEff = new PuzzleEffect[maxRockEff];
		for(int i=0;i<maxRockEff;i++){
			rockEff[i] = ((GameObject)Instantiate( Game.GetResourceList("Play/Rock_effe") )).GetComponent<PuzzleEffect>();
			// Renderers are cached with inactive children included, so MakeBrokenEffect can swap
			// sprites on every child without searching each call.
			rockEff[i].sprRander = rockEff[i].GetComponentsInChildren<SpriteRenderer>(true);
			rockEff[i].transform.parent = transform;
			rockEff[i].gameObject.SetActive(false);
		}
		// The prison pool is sized by maxRockEff, and MakePrisonBroken wraps at the same value, so
		// array size and cursor range stay matched at ten.
		prisonBrokenEff = new PuzzleEffect[maxRockEff];
		for(int i=0;i<maxRockEff;i++){
			prisonBrokenEff[i] = ((GameObject)Instantiate( Game.GetResourceList("Play/prison_broken") )).GetComponent<PuzzleEffect>();
			prisonBrokenEff[i].transform.parent = transform;
			prisonBrokenEff[i].gameObject.SetActive(false);
		}
		dynamiteAnim = new Animator[maxDynamite];
		for(int i=0;i<maxDynamite;i++){
			dynamiteAnim[i] = ((GameObject)Instantiate( Game.GetResourceList("Play/DynamitePang") )).GetComponent<Animator>();
			dynamiteAnim[i].transform.parent = transform;
			dynamiteAnim[i].gameObject.SetActive(false);
		}
		FlareFloor = new Animator[maxFlareFloor];
		for(int i=0;i<maxFlareFloor;i++){
			FlareFloor[i] = ((GameObject)Instantiate( Game.GetResourceList("Play/Effect/FlareFloor") )).GetComponent<Animator>();
			FlareFloor[i].transform.parent = transform;
			FlareFloor[i].gameObject.SetActive(false);
		}
		effectTest = new PuzzleEffect[maxEffectTest];
		for(int i=0;i<maxEffectTest;i++){
			effectTest[i] = ((GameObject)Instantiate( Game.GetResourceList("Play/EffectTest") )).GetComponent<PuzzleEffect>();
			effectTest[i].sprRander = effectTest[i].GetComponentsInChildren<SpriteRenderer>(true);
			effectTest[i].transform.parent = transform;
			effectTest[i].gameObject.SetActive(false);
		}
		clueEffect = new PuzzleEffect[maxClueEff];
		for(int i=0;i<maxClueEff;i++){
			clueEffect[i] = ((GameObject)Instantiate( Game.GetResourceList("Play/Clue_effect") )).GetComponent<PuzzleEffect>();
			clueEffect[i].sprRander = clueEffect[i].GetComponentsInChildren<SpriteRenderer>(true);
			clueEffect[i].transform.parent = gameObject.transform;
			clueEffect[i].gameObject.SetActive(false);
		}
		monsterEff = new Animator[maxMonEff];
		for(int i=0;i<maxMonEff;i++){
			monsterEff[i] = ((GameObject)Instantiate( Game.GetResourceList("Play/Monster_effe") )).GetComponent<Animator>();
			monsterEff[i].transform.parent = transform;
			monsterEff[i].gameObject.SetActive(false);
		}
		numObj = new PuzzleNumber[maxNum];
		for(int i=0;i<maxNum;i++){
			numObj[i] = ((GameObject)Instantiate( Game.GetResourceList("Play/Number/PuzzleNumber") )).GetComponent<PuzzleNumber>();
			numObj[i].transform.parent = transform;
			numObj[i].gameObject.SetActive(false);
		}
		skillStar = new SkillStar[maxStar];
		for(int i=0;i<maxStar;i++){
			skillStar[i] = ((GameObject)Instantiate( Game.GetResourceList("Play/Effect/Skillstar") )).GetComponent<SkillStar>();
			skillStar[i].transform.parent = transform;
			skillStar[i].gameObject.SetActive(false);
		}
		rainbowEff = ((GameObject)Instantiate( Game.GetResourceList("Play/NewEffect/Rainbow_skill") )).GetComponent<Animator>();
		rainbowEff.transform.parent = transform;
		rainbowEff.gameObject.SetActive(false);
		skill9Piece = new Animator[maxSkill9Piece];
		for(int i=0;i<maxSkill9Piece;i++){
			skill9Piece[i] = ((GameObject)Instantiate( Game.GetResourceList("Play/NewEffect/Choco_skill") )).GetComponent<Animator>();
			skill9Piece[i].transform.parent = transform;
			skill9Piece[i].gameObject.SetActive(false);
		}
		bigPang = new PuzzleEffect[maxBigPang];
		for(int i=0;i<maxBigPang;i++){
			bigPang[i] = ((GameObject)Instantiate( Game.GetResourceList("Play/Effect/BigPang") )).GetComponent<PuzzleEffect>();
			bigPang[i].transform.parent = transform;
			// BigPang renderers are cached here for MakeBigPang's tinting.
			bigPang[i].sprRander = bigPang[i].GetComponentsInChildren<SpriteRenderer>(true);
			bigPang[i].gameObject.SetActive(false);
		}
		puzzleFlare = new PuzzleFlare[maxFlareEff];
		for(int i=0;i<maxFlareEff;i++){
			puzzleFlare[i] = ((GameObject)Instantiate( Game.GetResourceList("Play/Effect/FlareEff") )).GetComponent<PuzzleFlare>();
			puzzleFlare[i].transform.parent = transform;
			puzzleFlare[i].gameObject.SetActive(false);
		}
		magnifier = new PuzzleMagnifier[maxMagnifier];
		for(int i=0;i<maxMagnifier;i++){
			magnifier[i] = ((GameObject)Instantiate( Game.GetResourceList("Play/Magnifier_effect") )).GetComponent<PuzzleMagnifier>();
			magnifier[i].transform.parent = transform;
			magnifier[i].gameObject.SetActive(false);
		}
		skillTail = new PuzzleSkillTail[maxSkillTail];
		for(int i=0;i<maxSkillTail;i++){
			skillTail[i] = ((GameObject)Instantiate( Game.GetResourceList("Play/Effect/Skill_Tail") )).GetComponent<PuzzleSkillTail>();
			skillTail[i].transform.parent = transform;
			skillTail[i].gameObject.SetActive(false);
		}
	}

	public void MakeGameover(){
		gameoverAnim.gameObject.SetActive(true);
		// Layer -1 with normalized time 0 restarts the Gameover state from its first frame, even
		// if it is already playing.
		gameoverAnim.Play("Gameover", -1, 0);
	}
	public void DeleteGameover(){
		gameoverAnim.gameObject.SetActive(false);
	}

	public void MakeClear(){
		clearAnim.gameObject.SetActive(true);
		clearAnim.Play("Clear", -1, 0);
	}
	public void DeleteClear(){
		clearAnim.gameObject.SetActive(false);
	}
	//  보너스타임 이펙
	public void MakeBonusTime(){
		bonusTimeAnim.gameObject.SetActive(true);
		bonusTimeAnim.Play("Bouns_effe", -1, 0);
	}
	//  보스공격 이펙트 만들기
	public void MakeBossAttack(Vector3 vecPos){
		// If all three boss attack slots are still playing, this call restarts the oldest one at
		// the new position, cutting its animation short.
		bossAttackAnim[bossAttCnt].gameObject.SetActive(true);
		bossAttackAnim[bossAttCnt].gameObject.transform.localPosition = vecPos;
		bossAttackAnim[bossAttCnt].Play("Boss_attack_effe", -1, 0);
		// Round robin: with maxBossAtt 3 the cursor runs 0, 1, 2, 0, which is why the check is
		// against max minus 1.
		if(bossAttCnt < maxBossAtt-1){
			bossAttCnt++;
		}else{
			bossAttCnt=0;
		}
	}
	//  보석몬스터 crush 만들기
	public void MakeJewelEaterCrush(int jewelEaterType, Vector3 vecPos){
		// Type 0 selects the first crush pool; any other value, negatives included, selects the
		// second.
		if(jewelEaterType == 0){
			jewelEaterCrush1Anim[jewelEaterCnt1].gameObject.SetActive(true);
			jewelEaterCrush1Anim[jewelEaterCnt1].transform.localPosition = vecPos;
			jewelEaterCrush1Anim[jewelEaterCnt1].Play("Obstacle_Jewel_Eater_Crush", -1, 0);
			if(jewelEaterCnt1 < maxJewelEater-1){
				jewelEaterCnt1++;
			}else{
				jewelEaterCnt1=0;
			}
		} else {
			jewelEaterCrush2Anim[jewelEaterCnt2].gameObject.SetActive(true);
			jewelEaterCrush2Anim[jewelEaterCnt2].transform.localPosition = vecPos;
			jewelEaterCrush2Anim[jewelEaterCnt2].Play("Obstacle_Jewel_Eater_Crush2", -1, 0);
			if(jewelEaterCnt2 < maxJewelEater-1){
				jewelEaterCnt2++;
			}else{
				jewelEaterCnt2=0;
			}
		}
	}
	//  장애물 파괴 이펙트
	public void MakeBrokenEffect(int type, Vector3 vecPos){
		rockEff[rockEffCnt].gameObject.SetActive(true);
		//  이미지 초기화 시키기
		for(int i=0;i<rockEff[rockEffCnt].sprRander.Length;i++){
			// A renderer whose current sprite name ends in "0" gets variant 0 of the type's broken
			// sprite, every other renderer variant 1. The next reuse of this slot reads the
			// replacement's name, so the split only holds while replacement sprites keep the same
			// final digit.
			string spriteName = rockEff[rockEffCnt].sprRander[i].sprite.name;
			if( spriteName.Substring (spriteName.Length - 1, 1) == "0"){
				rockEff[rockEffCnt].sprRander[i].sprite = Game.GetBrokenEffSprite(type, 0);
			}else{
				rockEff[rockEffCnt].sprRander[i].sprite = Game.GetBrokenEffSprite(type, 1);
			}
		}
		rockEff[rockEffCnt].transform.localPosition = vecPos;
		rockEff[rockEffCnt].anim.Play("Rock_effe", -1, 0);
		if(rockEffCnt < maxRockEff-1){
			rockEffCnt++;
		}else{
			rockEffCnt=0;
		}
	}
	//  갇힌 느낌표 파괴 이펙트
	public void MakePrisonBroken(Vector3 vecPos){
		prisonBrokenEff[prisonBrokenCnt].gameObject.SetActive(true);
		prisonBrokenEff[prisonBrokenCnt].transform.localPosition = vecPos;
		prisonBrokenEff[prisonBrokenCnt].anim.Play("prison_broken_effe", -1, 0);
		if(prisonBrokenCnt < maxRockEff-1){
			prisonBrokenCnt++;
		}else{
			prisonBrokenCnt=0;
		}
	}
	//  다이나마이트 파괴 이펙트
	public void MakeDynamitePang(Vector3 vecPos){
		dynamiteAnim[dynamiteCnt].gameObject.SetActive(true);
		dynamiteAnim[dynamiteCnt].transform.localPosition = vecPos;
		dynamiteAnim[dynamiteCnt].Play("DynamitePang", -1, 0);
		if(dynamiteCnt < maxDynamite-1){
			dynamiteCnt++;
		}else{
			dynamiteCnt=0;
		}
	}
//  섬광 아이템 반사이펙트
	public void MakeFlareFloor(Vector3 vecPos, Vector3 vecScale){
		FlareFloor[flareFloorCnt].gameObject.SetActive(true);
		FlareFloor[flareFloorCnt].transform.localPosition = vecPos;
		FlareFloor[flareFloorCnt].transform.localScale = vecScale;
		// Scale is set on every call, so a slot never keeps the previous caller's scale.
		FlareFloor[flareFloorCnt].Play("FloreFloor", -1, 0);
		if(flareFloorCnt < maxFlareFloor-1){
			flareFloorCnt++;
		}else{
			flareFloorCnt=0;
		}
	}
	//  이펙트 테스트
	public void MakeEffectTest(PuzzlePiece removePiece){
		// Image values above 7 produce no effect and leave the cursor where it is; only values up
		// to 7 request an effect sprite.
		if(removePiece.pieceImage > 7){
			return;
		}

		Sprite spr = Game.GetEffectSprite(removePiece.pieceImage);
		
		effectTest[effectTestCnt].gameObject.SetActive(true);
		effectTest[effectTestCnt].transform.localPosition = removePiece.transform.localPosition;
		// Scale is reset so each use starts at unit scale whatever the slot's last state.
		effectTest[effectTestCnt].transform.localScale = new Vector3(1.0f, 1.0f);
		effectTest[effectTestCnt].anim.Play("Test", -1, 0);
		for(int i=0 ; i<effectTest[effectTestCnt].sprRander.Length ; i++){
			// Renderers without a sprite stay empty, so only parts already showing an image take
			// the piece's effect sprite.
			if(effectTest[effectTestCnt].sprRander[i].sprite == null) continue;
			effectTest[effectTestCnt].sprRander[i].sprite = spr;
		}
		
		if(effectTestCnt < maxEffectTest-1){
			effectTestCnt++;
		}else{
			effectTestCnt=0;
		}
	}
	//  clue 이펙트
	public void MakeClueEffect(PuzzlePiece puzPiece){
		clueEffect[clueEffCnt].gameObject.SetActive(true);
		clueEffect[clueEffCnt].transform.localPosition = puzPiece.transform.localPosition;
		clueEffect[clueEffCnt].transform.localScale = new Vector3(1.0f, 1.0f);
		clueEffect[clueEffCnt].anim.Play("Clue_effect", -1, 0);
		// The clue copy shows the piece's Jewel sprite for its image value.
		Sprite spr = Game.GetPieceSprite(puzPiece.pieceImage, "Jewel");
		for(int i=0 ; i<clueEffect[clueEffCnt].sprRander.Length ; i++){
			if(clueEffect[clueEffCnt].sprRander[i].sprite == null) continue;
			clueEffect[clueEffCnt].sprRander[i].sprite = spr;
		}
		
		if(clueEffCnt < maxClueEff-1){
			clueEffCnt++;
		}else{
			clueEffCnt=0;
		}
		// Game.iClueAni counts clue effects started; this class raises it once per call and never
		// lowers it.
		Game.iClueAni++;
	}
	//  독 몬스터 이펙트
	public void MakeMonEffect(Vector3 vecPos){
		monsterEff[monEffCnt].gameObject.SetActive(true);
		monsterEff[monEffCnt].transform.localPosition = vecPos;
		monsterEff[monEffCnt].Play("monster_effe", -1, 0);
		if(monEffCnt < maxMonEff-1){
			monEffCnt++;
		}else{
			monEffCnt=0;
		}
	}
	//  점수 이펙트
	public void MakeScoreEffect(Vector3 vecPos, int addScore, int numColor, bool bComboSound){
		// A zero score returns before anything else, so no number shows, the score is unchanged
		// and no sound plays; negative values still pass through.
		if(addScore == 0) return;

		numObj[numCnt].gameObject.SetActive(true);
		numObj[numCnt].myVec = vecPos;
		numObj[numCnt].iNumber = addScore;
		numObj[numCnt].iNumColor = numColor;
		numObj[numCnt].SetStart();
		
		// The total is raised here, so every caller that shows a number also awards it, such as
		// 2500 from the clue handler and 3000 from the fish.
		Game.puzCtl.score += addScore;
		
		Game.puzCtl.puzzleTop.SetScore(Game.puzCtl.score);
		
		
		if(numCnt < maxNum-1){
			numCnt++;
		}else{
			numCnt=0;
		}

		if(bComboSound){
			// The combo counter picks the clip name: 4 plays Eff_Ingame_Drag_4, while 10 or more,
			// such as 12, all play Eff_Ingame_Drag_10.
			if(Game.iComboCnt > 9){
				Game.PlaySE("Eff_Ingame_Drag_10");
			}else{
				Game.PlaySE("Eff_Ingame_Drag_"+Game.iComboCnt);
			}
		}else{
			// Without the combo flag one fixed clip plays.
			Game.PlaySE("Eff_Ingame_037");
		}
	}
	//  스킬이팩트
	public void MakeSkillStar(Vector3 vecPos, int starSpeedX, int starSpeedY){
		skillStar[starCnt].gameObject.SetActive(true);
		skillStar[starCnt].transform.localPosition = vecPos;
		// The int speeds are assigned unchanged to the star's speed fields.
		skillStar[starCnt].fSpeedX = starSpeedX;
		skillStar[starCnt].fSpeedY = starSpeedY;
		skillStar[starCnt].SetStart();
		if(starCnt < maxStar-1){
			starCnt++;
		}else{
			starCnt=0;
		}
	}
	//  무지개 이팩트
	public void MakeRainbow(){
		rainbowEff.gameObject.SetActive(true);
		rainbowEff.Play("Rainbow_skill", -1, 0);
	}
	//  초코스킬 이펙트
	public void MakeSkill9Piece(Vector3 vecPos){
		skill9Piece[skill9PieceCnt].gameObject.SetActive(true);
		skill9Piece[skill9PieceCnt].Play("Choco_skill", -1, 0);
		skill9Piece[skill9PieceCnt].transform.localPosition = vecPos;
		
		if(skill9PieceCnt < maxSkill9Piece-1){
			skill9PieceCnt++;
		}else{
			skill9PieceCnt=0;
		}
	}
	
	//  KO 이펙트
	public void MakeBigPang(Vector3 vecPos, Color pieceColor){
		bigPang[bigPangCnt].gameObject.SetActive(true);
		bigPang[bigPangCnt].anim.Play("BigPang", -1, 0);
		bigPang[bigPangCnt].transform.localPosition = vecPos;
		for (int i = 0; i < bigPang[bigPangCnt].sprRander.Length; i++)
		{
			// Every cached renderer, inactive children included, gets the same tint, which stays
			// on the slot until its next use overwrites it.
			bigPang[bigPangCnt].sprRander[i].color = pieceColor;
		}


		if(bigPangCnt < maxBigPang-1){
			bigPangCnt++;
		}else{
			bigPangCnt=0;
		}
	}

	// 플레어 이팩트
	public void MakePuzzleFlare(Vector3 curPos, PuzzlePiece puzPiece, float fDelayTime){
		puzzleFlare[flareEffCnt].gameObject.SetActive(true);
		puzzleFlare[flareEffCnt].anim.Play("Flare", -1, 0);
		puzzleFlare[flareEffCnt].curPos = curPos;
		puzzleFlare[flareEffCnt].fDelayTime = fDelayTime;
		puzzleFlare[flareEffCnt].puzzlePiece = puzPiece;
		// Fields are assigned before SetStart, so the start runs with this call's position, delay
		// and piece rather than those from the slot's last use.
		puzzleFlare[flareEffCnt].SetStart();

		// With 81 slots, an 82nd flare started before the first ends reuses slot 0.
		if(flareEffCnt < maxFlareEff-1){
			flareEffCnt++;
		}else{
			flareEffCnt=0;
		}
	}
	
	// 돋보기 이팩트
	public void MakeMagnifier(Vector3 curPos, Vector3 movePos, float fDelayTime, PuzzlePiece selPiece){
		magnifier[magnifierCnt].gameObject.SetActive(true);
		magnifier[magnifierCnt].movePos = movePos;
		magnifier[magnifierCnt].curPos = curPos;
		magnifier[magnifierCnt].fDelayTime = fDelayTime;
		magnifier[magnifierCnt].selPiece = selPiece;
		magnifier[magnifierCnt].SetStart();
		
		if(magnifierCnt < maxMagnifier-1){
			magnifierCnt++;
		}else{
			magnifierCnt=0;
		}
	}

	//  스킬 점점 이팩트
	public void MakeSkillTail(Vector3 curPos, float fSpeedX, float fSpeedY){
		skillTail[skillTailCnt].gameObject.SetActive(true);
		// Unlike the other pools, the tail is placed by world position, so curPos is taken in
		// world space rather than relative to this object.
		skillTail[skillTailCnt].transform.position = curPos;
		skillTail[skillTailCnt].fSpeedX = fSpeedX;
		skillTail[skillTailCnt].fSpeedY = fSpeedY;
		skillTail[skillTailCnt].SetStart();
		
		// Fifty slots: a 51st tail started while all are in flight restarts slot 0.
		if(skillTailCnt < maxSkillTail-1){
			skillTailCnt++;
		}else{
			skillTailCnt=0;
		}
	}
}
