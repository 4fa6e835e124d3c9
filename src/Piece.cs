/*
 * Drives one board piece. PieceLoad creates a child visual for the current pieceType, which is an
 * obstacle prefab, a boss monster prefab or a plain piece, and caches that visual's Animator. The
 * move starters are PieceReset, both PieceMove overloads and PieceShuffle. Each one sets a target,
 * raises the shared Game.iPieceMoveCnt and sets moveCheck, so Update runs MoveControl every frame
 * until arrival lowers the count again. Multi-cell pieces keep their board cells in listPos as
 * row-major indices with row width Game.iBoxSizeX. Selecting a piece sets bSelect, which makes
 * Update spawn spark effects, and boss damage feeds an HP bar through SetBossHp.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class
	Piece : MonoBehaviour
{
#region Variables
	// Public
	private enum	MoveType { MOVE_NOT, MOVE_GRAVITY, MOVE_BOUNCE, MOVE_WIDTH, MOVE_SHUFFLE }
	/// <summary>
	/// This sprite links the piece to a neighbor. It is hidden in Start and by PieceHide,
	/// PieceEmpty, ChangeRainbow, ChangeSkillPiece, PieceBigChange and BossDamage. It is shown only
	/// by SetPieceLine2 and SetPieceLine2_Big.
	/// </summary>
	public UISprite	pieceLine2Sprite;
	/// <summary>
	/// Shown while a monster piece is selected. It is hidden again by NotSelectPiece and
	/// BossDamage.
	/// </summary>
	public GameObject	bossBadak;
	/// <summary>
	/// Activated by PieceBossMake and deactivated by PieceEmpty for each boss type.
	/// </summary>
	public GameObject	bossHpObj;
	public UILabel	bossHpLabel;
	/// <summary>
	/// Its fillAmount is the ratio iBossHp / iBossMaxHp, set in SetBossHp.
	/// </summary>
	public UISprite	spHpBar;
	/// <summary>
	/// A value of -1 marks an empty cell: PieceLoad returns at once and PieceEmpty only destroys
	/// the visual. Other values are compared with BlockType casts. Type 100 also gets its own
	/// end-of-move message.
	/// </summary>
	public int	pieceType;
	/// <summary>
	/// Derived from pieceType. ChangeSkillPiece adds a skill base of 100 to 150 to the color, and
	/// PieceBigChange sets it to 10.
	/// </summary>
	public int	pieceImage;
	/// <summary>
	/// Selects the branch in MoveControl. MOVE_NOT and MOVE_BOUNCE match no case there, so for them
	/// only the stored position is written back.
	/// </summary>
	private MoveType	moveType;
	/// <summary>
	/// Board indices covered by a big piece or boss, in row-major order with the lowest index
	/// (top-left) first. SetPieceLine2_Big measures its offsets from listPos[0].
	/// </summary>
	public List<int>	listPos;
	/// <summary>
	/// The top-left board index from which PieceBossMake lays out the boss footprint.
	/// </summary>
	public int	myIndex;
	/// <summary>
	/// The y target of the current move, in local units. Gravity and width moves stop when myPos.y
	/// drops below it.
	/// </summary>
	private int	movePosY;
	/// <summary>
	/// The x target of a width move. Gravity moves set it to the current x.
	/// </summary>
	private int	movePosX;
	/// <summary>
	/// PieceBigChange sets this to 1 and UseBigPiece lowers it by one per use.
	/// </summary>
	public int	iPieceTurn;
	/// <summary>
	/// Update calls MoveControl only while this is true. Each move starter sets it, and arrival
	/// clears it.
	/// </summary>
	public bool	moveCheck;
	public bool	pieceBig;
	public bool	pieceMonster;
	/// <summary>
	/// Set for big pieces and bosses, and cleared by PieceReset.
	/// </summary>
	public bool	notMove;

	// Private
	// Float
	private
		float	moveTime;
	/// <summary>
	/// The starting fall speed of a gravity move, in local units per second.
	/// </summary>
	private
		float	fDefaultSpeed = 1600.0f;
	/// <summary>
	/// Added to the fall speed per second of elapsed moveTime, so falls speed up the longer they
	/// last.
	/// </summary>
	private
		float	fAcceleration = 3000.0f;
	/// <summary>
	/// A width move applies this speed to x and to y together, so the piece travels diagonally
	/// until x reaches its target.
	/// </summary>
	private
		float	fWidthSpeed = 1200.0f;
	/// <summary>
	/// The fixed duration of a shuffle move, in seconds.
	/// </summary>
	private
		float	fShuffleTime = 1.5f;
	// Vector3
	private
		Vector3	myPos;
	/// <summary>
	/// The start point of a shuffle. PieceShuffle captures it and MoveControl interpolates from it.
	/// </summary>
	private
		Vector3	vecMoveStart;
	/// <summary>
	/// The end point of a shuffle.
	/// </summary>
	private
		Vector3	vecTargetPos;
	// Gameobject
	private
		GameObject	pieceObj;
	// Animator
	private
		Animator	pieceAni;
	// Int
	private
		int	iBigWidth;
	/// <summary>
	/// Pixel height of a big piece, stored next to the pixel width. SetPieceLine2_Big uses both to
	/// find the center of the top-left cell.
	/// </summary>
	private
		int	iBigHeight;
	/// <summary>
	/// Current boss HP. BossDamage clamps it to 0, and a value of 0 makes later damage calls return
	/// early.
	/// </summary>
	public
		int	iBossHp;
	public
		int	iBossMaxHp;
	/// <summary>
	/// PieceBossMake sets this to 2 for each multi-cell boss.
	/// </summary>
	public
		int	iChainCnt;
	// Bool
	private
		bool	bTremble2;
	/// <summary>
	/// While true, Update spawns spark effects at the blink interval.
	/// </summary>
	private
		bool	bSelect;
	/// <summary>
	/// Seconds since the last spark was spawned. Update resets it to 0 after each spark.
	/// </summary>
	private
		float	fSelect;
	// Piece skill type
	public
		PIECE_SKILL	pieceSkill;
	// Obstacle
	public
		bool	bObstacle;
	// 스킬 모서리 방해물 딜레이 카운트
	private
		int	iDelayCnt;
	// 스킬 파이어 버튼 스킬
	public
		bool	useSkill;
#endregion 

    //================================================
    void Start()
    {
    	// 기본 설정
		pieceSkill = PIECE_SKILL.SKILL_NOT;
		// Start resets the skill and movement state before the first load. Any pieceType assigned
		// earlier still picks the prefab.
		moveType = MoveType.MOVE_NOT;
		// A fresh list means PieceBossMake, which PieceLoad may call next, appends to an empty
		// footprint.
		listPos = new List<int>();
	  	// 2 line 비활성
		pieceLine2Sprite.enabled = false;
    	// 말 로드
    	pieceImage = pieceType;
		// Must come after the image is copied, because PieceLoad reads pieceType and sets pieceObj
		// and pieceAni, which later animation calls need.
		PieceLoad();
		moveCheck = false;
		// Caches the spawn position so MoveControl writes from a known value.
		myPos = transform.localPosition;
	}

    //================================================
    // Update is called once per frame
    void Update()
    {
    // INGAME //
		// 선택시 깜빡임
		if (bSelect)
		{
			// The default blink spawns one spark every 0.2 s with a random speed of up to ±60 on
			// each axis. The tremble2 selection uses 0.1 s and ±80.
			float	fBlinkTime = 0.2f;
			float	fBlinkRange = 60.0f;
			if (bTremble2)
			{
				fBlinkTime = 0.1f;
				fBlinkRange = 80.0f;
			}

		    fSelect += Time.deltaTime;
    		// Using > with a reset to zero drops any leftover time. At 60 fps the 0.2 s interval
    		// therefore fires on about the 13th frame, not exactly at 0.2 s.
    		if (fSelect > fBlinkTime)
    		{
				fSelect = 0.0f;
	   		    // Each spark is a separate object placed at this piece's local position. It is not
	   		    // parented to the piece, so later moves do not carry it along.
	   		    GameObject lightObj = Instantiate(Game.GetResourceList("Play/Effect/Chain/lightEff")) as GameObject;
				LightEff	lightEff = lightObj.GetComponent<LightEff>();
				lightEff.fCurPosX = transform.localPosition.x;
				lightEff.fCurPosY = transform.localPosition.y;
				lightEff.fSpeedX = Random.Range(-fBlinkRange, fBlinkRange);
				lightEff.fSpeedY = Random.Range(-fBlinkRange, fBlinkRange);
				lightEff.SetStart();
    		}
		}

    // 움직임 체크
		if (moveCheck)
			MoveControl();
	}

    //================================================
    void MoveControl()
    {
		// One frame of movement. Each branch moves the cached myPos, and the last line copies
		// myPos to the transform whatever the branch did.
		float	move = 0.0f;
		switch (moveType)
		{
			case (MoveType.MOVE_GRAVITY):
				// The speed grows linearly with moveTime. For example, 0.5 s into a fall the speed
				// is 1600 + 3000 × 0.5 = 3100 units per second, which is about 51.7 units in a
				// 1/60 s frame.
				move = Time.deltaTime * (fDefaultSpeed + fAcceleration * moveTime);
				myPos.y -= move;
				moveTime += Time.deltaTime;
				// Overshooting the target is clamped back onto it, so the piece never shows below
				// its cell. The same frame ends the move.
				if (myPos.y < movePosY)
				{
					myPos.y = movePosY;
					moveCheck = false;
					// Balances the increment made by the move starter. Every finished gravity,
					// width or shuffle move lowers the count by exactly one.
					Game.iPieceMoveCnt--;
					// Some obstacle types and pieceType 100 send a named message to Game.pCtl
					// instead of playing the landing bounce. Every other type plays Bounce, which
					// PlayPieceAni skips for obstacles and monsters.
					switch (pieceType)
					{
						case (100):
							Game.pCtl.SendMessage("StrawberryMoveEnd", this.gameObject);
							break;
						case ((int)BlockType.BLOCK_JEWEL_EATER_0):
						case ((int)BlockType.BLOCK_JEWEL_EATER_1):
							Game.pCtl.SendMessage("JewelEaterEnd", this.gameObject);
							break;
						case ((int)BlockType.BLOCK_LOCKPICK):
							Game.pCtl.SendMessage("LockPickMoveEnd", this.gameObject);
							break;
						default:
							PlayPieceAni("Bounce");
							break;
					}
				}
				break;
			case (MoveType.MOVE_WIDTH):
				// The move has no acceleration, so the piece covers 20 units per axis in a 1/60 s
				// frame.
				move = Time.deltaTime * fWidthSpeed;
				// x is clamped at movePosX from either side, so x stays put once it arrives while
				// y keeps falling.
				if (myPos.x != movePosX)
				{
					if (myPos.x < movePosX)
					{
						myPos.x += move;
						if (myPos.x > movePosX)
							myPos.x = movePosX;
					}
					else
					{
						myPos.x -= move;
						if (myPos.x < movePosX)
							myPos.x = movePosX;
					}
				}
				// Only the y test ends the move. If y arrives first, x stays wherever it had
				// reached.
				myPos.y -= move;
				if (myPos.y < movePosY)
				{
					myPos.y = movePosY;
					moveCheck = false;
					Game.iPieceMoveCnt--;
					switch (pieceType)
					{
						case (100):
							Game.pCtl.SendMessage("StrawberryMoveEnd", this.gameObject);
							break;
						case ((int)BlockType.BLOCK_JEWEL_EATER_0):
						case ((int)BlockType.BLOCK_JEWEL_EATER_1):
							Game.pCtl.SendMessage("JewelEaterEnd", this.gameObject);
							break;
						case ((int)BlockType.BLOCK_LOCKPICK):
							Game.pCtl.SendMessage("LockPickMoveEnd", this.gameObject);
							break;
						default:
							PlayPieceAni("Bounce");
							break;
					}
				}
				break;
			case (MoveType.MOVE_SHUFFLE):
				// A shuffle is timed rather than driven by speed, so every tile lands in
				// fShuffleTime whatever its distance.
				moveTime += Time.deltaTime;
				// Progress is moveTime / fShuffleTime, so 0.75 s into a 1.5 s shuffle puts the tile
				// halfway.
				if (moveTime < fShuffleTime)
					myPos = Vector3.Lerp(vecMoveStart, vecTargetPos, moveTime / fShuffleTime);
				else
				{
					moveCheck = false;
					Game.iPieceMoveCnt--;
					// A factor of 1 places the tile exactly on vecTargetPos, removing any
					// shortfall from the last partial frame.
					myPos = Vector3.Lerp(vecMoveStart, vecTargetPos, 1.0f);
				}
				break;
		}
		// Writing every frame means a change made directly to transform.localPosition during a
		// move is overwritten.
		transform.localPosition = myPos;
    }

    //================================================
    // 2 line sprite 세팅
    public void	SetPieceLine2(CourseType courseType)
	{
	    // 길이 초기화
		pieceLine2Sprite.width = 93;
		// Resets the link to the single-cell size of 93 by 35. The offset of 46 is about half the
		// width, so the sprite sits between this piece and the neighbor on that side. Vertical
		// courses rotate it 90 degrees.
		pieceLine2Sprite.height = 35;
		
	    // 방향에 따른 조정
		switch(courseType)
		{
			case (CourseType.COURSE_RIGHT):
				pieceLine2Sprite.transform.localPosition = new Vector3(46, 0);
				pieceLine2Sprite.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
				break;
			case (CourseType.COURSE_LEFT):
				pieceLine2Sprite.transform.localPosition = new Vector3(-46, 0);
				pieceLine2Sprite.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
				break;
			case (CourseType.COURSE_BOTTOM):
				pieceLine2Sprite.transform.localPosition = new Vector3(0, -46);
				pieceLine2Sprite.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
				break;
			case (CourseType.COURSE_TOP):
				pieceLine2Sprite.transform.localPosition = new Vector3(0, 46);
				pieceLine2Sprite.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
				break;
		}
		pieceLine2Sprite.enabled = true;
	}
    /// <summary>
    /// piecePos is the neighbor's board index. Each course first steps it back into this big piece.
    /// The link then starts at the center of the top-left cell, half a cell (35) toward the
    /// neighbor, and is shifted by whole cells of Game.iPieceGab.
    /// </summary>
    public void	SetPieceLine2_Big(CourseType courseType, int piecePos)
	{
		int		iGabX, iGabY, iPosX, iPosY;

	  // 기본 세팅
		iGabX = 0;
		iGabY = 0;
		// Sets the center of the top-left 70-unit cell. For a 140 by 140 piece this gives x = -70
		// + 35 = -35 and y = 70 - 35 = 35.
		iPosX = -(iBigWidth / 2) + 35;
		iPosY = iBigHeight / 2 - 35;

	  // 길이 초기화
		pieceLine2Sprite.width = 70;
		pieceLine2Sprite.height = 23;
		
	    // 방향에 따른 조정
		switch(courseType)
		{
			case (CourseType.COURSE_RIGHT):
				piecePos -= 1;
				iGabX = 35;
				iPosX += iGabX;
				pieceLine2Sprite.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
				break;
			case (CourseType.COURSE_LEFT):
				piecePos += 1;
				iGabX = -35;
				iPosX += iGabX;
				pieceLine2Sprite.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
				break;
			case (CourseType.COURSE_BOTTOM):
				piecePos -= Game.iBoxSizeX;
				iGabY = -35;
				iPosY += iGabY;
				pieceLine2Sprite.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
				break;
			case (CourseType.COURSE_TOP):
				piecePos += Game.iBoxSizeX;
				iGabY = 35;
				iPosY += iGabY;
				pieceLine2Sprite.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
				break;
		}
		// Splits the distance from the top-left cell into a column and a row. With Game.iBoxSizeX
		// 9, listPos[0] = 10 and an adjusted piecePos of 20, the distance is 10, which gives
		// column 1 and row 1. The link then moves right and down by one gap each.
		iGabX = (piecePos - listPos[0]) % Game.iBoxSizeX;
		iGabY = (piecePos - listPos[0]) / Game.iBoxSizeX;

		iPosX += iGabX * Game.iPieceGab;
		// Rows grow downward on the board, so the row offset is subtracted from y.
		iPosY -= iGabY * Game.iPieceGab;

		pieceLine2Sprite.transform.localPosition = new Vector3(iPosX, iPosY);
		pieceLine2Sprite.enabled = true;
	}

    //================================================
    // 퍼즐 재시작
    public void	PieceHide()
	{
	  // 2 line 비활성
		bSelect = false;
		// Clears the selection before the crush animation plays. This method returns early,
		// without animating, when no visual has loaded yet.
		pieceLine2Sprite.enabled = false;
				
	  // 파괴
		if (pieceAni == null)
			return ;
		PlayPieceAni("Crush2");
	}

    //================================================
    public void	PieceEmpty()
	{
	  // 기본 삭제
		bSelect = false;
		// Clears the selection and link, then drops the visual that goes with the current type.
		pieceLine2Sprite.enabled = false;

	// 몬스터, 보스
		switch(pieceType)
		{
			// 몬스터, 보스
				// 곰		
				case ((int)BlockType.BLOCK_ICE_BOSS_1):
				case ((int)BlockType.BLOCK_ICE_BOSS_2):
				case ((int)BlockType.BLOCK_ICE_BOSS_3):
				case ((int)BlockType.BLOCK_ICE_BOSS_4):
				case ((int)BlockType.BLOCK_ICE_BOSS_5):
					// Bosses also lose their HP bar. Clearing pieceMonster lets PlayPieceAni
					// animate this piece again.
					bossHpObj.SetActive(false);
					Destroy(pieceObj);
					pieceMonster = false;
					pieceObj = null;
					break;
				// 늑대
				case ((int)BlockType.BLOCK_ICE2_BOSS_1):
				case ((int)BlockType.BLOCK_ICE2_BOSS_2):
				case ((int)BlockType.BLOCK_ICE2_BOSS_3):
				case ((int)BlockType.BLOCK_ICE2_BOSS_4):
				case ((int)BlockType.BLOCK_ICE2_BOSS_5):
					bossHpObj.SetActive(false);
					Destroy(pieceObj);
					pieceMonster = false;
					pieceObj = null;
					break;
				// 해골
				case ((int)BlockType.BLOCK_BRICKS_BOSS_1):
				case ((int)BlockType.BLOCK_BRICKS_BOSS_2):
				case ((int)BlockType.BLOCK_BRICKS_BOSS_3):
				case ((int)BlockType.BLOCK_BRICKS_BOSS_4):
				case ((int)BlockType.BLOCK_BRICKS_BOSS_5):
					bossHpObj.SetActive(false);
					Destroy(pieceObj);
					pieceMonster = false;
					pieceObj = null;
					break;

		// 방해물
			// 보석 죽순이
			case ((int)BlockType.BLOCK_JEWEL_EATER_0):
			case ((int)BlockType.BLOCK_JEWEL_EATER_1):
			// 자물쇠
			case ((int)BlockType.BLOCK_LOCKPICK):
				// Obstacles destroy their prefab and clear bObstacle, so PlayPieceAni and the
				// bonus selection treat the cell as a normal piece again.
				Destroy(pieceObj);
				bObstacle = false;
				pieceObj = null;
				break;

		// 말
			case (-1):
				// An empty cell destroys its visual only if one exists.
				if (pieceObj != null)
					Destroy(pieceObj);
				break;
		}
    }

    //================================================
    // 무지개 퍼즐
    public void	ChangeRainbow()
	{
	    // 말 변경
		pieceImage = 0;
		// Color 0 is shared by rainbow pieces and by skills that reset their color.
		pieceType = 0;

	    // 이팩트 발생
		pieceLine2Sprite.enabled = false;
		bSelect = false;
		// The default branch of PieceLoad reuses an existing pieceObj, so the same visual stays
		// and only its state is reset.
		PieceLoad();
	    GameObject	effect = Instantiate(Game.GetResourceList("Play/Effect/Rainbow_Puzzle")) as GameObject;
		effect.transform.parent = transform;
		effect.transform.localPosition = new Vector3(0, 0);
	}

    //================================================
    // 스킬 퍼즐
    public void	ChangeSkillPiece(PIECE_SKILL skillType)
	{
	  // 변경
		pieceSkill = skillType;
		// Adds the skill base to the color. For example, SKILL_CROSS on pieceType 4 gives
		// pieceImage 154. SKILL_COLOR gets 160 and any other skill gets 170, and both also reset
		// the color to 0.
		switch (pieceSkill)
		{
			case (PIECE_SKILL.SKILL_LINE_WIDTH) :
				pieceImage = 100;
				pieceImage += pieceType;
				break;
			case (PIECE_SKILL.SKILL_LINE_HEIGHT) :
				pieceImage = 110;
				pieceImage += pieceType;
				break;
			case (PIECE_SKILL.SKILL_9PIECE) :
				pieceImage = 120;
				pieceImage += pieceType;
				break;
			case (PIECE_SKILL.SKILL_9PIECE_DOUBLE) :
				pieceImage = 130;
				pieceImage += pieceType;
				break;
			case (PIECE_SKILL.SKILL_25PIECE) :
				pieceImage = 140;
				pieceImage += pieceType;
				break;
			case (PIECE_SKILL.SKILL_CROSS) :
				pieceImage = 150;
				pieceImage += pieceType;
				break;
			case (PIECE_SKILL.SKILL_COLOR) :
				pieceType = 0;
				pieceImage = 160;
				break;
			default :
				pieceType = 0;
				pieceImage = 170;
				break;
		}
		// Runs after pieceImage is computed, so with the mode off the image keeps its color offset
		// while pieceType drops to 0.
		if (!Game.ModeOnOff)
			pieceType = 0;

	  // 화면 세팅
		pieceLine2Sprite.enabled = false;
		bSelect = false;
		useSkill = false;
		// Reloading clears the animator state through PieceLoad. useSkill is cleared first, so the
		// new skill starts unused.
		PieceLoad();

	  // 이팩트 발생
	    GameObject	effect = Instantiate(Game.GetResourceList("Play/Skill_make_effe")) as GameObject;
		effect.transform.parent = transform;
		effect.transform.localPosition = new Vector3(0, 0);
	}

    //================================================
    // 물리 이동
    void	PieceReset(int posX, int posY, int moveY)
    {
    	// 퍼즐 설정
		pieceSkill = PIECE_SKILL.SKILL_NOT;
		// Respawns the piece at (posX, posY) with pieceType unchanged and drops it as a gravity
		// fall to moveY. All big-piece and monster flags are cleared first, although PieceLoad
		// sets them again for boss types.
		notMove = false;
		pieceBig = false;
		pieceMonster = false;
		// 말 로드
		pieceImage = pieceType;
		PieceLoad();
		// 움직임 셋팅
		myPos.x = posX;
		myPos.y = posY;
		transform.localPosition = myPos;
    	// Clears the footprint. For a boss type, PieceLoad, called just above, has already
    	// appended cells that this line then removes.
    	listPos.Clear();
    	movePosY = moveY;
    	movePosX = (int)(transform.localPosition.x);
    	// The counter only rises here, when the reset actually starts. With a delay, the count
    	// stays unchanged until the wait ends.
    	Game.iPieceMoveCnt += 1;
    	Game.bPieceMove = true;
    	// 움직임 설정
		moveCheck = true;
		moveTime = 0.0f;
		moveType = MoveType.MOVE_GRAVITY;
		PlayPieceAni("Down");
   	}

    //................................................
    IEnumerator	PieceResetDelay(int posX, int posY, int moveY, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        PieceReset(posX, posY, moveY);
    }

    //................................................
    public void PieceReset(int posX, int posY, int moveY, float delayTime)
    {
        // Only an exact 0 runs the reset at once. Any other delay, negative ones included, goes
        // through the coroutine.
        if (delayTime == 0.0f)
            PieceReset(posX, posY, moveY);
        else
            StartCoroutine(PieceResetDelay(posX, posY, moveY, delayTime));
    }

    //================================================
    // 바운스 이동
    public void	PieceMove(int moveX, int moveY)
    {
    	// A diagonal move to (moveX, moveY). It resyncs myPos from the transform first, so an
    	// earlier direct placement is respected.
    	movePosX = moveX;
    	movePosY = moveY;
		moveCheck = true;
		moveTime = 0.0f;
		myPos = transform.localPosition;
    	Game.iPieceMoveCnt += 1;
    	Game.bPieceMove = true;

	// 움직임 설정
		moveType = MoveType.MOVE_WIDTH;
		PlayPieceAni("Down");
	}

    //================================================
    // 폭포 이동
    public void	PieceMove(int moveY, float delayTime)
    {
    	// Sets up a straight fall to moveY. Unlike the delayed PieceReset, the move counter rises
    	// at once, even before a delayed fall begins.
    	movePosY = moveY;
		myPos = transform.localPosition;
    	Game.iPieceMoveCnt += 1;
    	Game.bPieceMove = true;
    	movePosX = (int)(transform.localPosition.x);

		// A positive delay leaves moveCheck unchanged until MoveDelay fires. A zero or negative
		// delay starts the fall in this frame.
		if (delayTime > 0.0f)
		{
        	StartCoroutine(MoveDelay(delayTime));
		}
		else
		{
			moveCheck = true;
			moveTime = 0.0f;
		// 움직임 설정
			moveType = MoveType.MOVE_GRAVITY;
			PlayPieceAni("Down");
		}
    }

    //================================================
    // 섞기
    public void	PieceShuffle(int moveX, int moveY)
    {
    	movePosX = moveX;
    	movePosY = moveY;
		moveCheck = true;
		moveTime = 0.0f;
		// The start point and myPos both come from the current transform, so the interpolation
		// begins exactly where the tile is.
		vecMoveStart = myPos = transform.localPosition;
		// z becomes 0 here, because the two-argument Vector3 constructor leaves z at 0.
		vecTargetPos = new Vector3(movePosX, movePosY);
    	Game.iPieceMoveCnt += 1;
    	Game.bPieceMove = true;

	// 움직임 설정
		moveType = MoveType.MOVE_SHUFFLE;
	}

    //................................................
    IEnumerator	MoveDelay(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        // Starts the same gravity fall that the undelayed branch of PieceMove starts, but only
        // after the wait.
        moveCheck = true;
		moveTime = 0.0f;
	// 움직임 설정
		moveType = MoveType.MOVE_GRAVITY;
		PlayPieceAni("Down");
    }

    //================================================
	private void
	SetBossHp()
	{
		// The cast avoids integer division. For example, 150 / 200 gives a fill of 0.75.
		spHpBar.fillAmount = (float)iBossHp / iBossMaxHp;
		bossHpLabel.text = iBossHp.ToString();
	}

    //================================================
    // 큰 말 생성 (첫째 생성시나 다음에 생성되었을때는 이 함수 사용)
    private void PieceBossMake()
    {
		// The local width and height are cell counts (2 by 2), while the fields of the same names
		// hold pixel sizes.
		int		iIndex = myIndex;
		int		iBigWidth = 2;
		int		iBigHeight = 2;

		// The one-cell monster (type 12) keeps its single cell.
		if (pieceType == 12)
			return ;

	  // 기본 세팅
		this.iBigWidth = Game.iPieceSize * 2;
		this.iBigHeight = Game.iPieceSize * 2;
		pieceBig = true;
		notMove = true;

	  // 말이 차지하는 범위 세팅
        for (int i = 0; i < iBigHeight; i++)
        {
            // Appends cells without clearing the list. With Game.iBoxSizeX 9 and myIndex 10, the
            // cells are 10 and 11, then the index jumps by 9 - 2 = 7 to reach 19 and 20.
            for (int j = 0; j < iBigWidth; j++)
                listPos.Add(iIndex++);
            iIndex += Game.iBoxSizeX - iBigWidth;
        }

	  // Boss Hp Bar
		bossHpObj.SetActive(true);

	  // Boss Level
		switch (pieceType)
		{
			// 곰
			case ((int)BlockType.BLOCK_ICE_BOSS_1):
			case ((int)BlockType.BLOCK_ICE2_BOSS_1):
			case ((int)BlockType.BLOCK_BRICKS_BOSS_1):
				// Max HP depends on the boss level. Level 1 gets 100, level 2 gets 200, level 3
				// gets 400, level 4 gets 500 and level 5 gets 1000, and each of the three boss
				// families shares the same values.
				iBossMaxHp = iBossHp = 100;
				break;
			case ((int)BlockType.BLOCK_ICE_BOSS_2):
			case ((int)BlockType.BLOCK_ICE2_BOSS_2):
			case ((int)BlockType.BLOCK_BRICKS_BOSS_2):
				iBossMaxHp = iBossHp = 200;
				break;
			case ((int)BlockType.BLOCK_ICE_BOSS_3):
			case ((int)BlockType.BLOCK_ICE2_BOSS_3):
			case ((int)BlockType.BLOCK_BRICKS_BOSS_3):
				iBossMaxHp = iBossHp = 400;
				break;
			case ((int)BlockType.BLOCK_ICE_BOSS_4):
			case ((int)BlockType.BLOCK_ICE2_BOSS_4):
			case ((int)BlockType.BLOCK_BRICKS_BOSS_4):
				iBossMaxHp = iBossHp = 500;
				break;
			case ((int)BlockType.BLOCK_ICE_BOSS_5):
			case ((int)BlockType.BLOCK_ICE2_BOSS_5):
			case ((int)BlockType.BLOCK_BRICKS_BOSS_5):
				iBossMaxHp = iBossHp = 1000;
				break;
		}
		// Refreshes the bar and label with the new HP.
		SetBossHp();
		// Boss Chain(방해물)
		iChainCnt = 2;
    }

    //================================================
    // 큰 말로 변경
    public void PieceBigChange(float posX, float posY, int width, int height, int indexOffset, int indexWidth, int indexHeight)
    {
      // 기본 세팅
		iBigWidth = width;
		// width and height are in pixels. The board footprint comes separately from indexWidth and
		// indexHeight.
		iBigHeight = height;
		pieceType = 0;
		// A big piece loses its color (pieceType 0) and uses image 10.
		pieceImage = 10;
		pieceLine2Sprite.enabled = false;

	  // 움직임 계산값
		myPos.x = posX;
		myPos.y = posY;
		// z = 10 is also used by SetPiecePosition, which repositions big pieces later.
		myPos.z = 10.0f;
		transform.localPosition = myPos;
		pieceBig = true;
		notMove = true;

	  // 말 로드
		PieceLoad();

	  // 큰말이 차지하는 것 세팅
        for (int i = 0; i < indexHeight; i++)
        {
            // Appends a rectangle of indexWidth by indexHeight cells in row-major order, starting
            // at indexOffset. The list is not cleared first.
            for (int j = 0; j < indexWidth; j++)
                listPos.Add(indexOffset++);
            indexOffset += Game.iBoxSizeX - indexWidth;
        }
		// A new big piece starts with one use, and UseBigPiece counts it down.
		iPieceTurn = 1;

	  // 선택 변경
		bSelect = false;
    }
    // 큰 말 사용시 회전 수 줄이기
    public void UseBigPiece()
    {
        // No floor is applied, so further calls take the count below 0.
        iPieceTurn--;
    }
    // 갱신때문에 퍼즐 위치 조정
    public void SetPiecePosition(float posX, float posY)
    {
        myPos.x = posX;
        myPos.y = posY;
        // Keeps the z of 10 set by PieceBigChange.
        myPos.z = 10.0f;
        transform.localPosition = myPos;
    }

    //================================================
    // 큰 말 원래대로 ('CurBigPiece()'만 할때 사용, 'DeleteBigPiece()' 할때는 사용 안함)
    // (최소 x 위치, 최소 y 위치, 최대 x 위치, 최대 y 위치
    public void RevertBig(ref int minPosX, ref int minPosY, ref int maxPosX, ref int maxPosY)
    {
    	// 기본 초기화
		minPosX = Game.iBoxSizeX;
    	// The minimums start at the board size and the maximums at 0, so the first cell sets all
    	// four. With an empty listPos the rebuild loop runs zero times and the list stays empty.
    	minPosY = Game.iBoxSizeY;
    	maxPosX = 0;
    	maxPosY = 0;

    	// pos 계산
        for (int i = 0; i < listPos.Count; i++)
        {
           	// Converts an index to a column and to a row counted from the bottom. With a 9 by 9
           	// board, index 20 gives column 2, row 2 and posY 9 - 2 - 1 = 6.
           	int		posX = listPos[i] % Game.iBoxSizeX;
           	int		posY = Game.iBoxSizeY - (listPos[i] / Game.iBoxSizeX) - 1;

            // min 최대값 확인
           	if (minPosX > posX)
           		minPosX = posX;
           	if (maxPosX < posX)
           		maxPosX = posX;
           	if (minPosY > posY)
           		minPosY = posY;
           	if (maxPosY < posY)
           		maxPosY = posY;
        }
    	// The top index row is flipped back from the highest posY.
    	int		index = minPosX + (Game.iBoxSizeY - 1 - maxPosY) * Game.iBoxSizeX;

    	// 리스트 초기화
    	listPos.Clear();

    	// listPos 만들기
        for (int i = 0; i < (maxPosY - minPosY) + 1; i++)
        {
            // Refills the whole bounding rectangle. Any gaps in the old footprint come back as
            // covered cells, and the refs return that rectangle in grid units with y counted from
            // the bottom.
            for (int j = 0; j < (maxPosX - minPosX) + 1; j++)
                listPos.Add(index++);
            index += Game.iBoxSizeX - ((maxPosX - minPosX) + 1);
        }
    }

    //================================================
    // Effect
    public	void	SelectPiece(bool tremble2)
    {
    	// Plain pieces use their own Turn animation. Monsters play a boss tremble clip and show
    	// bossBadak, because PlayPieceAni ignores monsters.
    	if (!pieceMonster)
    	{
	    	// 연결 이팩트 키고
			PlayPieceAni("Turn");
			// This follows PlayPieceAni, which skips obstacles but leaves the animator reference
			// set, so an obstacle still receives the flag.
			pieceAni.SetBool("bTremble", tremble2);
		}
		else
		{
			if (tremble2)
				PlayBossAni("Tremble_1");
			else
				PlayBossAni("Tremble_0");
			bossBadak.SetActive(true);
		}

    // 재질: 퍼즐만
		bTremble2 = tremble2;
    	// 알파값 바꾸기
		bSelect = true;
		// Resetting the timer delays the first spark by one full blink interval.
		fSelect = 0.0f;
	}

    //................................................
    public	void	NotSelectPiece()
    {
    	// Mirrors SelectPiece. Monsters return to Waiting and hide bossBadak.
    	if (!pieceMonster)
    	{
	    	// 연결 취소 이펙트 키기
			PlayPieceAni("Cancel");
		}
		else
		{
			bossBadak.SetActive(false);
			PlayBossAni("Waiting");
		}
    	// 알파값 바꾸기
		bSelect = false;
    }

	//----------------------------------------------------
    // new Animation
	public void	PlayPieceAni(string strAniName)
	{
		// Quietly does nothing before PieceLoad has run, and for obstacles and monsters, which use
		// PlayObstacleAni or PlayBossAni instead.
		if (pieceAni == null || bObstacle || pieceMonster)
			return ;
        // PieceLoad leaves the animator disabled for every type except bosses, so each play must
        // enable it again.
        pieceAni.enabled = true;
		// Layer -1 with a normalized time of 0 restarts the named state from its first frame, even
		// if it is already playing.
		pieceAni.Play(strAniName, -1, 0.0f);
	}

	//............................................
	// 보스 공격
	public void	BossDamage(int iDamage, bool bBossAni)
	{
    	// 연결 취소 이펙트 키기
		bSelect = false;
		// Damage always clears the selection and its visuals, even when the boss is already dead.
		pieceLine2Sprite.enabled = false;
		bossBadak.SetActive(false);

		// Boss 이미 죽은 상태에서 연결시
		if (iBossHp == 0)
			return ;

		// For example, 150 HP hit for 200 drops to -50. The else branch clamps that to 0 and plays
		// the death clip.
		iBossHp -= iDamage;
		// When bBossAni is true, the plain hit clip is skipped but the bar is still updated.
		if (iBossHp > 0)
		{
			// Base 퍼즐이 연결된 경우(보스몬스터가 공격하지 않고 그냥 흔들림).
			if (!bBossAni)
				PlayBossAni("Damage_0");
		}
		else
		{
			// 체력이 0일때는 인다를 없애주고 몬스터 죽이는 애니 해줘야함.
			iBossHp = 0;
			PlayBossAni("Damage_1");
		}
        SetBossHp();
	}

	//----------------------------------------------------
    // Load Piece
    	// 준비
   	private void	PieceLoad()
	{
	    // These flags track the kind of visual the switch created. Only bBossAni and bEaterAni are
	    // read after the switch.
	    bool bObstacleLoad = false;
    	bool bEaterAni = false;
	    bool bBossAni = false;

	    // An empty cell keeps whatever pieceObj and pieceAni it had.
	    if (pieceType == -1)
	    	return ;
		switch(pieceType)
		{
			// Obstacle
				// 보석 죽순이
				case ((int)BlockType.BLOCK_JEWEL_EATER_0):
					bObstacle = true;
					// Obstacle and boss branches always replace the visual, whereas the default
					// branch keeps an existing one.
					if (pieceObj != null) Destroy(pieceObj);
					pieceObj = Instantiate(Game.GetResourceList("Play/Obstacle/Obstacle_Jewel_Eater_0")) as GameObject;
					// Points the prefab's AnimationFunc back at this piece.
					pieceObj.GetComponent<AnimationFunc>().targetObj = this.gameObject;
					bObstacleLoad = true;
					break;
				case ((int)BlockType.BLOCK_JEWEL_EATER_1):
					bObstacle = true;
					if (pieceObj != null) Destroy(pieceObj);
					pieceObj = Instantiate(Game.GetResourceList("Play/Obstacle/Obstacle_Jewel_Eater_1")) as GameObject;
					pieceObj.GetComponent<AnimationFunc>().targetObj = this.gameObject;
					bObstacleLoad = true;
					break;
				// 자물쇠
				case ((int)BlockType.BLOCK_LOCKPICK):
					bObstacle = true;
					if (pieceObj != null) Destroy(pieceObj);
					pieceObj = Instantiate(Game.GetResourceList("Play/Obstacle/Obstacle_Lockpick_0")) as GameObject;
					pieceObj.GetComponent<AnimationFunc>().targetObj = this.gameObject;
					bObstacleLoad = true;
					break;
				// 스킬 먹기
				case ((int)BlockType.BLOCK_SKILL_EATER_1):
				case ((int)BlockType.BLOCK_SKILL_EATER_2):
				case ((int)BlockType.BLOCK_SKILL_EATER_3):
					bObstacle = true;
					if (pieceObj != null) Destroy(pieceObj);
					pieceObj = Instantiate(Game.GetResourceList("Play/Obstacle/Obstacle_Skill_Eater")) as GameObject;
					pieceObj.GetComponent<AnimationFunc>().targetObj = this.gameObject;
					bObstacleLoad = true;
					bEaterAni = true;
					break;

			// 몬스터, 보스
				case ((int)BlockType.BLOCK_ICE_BOSS_1):
				case ((int)BlockType.BLOCK_ICE_BOSS_2):
				case ((int)BlockType.BLOCK_ICE_BOSS_3):
				case ((int)BlockType.BLOCK_ICE_BOSS_4):
				case ((int)BlockType.BLOCK_ICE_BOSS_5):
				case ((int)BlockType.BLOCK_ICE2_BOSS_1):
				case ((int)BlockType.BLOCK_ICE2_BOSS_2):
				case ((int)BlockType.BLOCK_ICE2_BOSS_3):
				case ((int)BlockType.BLOCK_ICE2_BOSS_4):
				case ((int)BlockType.BLOCK_ICE2_BOSS_5):
				case ((int)BlockType.BLOCK_BRICKS_BOSS_1):
				case ((int)BlockType.BLOCK_BRICKS_BOSS_2):
				case ((int)BlockType.BLOCK_BRICKS_BOSS_3):
				case ((int)BlockType.BLOCK_BRICKS_BOSS_4):
				case ((int)BlockType.BLOCK_BRICKS_BOSS_5):
				{
					if (pieceObj != null) Destroy(pieceObj);
					pieceObj = Instantiate(Game.GetResourceList("Play/Mon/Mon1")) as GameObject;
					bObstacleLoad = true;
					bBossAni = true;
					// Setting pieceMonster here leads to the PieceBossMake call further down. It
					// also makes PlayPieceAni ignore this piece from now on.
					pieceMonster = true;
					notMove = true;
					break;
				}

			// 일반 퍼즐
				default:
				// A plain piece reuses any visual that already exists. That visual could be an old
				// obstacle or boss prefab if PieceEmpty did not run first.
				if (pieceObj == null)
				{
					bObstacle = false;
					pieceObj = Instantiate(Game.GetResourceList("Play/NewPiece/Piece")) as GameObject;
				}
				break;
		}
		// 움직임 확인
		pieceObj.transform.parent = transform;
		pieceObj.transform.localPosition = new Vector3(0, 0);
		pieceAni = pieceObj.GetComponent<Animator>();
		// Bosses animate from the moment they load. Every other type waits until a Play call
		// enables its animator.
		pieceAni.enabled = bBossAni;

	  // 몬스터, 보스
		if (pieceMonster)
			PieceBossMake();

		// Skill-eater obstacles start their level clip at once, subject to the skip in
		// PlayObstacleAni.
		if (bEaterAni)
		{
			switch(pieceType)
			{
				case ((int)BlockType.BLOCK_SKILL_EATER_1):
					PlayObstacleAni("Obstacle_Skill_Eater_1");
					break;
				case ((int)BlockType.BLOCK_SKILL_EATER_2):
					PlayObstacleAni("Obstacle_Skill_Eater_2");
					break;
				case ((int)BlockType.BLOCK_SKILL_EATER_3):
					PlayObstacleAni("Obstacle_Skill_Eater_3");
					break;
			}
		}
		if (bObstacleLoad)
			return ;
   	}

	//............................................
	// 장애물 Ani
	public	bool	PlayObstacleAni(string strAniName)
	{
		// After SetObstacleTrigger, the next play request is skipped once so that the triggered
		// animation can run. The return tells the caller whether the clip actually started.
		if (iDelayCnt > 0)
		{
			iDelayCnt--;
			return (false);
		}
		// Clears any pending tSkillAttack trigger so it cannot fire after the clip is forced.
		pieceAni.ResetTrigger("tSkillAttack");
        pieceAni.enabled = true;
        pieceAni.Play(strAniName, -1, 0.0f);
        return (true);
	}
	// 장애물 Ani
	public	void	SetObstacleTrigger(string strTriggerName)
	{
		// The skip count is set, not added to, so two trigger calls in a row still skip only one
		// play request.
		iDelayCnt = 1;
		pieceAni.SetTrigger(strTriggerName);
	}

	// 보스 Ani
	public	void	PlayBossAni(string strAniName)
	{
        // Unlike PlayPieceAni, this has no guard, so it also plays on monsters. It requires a
        // loaded animator.
        pieceAni.enabled = true;
        pieceAni.Play(strAniName, -1, 0.0f);
	}
}
