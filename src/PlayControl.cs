/*
 * Runs one stage of a drag-to-chain puzzle board as a MonoBehaviour: Start builds one Piece and
 * one Tile per cell in row-major order, and Update drives a PLAY_STATE machine through input,
 * removal, column collapse, skill combos, bosses, shuffles, bonus time, clear and game over. The
 * board is held in two shared structures: tileArr holds each cell's cover, and htPiece holds the
 * Piece at each cell index. A drag fills touchPosition; on release PieceRemove scores it, hides
 * and pools the pieces in usePiece and flags sortLine columns, which SortLinePiece compacts and
 * refills. Animation callbacks feed the same tables and counters, and those counters pause timing
 * until they return to zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

 
/// <summary>
/// 게임 플레이 부분
/// 터치박스피스, 타일 등의 로드
/// 플레이중 터치/피스 제거/블럭파괴/기타 처리 부분
/// </summary>
public class PlayControl : MonoBehaviour {

    public UIPanel	pnPiece;					/// 피스를 보여주는 패널
    public UIPanel	pnTile;						/// 타일을 보여주는 패널

    public GameObject	FloorTileParent;		/// 타일의 부모가 될 배경타일

    public GameObject	boxObj;					/// 터치박스 오브젝트
    private	BoxCollider	boxCollider;			/// 터치박스 콜라이더

    public TopUi    topUi;							/// 탑UI

    private SkillPanel skillPanel;				/// 스킬 패널

    public GameObject centerObj;				/// 배경 행성의 부모
    public GameObject shuffleObj;				/// 셔플 연출 오브젝트

    /// 게임판에 표시될 타일의 위치 계산
    private int			boxDrawX;				/// 게임판의 X 시작 위치
    /// <summary>
    /// boxDrawX and boxDrawY are the local coordinates of the centre of the top-left cell.
    /// GetPositionX adds one iPieceGab per column and GetPositionY subtracts one per row, so row 0
    /// is the top row.
    /// </summary>
    private int			boxDrawY;				/// 게임판의 Y 시작 위치
    private int			pieceSpace;				/// 피스사이의 여백

    /// 터치한 피스의 Id값 저장
    private List<int>	touchPosition;			/// 터치한 피스를 보관
    /// <summary>
    /// Collects the cells next to removed ones, each index once (AroundBlockListAdd), so that
    /// AroundBlock damages each neighbouring cover a single step. SetSortLine empties it at the
    /// start of every removal.
    /// </summary>
    public List<int>	aroundList;			/// 제거되는 첫 피스 주변의 블럭 저장용

    /// <summary>
    /// Filled only in MakeTilePiece; moves, removals and refills are tracked through htPiece
    /// instead.
    /// </summary>
    private Piece[] pieceArr;                     /// 피스 보관용
    public Tile[] tileArr;						/// 타일 보관용

    private FloorTile floorTile;				/// 배경타일(비교 또는 추가)

    /// <summary>
    /// Maps a cell index (x + y * iBoxSizeX) to the Piece on it, or null for an empty cell; a 2x2
    /// piece is stored under all four of its indices. Loops treat htPiece.Count as the number of
    /// cells, because MakeTilePiece writes a key for every cell of a stage. The Hashtable indexer
    /// returns null for a key it lacks, so negative indices read as empty.
    /// </summary>
    public Hashtable htPiece;					/// 정리되지 않은 피스
    /// <summary>
    /// Pool of hidden Piece objects waiting for reuse. Removals append to it and SortLinePiece
    /// takes pieces from its front to refill a column, so a refill needs at least as many pooled
    /// pieces as the empty cells it fills.
    /// </summary>
    public List<Piece> usePiece;				/// 정리할 피스

    private bool pressCheck;					/// 터치박스를 눌렀는가
    /// <summary>
    /// One flag per column, set whenever a cell in that column is emptied, so that only those
    /// columns go through SortLinePiece.
    /// </summary>
    public bool[] sortLine;					/// 정리가 필요한 라인
    private bool					selectBig;		/// 빅피스를 선택했는가
    private bool					selectBoss;		/// 보스몬스터를 선택했는가
    private bool					checkColor;		/// 종류가 같은가
    private bool					checkOrder;		/// 순서대로인가
    /// <summary>
    /// For mission kinds 4 and 10, the number of Game.lClearOrder slots matched so far by the
    /// current path, which is also the index of the next slot to compare against.
    /// </summary>
    private int						orderOffset;	/// 순서 오프셋

    public bool stageClear;					/// 스테이지 클리어 상태
    public bool gameOver;					/// 게임오버 상태
    public bool bonusTime;					/// 보너스 모드
    


    bool effectAni;								// 스킬중에 연출출력
    /// <summary>
    /// Cell index the armed skill was aimed at, kept for the matching ...EffEnd method that runs
    /// after the effect; effectAni above stays true in between and pauses Play and the timer.
    /// </summary>
    int effectTouch;


    bool cakeAni;
    /// <summary>
    /// Number of cake-complete animations still running; cakeAni is cleared in CakeMake when it
    /// drops back to 0.
    /// </summary>
    int cakeAniCnt;
    /// <summary>
    /// Number of type-100 pieces on the board; SortLinePiece spawns a new one only while this is 0.
    /// </summary>
    int strawberryCnt;
    public int cakeCnt;

    public int score;							/// 점수

    /// <summary>
    /// Per-column refill counter that starts at iBoxSizeY and is incremented for each refill piece;
    /// it is passed as the row argument of GetPieceType(int, int).
    /// </summary>
    int[] lineOffset;							/// 피스 생성 시작 위치

    /// <summary>
    /// The first adjacent pair of cell indices found by CheckNotChain. Play_Animation makes these
    /// two pieces jump as a hint and keeps them out of the random idle animations.
    /// </summary>
    int[] useChain;

    CourseType courseType;

    /// <summary>
    /// Update dispatches on this every frame. A normal removal goes PLAY → TOUCH_END (release) →
    /// PIECE_REMOVE (SortLinePiece) → PIECE_MOVE or BONUS_MOVE → PLAY, with PIECE_COMBO_RUN,
    /// JEWEL_EATER, BOSS_ANIMATION, PIECE_REFRESH and SHUFFLE as detours set by the methods below.
    /// </summary>
    public PLAY_STATE playState;				// 현재 게임 상태 저장

    
    public GameObject bigBoxObj;					/// 큰피스 연결 클래스
    public UILabel comboLabel;

    private float fWaitingTime;					// 캐릭터 대기모션 출력까지의 타임
    private int iLaughCnt;						// 웃음이 나오기까지의 카운트
    float fDownDelay = 0.2f;											// 삭제 후의 피스 정리 딜레이
    int boxSpace = 10;			// 보드게임의 여백
    int iPositionY = -108;		// 게임판의 시작 Y위치
    bool bPause;

    List<Piece> shufflePieces;

    /// <summary>
    /// Cell indices that PieceRefresh leaves in place during a shuffle (empty, monster, obstacle,
    /// big or skill pieces and covered tiles); PieceCheckAdjoin reads the same list.
    /// </summary>
    List<int> nullPiece;
    /// <summary>
    /// TouchBox_Press sets this on every new touch and PieceMove clears it at its first jewel-eater
    /// check, so the eaters act once per move.
    /// </summary>
    bool bJewelEater = true;					// 보석 먹는 몬스터 빈공간 찾기용 변수

    GameObject skillObj;

    /// <summary>
    /// Incremented for each BLOCK_MON cell and each 2x2 piece loaded, and decremented in BossEnd.
    /// </summary>
    public int monsterCnt;						// 몬스터의 개수	

    public bool bBossAni;						// 보스공격 출력전
    /// <summary>
    /// RemovePiece sets both flags when a path ends on a monster. PieceMove waits while bBossDmg is
    /// true (BossDamageEnd clears it) and then plays the boss attack once, because it clears
    /// bBossAni as it starts.
    /// </summary>
    public bool bBossDmg;						// 보스공격 출력중
    public Piece bossPiece;						// 보스의 정보

    public bool bPieceSkill;					// 피스제거 스킬 발동 유무
    public bool bSelectSkill;
    public PIECE_SKILL pieceSkill;				// 발동할 스킬



    Holmes holmes;
    Annie annie;

    Animator anim;
    AnimatorStateInfo currentState;
    AnimatorStateInfo previousState;

    /// 콤보 제거시 쓰이는 변수
    public List<Piece> comboList;    /// 콤보 처리중인 피스
    /// <summary>
    /// Counts skill pieces fired in the current chain. PieceMove, BonusMove, CheckSkillRemain and
    /// BonusTimeEffectEnd set iPieceScore to iComboCnt * 100, so the second combo step scores 200
    /// per piece.
    /// </summary>
    public int iComboCnt;           /// 콤보의 갯수
    public int iPieceScore;         /// 피스 제거 점수

    public  PlaySkill pSkill;
    public  PlayMission pMission;
    public  PlayBonus pBonus;

    /// 보석 먹는 몬스터
    int iJewelEater;
    /// <summary>
    /// Number of jewel-eater pieces still on the board: set while loading and lowered in
    /// JewelEaterEnd. iJewelEater, declared above it, instead counts the eater animations still
    /// running in the current JEWEL_EATER phase.
    /// </summary>
    public int iStageJewelEater;

    int lockPickCnt;			// 맵에 로딩되는 개수
    public int iTboxCnt;		// 맵에 로딩되는 총 갯수

    /// <summary>
    /// lockPickAni pauses Play and the timer from the moment LockPickMoveEnd starts an unlock until
    /// LockpickAniEnd runs.
    /// </summary>
    int lockPickAniCnt;
    bool lockPickAni;

    /// <summary>
    /// tboxAni is set in LockpickAniEnd and cleared in TboxChangeEnd once tboxAniCnt is back to 0;
    /// while it is set, Play, the timer and PieceMove all wait.
    /// </summary>
    bool tboxAni;
    int tboxAniCnt;


    /// <summary>
    /// Remaining skill-eater tiles weighted 1, 2 or 3 by their level; counted while loading and
    /// recounted from tileArr in SkillEaterChangeEnd.
    /// </summary>
    public int iSkillEater;
    bool bSkillEaterAni;
    int iSkillEaterAniCnt;

    /// <summary>
    /// Set when a box opens during a move and cleared at the start of each release; while true,
    /// SortLinePiece does not spawn another lockpick.
    /// </summary>
    bool bTboxOpen;

    /// 게임오버 출력용 변수
    GameObject gameOverObj;
    /// <summary>
    /// PieceRefresh sets it when no shuffle can produce a pair, and the ordinary game-over path in
    /// Play clears it; GameoverEnd chooses the popup from it.
    /// </summary>
    bool bNotRetry;			// true면 재도전 선택할수 없는 팝업

    SpriteMask spMask;

    /// 플레이 시작전 준비
    void Awake()
    {
        // Runs in Awake, ahead of Start, so whatever Game.SetStage prepares is in place before
        // Start reads the board size and stage data.
        Game.SetStage();
    }

    /**
     * 게임시작 전 호출
     * 플레이에 필요한 피스, 타일, 몬스터, 스킬, UI 등을 불러온다
     * >>> LoadGame
     * >>> 터치박스 생성 및 설정
     * >>> 타일/피스 로드
     */
    void Start () 
    {
        ///
        Game.iPieceType = 0;		// 피스의 종류 초기화

        /// play 데이터 불러오기
        LoadGame();


        bBossAni = false;
        bBossDmg = false;
        stageClear = false;
        gameOver = false;

        // These containers must exist before MakeTilePiece, which writes htPiece and puts
        // boss-body pieces into usePiece.
        htPiece				= new Hashtable();							// 정리되지 않은 피스가 쌓이는 곳
        usePiece			= new List<Piece>();						// 정리될 피스가 쌓이는 곳
        shufflePieces           = new List<Piece>();                        // 셔플용
        nullPiece            = new List<int>();
        comboList           = new List<Piece>();

        /// 게임에서 쓰이는 스킬패널
        skillPanel = NGUITools.AddChild(GameObject.Find("UI Root"), Game.GetResourceList("Play/SkillPanel") as GameObject ).GetComponent<SkillPanel>();
        skillPanel.transform.localPosition = new Vector3(0,Game.mainCamera.orthographicSize);


        touchPosition		= new List<int>();								// 터치피스가 쌓이는 곳
        aroundList			= new List<int>();
        boxCollider			= boxObj.GetComponent<BoxCollider>();

        GameObject planet;
        // The background planet depends on the chapter: 1 → Aries, 2 → Libra, any other value →
        // Aqua; LoadGame registers all three.
        switch (Game.iGameChapter)
        {
            case 1:
                planet = Instantiate(Game.GetResourceList("Play/Planet/Aries")) as GameObject;
                break;
            case 2:
                planet = Instantiate(Game.GetResourceList("Play/Planet/Libra")) as GameObject;
                break;
            default:
                planet = Instantiate(Game.GetResourceList("Play/Planet/Aqua")) as GameObject;
                break;
        }
        planet.transform.parent = centerObj.transform;
        planet.transform.localPosition = new Vector3(0, 0, 10);



        /// 여백을 포함한 피스의 사이즈
        Game.iPieceGab		= Game.iPieceSize + pieceSpace;

        // Board size includes boxSpace (10) of margin. Example: 7 columns, 9 rows and iPieceGab
        // 100 give xSize 710 and ySize 910, so boxDrawX = -(710 - 10 - 100) / 2 = -300 and
        // boxDrawY = (910 - 10 - 100) / 2 - 108 = 292. Columns are then centred from -300 to 300,
        // and the top row sits at y 292.
        int xSize = (Game.iBoxSizeX * Game.iPieceGab) + boxSpace;
        int ySize = (Game.iBoxSizeY * Game.iPieceGab) + boxSpace;

        /// 박스 오브젝트의 사이즈 설정
        boxCollider.size    = new Vector3( xSize, ySize );
        boxCollider.center  = new Vector3(0, iPositionY);

        /// 피스의 XY좌표 설정
        boxDrawX		= -(xSize - boxSpace - Game.iPieceGab ) / 2;
        boxDrawY		= ( ySize - boxSpace - Game.iPieceGab ) / 2 + iPositionY;

        spMask = pnPiece.gameObject.AddComponent <SpriteMask>();
        // Moves the mask pivot to follow the board's vertical offset: with iPositionY -108 and
        // ySize 910, the pivot y is 0.5 + 108 / 910, about 0.62, while the mask covers the board's
        // full size.
        spMask.pivot = new Vector2(0.5f, 0.5f - (float)iPositionY / ySize);
        spMask.type = SpriteMask.Type.Rectangle;
        spMask.size = new Vector2(xSize, ySize);

        /// 타일과 피스를 로드
        MakeTilePiece();    // 피스만들기 = 피스 속성 부여 선행 필요



        /// 모험미션/퍼즐미션
        if (Game.iMissionKind == 4 || Game.iMissionKind == 10 )
        {
            // Mission kinds 4 and 10 are the ones that every method below treats as ordered
            // matching against Game.lClearOrder.
            topUi.missionUI.SetOrderSprite();
        }

        bigBoxObj.SetActive(false);
        orderOffset = 0;

        /// 점수 초기화
        score = 0;
        topUi.SetScore( score );
        topUi.SetTurnNTime();

        effectAni   = false;
        Game.skillType      = SKILL_TYPE.NOT_SKILL;

		// Play starts in MISSION: Update waits there until Game.bMissionPop is false and then
		// calls StartGame.
		playState     = PLAY_STATE.MISSION;

        Game.ExplanepopSetting();
        // Two slots for the hint pair that CheckNotChain writes before Play_Animation reads them.
        useChain = new int [2];

        Game.LoadPop();

        holmes = ((GameObject)Instantiate(Game.GetResourceList("Play/Holmes"))).GetComponent<Holmes>();
        annie = ((GameObject)Instantiate(Game.GetResourceList("Play/Annie"))).GetComponent<Annie>();
        holmes.transform.parent = GameObject.Find("3D Root").transform;
        annie.transform.parent = GameObject.Find("3D Root").transform;

        /**
         * PlaySkill
         >>> 피스로 스킬 사용시 발동
         * PlayMission
         >>> 미션진행 관리
         * PlayBonus
         >>> 클리어시간 종료시 보너스타임 발동
         */
        pSkill = new PlaySkill();
        pMission = new PlayMission();
        pBonus = new PlayBonus();

        /// 스킬 이펙트 (스킬 별, 무지개, 초코 스킬)
        Game.puzEffMaker = new GameObject("PuzzleEffectMaker").AddComponent<PuzzleEffectMaker>();
        Game.puzEffMaker.transform.parent = transform;
        
        spMask.updateSprites();

        /// 보드 준비 완료: 로딩화면을 닫고 입력을 켜고 Fade 종료
        Game.loadingCtl.gameObject.SetActive(false);
        Game.CameraEventOn();
        Game.screenFade = SCREEN_FADE.FADE_END;
    }

    /// 게임판에 배치될 타일 및 피스 생성
    void MakeTilePiece()
    {
        // Builds a Piece and a Tile for each cell in row-major order (offset = x + y * iBoxSizeX)
        // and gives each piece its starting type from the cell's block code. Covering blocks get
        // type -1; open, ice and bulb cells draw from GetPieceType; eaters and lockpicks move
        // their code into the piece and leave a base tile; any code not listed becomes a 2x2
        // monster piece.
        UnityEngine.Object pieceObj = Game.GetResourceList("Play/PieceObj");
        UnityEngine.Object tileObj = Game.GetResourceList("Play/TileObj");

        pieceArr    = new Piece[Game.iBoxSizeX * Game.iBoxSizeY];
        tileArr     = new Tile[Game.iBoxSizeX * Game.iBoxSizeY];
        sortLine    = new bool[Game.iBoxSizeX];

        int offset = 0;

        GameObject obj;
        Tile tile;

        lineOffset = new int[Game.iBoxSizeX];

        for (int i = 0; i < lineOffset.Length; i++)
        {
            // Every column's refill counter starts at the row count.
            lineOffset[i] = Game.iBoxSizeY;
        }

        int checkerIndex = 0 ;	// 홀수행과 짝수행의 첫번째 배경타일 값을 다르게
        iStageJewelEater = 0;
        lockPickCnt = 0;

        for (int j = 0; j < Game.iBoxSizeY; j++)
        {
            for (int i = 0; i < Game.iBoxSizeX; i++)
            {

                /// 피스 만들기
                obj = Instantiate(pieceObj) as GameObject;

                /// 타일 만들기
                checkerIndex = i + j;

                tile = (Instantiate(tileObj)as GameObject).GetComponent<Tile>();

                // (i + j) % 2 + 1 alternates tile01 and tile02 in a checkerboard: cell (0,0) gets
                // tile01 and cells (1,0) and (0,1) get tile02.
                tile.sprBack.sprite = Resources.Load<Sprite>("Play/Planet/tile0" + (checkerIndex % 2 + 1));


                tile.transform.parent = pnTile.gameObject.transform;


                /// 스테이지 타일 정보
                tile.blockType = (BlockType)Game.dat.lStageB[offset];

                /// 좌표 값은 3 / 2 / 1 / 0 / -1 / -2 / -3
                /// 각각 Game.iPieceSize * 1 씩 곱해짐
                /// 일부 블록은 n칸을 사용

                /// pn피스의 0을 중앙으로 Piece 벡터2 생성
                obj.transform.parent = pnPiece.gameObject.transform; 
                obj.transform.localPosition = new Vector3( GetPositionX(i), GetPositionY(j), 0 );
                tile.transform.localPosition = obj.transform.localPosition;


                tile.myIndex = offset;

                tileArr[offset] = tile;
                pieceArr[offset] = obj.GetComponent<Piece>();


                /// 스테이지 피스정보 
                switch (tile.blockType)
                {
                    // Cake cells hold no playable piece (type -1); cakeCnt counts them for
                    // CakeMake to lower.
                    case BlockType.BLOCK_CAKE:
                        pieceArr[offset].pieceType = -1;
                        cakeCnt++;
                        break;
                    case BlockType.BLOCK_BULB_ON:
                        pieceArr[offset].pieceType = GetPieceType(offset);
                        Game.iBulbOnCount++;
                        break;
                    // The block code itself becomes the pieceType, which PieceMove and the
                    // jewel-eater and lockpick callbacks compare against BlockType values; the
                    // tile becomes BLOCK_BASE so the cell counts as open.
                    case BlockType.BLOCK_JEWEL_EATER_0:
                    case BlockType.BLOCK_JEWEL_EATER_1:
                        iStageJewelEater++;
                        pieceArr[offset].pieceType = (int)tile.blockType;
                        tile.blockType = BlockType.BLOCK_BASE;
                        break;
                    case BlockType.BLOCK_LOCKPICK:
                        lockPickCnt++;
                        pieceArr[offset].pieceType = (int)tile.blockType;
                        tile.blockType = BlockType.BLOCK_BASE;
                        break;
                    case BlockType.BLOCK_SKILL_EATER_1:
                        iSkillEater+=1;
                        pieceArr[offset].pieceType = -1;
                        break;
                    case BlockType.BLOCK_SKILL_EATER_2:
                        iSkillEater+=2;
                        pieceArr[offset].pieceType = -1;
                        break;
                    case BlockType.BLOCK_SKILL_EATER_3:
                        iSkillEater+=3;
                        pieceArr[offset].pieceType = -1;
                        break;
                    case BlockType.BLOCK_ICE_1:
                    case BlockType.BLOCK_ICE_2:
                    case BlockType.BLOCK_ICE_3:
                    case BlockType.BLOCK_BASE:
                    case BlockType.BLOCK_BULB_OFF:
                        pieceArr[offset].pieceType = GetPieceType(offset);	/// 스테이지 피스 정보 추가
                        break;
                    // Body cells of a 2x2 piece: the spare Piece goes straight into the usePiece
                    // pool with no index, and continue skips the htPiece write at the end of the
                    // loop. When the stage marks the three cells around a top-left code as body
                    // cells, the entries that its default case wrote earlier stay in place;
                    // row-major order handles the top-left cell first.
                    case BlockType.BLOCK_BOSS_BODY:
                    case BlockType.BLOCK_BOSS2_BODY:
                    case BlockType.BLOCK_BRICKS_BODY:
                        pieceArr[offset].pieceType = -1;
                        usePiece.Add( pieceArr[offset] );
                        tile.blockType = BlockType.BLOCK_BASE;

                        offset++;
                        continue;
                    // Single-cell monster: type 12, 1 HP and iChainCnt 3, so TouchBox_Move lets a
                    // path reach it only after 3 or more pieces are chained.
                    case BlockType.BLOCK_MON:
                        pieceArr[offset].pieceType = 12;
                        pieceArr[offset].pieceMonster = true;
                        pieceArr[offset].iBossHp = 1;
                        pieceArr[offset].iChainCnt = 3;
                        tile.blockType = BlockType.BLOCK_BASE;

                        monsterCnt ++;
                        break;
                    // Boxes add their level (3, 2 or 1) to iTboxCnt; TboxChangeEnd lowers it by
                    // one for each finished change.
                    case BlockType.BLOCK_TBOX_3:
                        iTboxCnt+=3;
                        pieceArr[offset].pieceType = -1;
                        break;
                    case BlockType.BLOCK_TBOX_2:
                        iTboxCnt+=2;
                        pieceArr[offset].pieceType = -1;
                        break;
                    case BlockType.BLOCK_TBOX_1:
                        iTboxCnt+=1;
                        pieceArr[offset].pieceType = -1;
                        break;
                    case BlockType.BLOCK_BRICKS_1:
                    case BlockType.BLOCK_BRICKS_2:
                    case BlockType.BLOCK_BRICKS_3:
                    case BlockType.BLOCK_EMPTY:
                        pieceArr[offset].pieceType = -1;
                        break;
                    default :	/// 8칸 블록에서 상하좌우로 4지점까지 링크를 정의를 통하여 4칸 피스가 출력
                        pieceArr[offset].pieceType = (int)tile.blockType;
                        // Example on a 7-wide board: a code at offset 8 centres the piece between
                        // cells 8 and 16 (columns 1–2, rows 1–2), and keys 9, 15 and 16 point to
                        // the same Piece as key 8.
                        pieceArr[offset].transform.localPosition = MaxMinCenterPosition(offset, offset + Game.iBoxSizeX + 1);
                        htPiece[offset + 1] = pieceArr[offset]; 
                        htPiece[offset + Game.iBoxSizeX] = pieceArr[offset];
                        htPiece[offset + Game.iBoxSizeX + 1] = pieceArr[offset];    // 대각선
                        tile.blockType = BlockType.BLOCK_BASE;
                        monsterCnt++;
                        break;
                }
                // myIndex and the htPiece entry are written for every case except body cells,
                // which leave the loop early.
                pieceArr[offset].myIndex = offset;

                htPiece[offset]				= pieceArr[offset];

                offset++;
            }

        }

        // The floor is built after the loop because it takes the complete tileArr.
        floorTile = new FloorTile( tileArr , iPositionY, FloorTileParent.transform );
    }

    /// <summary>
    /// Stars from score thresholds: a score below Game.iStar2Score gives 1, one below
    /// Game.iStar3Score gives 2, anything else gives 3. Example: thresholds 5000 and 9000 with a
    /// score of 6000 give 2.
    /// </summary>
    int GetStarCnt()
    {
        if( Game.iStar2Score > score )
            return 1;
        if( Game.iStar3Score > score )
            return 2;
        return 3;
    }

    /// 스테이지 미션의 피스코드에 0이있으면 랜덤으로
    /// 스테이지 미션의 피스코드에 0이없으면 해당 코드 리턴
    int GetPieceType( int keyIndex )
    {
        // Reads the stage's preset type for the cell; a preset of 0 is replaced by a random entry
        // from the first Game.iPieceCnt types of the mission's lTileType (Random.Range on ints
        // excludes the upper bound).
        int pKey = Game.dat.lStageT[keyIndex];
        if( pKey == 0 )
            pKey = Game.dat.GetMission().lTileType[ UnityEngine.Random.Range( 0, Game.iPieceCnt ) ];
        return pKey;
    }

    /// <summary>
    /// Type for refill pieces: random from the mission's lTileType when Game.bPieceRandom is set,
    /// otherwise 0, a type that CheckChainPiece pairs with any other.
    /// </summary>
    int  GetPieceType(int lineX, int lineY)
    {
        int pKey = 0;

        if( Game.bPieceRandom )
            pKey = Game.dat.GetMission().lTileType[ UnityEngine.Random.Range( 0, Game.iPieceCnt ) ];
        return pKey;
    }


    /// 클릭된 Box Piece의 Id값 리턴
    int GetPosition()
    {
        // Turns the first touch into a cell index by stepping one cell width at a time from the
        // board's left edge (boxDrawX - iPieceGab / 2) and its top edge (boxDrawY + iPieceGab /
        // 2), returning -1 outside the board. Example with boxDrawX -300 and a gap of 100: the
        // left edge is -350, a touch at x -120 passes edges -250 and -150 and stops before -50, so
        // rX = 2.
        int rX = 0;
        int rY = 0;
        ///게임판의 시작X값 계산
        int stageX = boxDrawX - Game.iPieceGab / 2;

        Vector3 touchWorld = Game.mainCamera.ScreenToWorldPoint(Input.touches[0].position);

        ///터치한x가 시작X보다 작으면 선택못함
        if( touchWorld.x < stageX)
            return -1 ;

        ///1칸씩 뺄셈으로 최초 터치 인덱스의 X값 계산
        for( int i=0; i< Game.iBoxSizeX; i++)
        {
            stageX += Game.iPieceGab;

            if( touchWorld.x < stageX )
                break;

            rX++;
        }

        ///계산한 터치인덱스의 X가 보드게임의 X길이와 같으면 선택못함
        if( rX == Game.iBoxSizeX )
        {	
            // Passing every column edge means the touch lies right of the board.
            return -1;
        }

        ///게임판의 시작Y값 계산
        stageX = boxDrawY + Game.iPieceGab / 2 ;
        ///터치한y가 시작Y보다 클때 선택 못함
        if( touchWorld.y > stageX )
            return -1;


        ///1칸씩 뺄셈으로 최초 터치 인덱스의 Y값 계산
        for( int i=0; i< Game.iBoxSizeY; i++)
        {
            // Rows grow downward, so the edge moves down by one cell per step and the loop stops
            // at the first edge below the touch.
            stageX -= Game.iPieceGab ;

            if( touchWorld.y > stageX )
                break;

            rY++;
        }

        ///계산한 터치인덱스의 Y가 보드게임의 Y길이와 같으면 선택 못함
        if( rY == Game.iBoxSizeY )
        {
            return -1;
        }

        // Row-major index; for example column 2, row 3 on a 7-wide board is 2 + 3 * 7 = 23.
        return rX + (rY * Game.iBoxSizeX);
    }

    /// 터치된 피스리턴
    Piece GetPieceTouchId( int touchId )
    {
        // touchId is a position within the drag path, not a cell index.
        return (Piece) htPiece[touchPosition[touchId]];
    }

    /// 해시의 인덱스 값으로 피스 리턴
    Piece GetPiecePosition( int positionId )
    {
        // Returns null for an empty cell as well as for an index with no key.
        return (Piece) htPiece[positionId];
    }


    /// <summary>
    /// True when the finger is still on the path's last piece, or on any cell of the big piece that
    /// the last entry belongs to, so TouchBox_Move does nothing for it.
    /// </summary>
    bool	CheckNotMove(int touchPos)
    {
        /// 제일 위쪽 피스면
        if( touchPosition[ touchPosition.Count - 1 ] == touchPos)
            return true;

        /// 큰피스면 좌표 체크
        if( GetPiecePosition(touchPos).pieceBig )
        {
            for (int i = 0; i < GetPiecePosition(touchPos).listPos.Count; i++)
            {
                if (GetPiecePosition(touchPos).listPos[i] == touchPosition[touchPosition.Count - 1])
                {
                    return true;
                }
            }
        }


        return false;
    }

    /// <summary>
    /// Rebuilds the path summary after a step is undone: the running type (Game.iPieceType),
    /// whether all non-zero types agree (checkColor), whether each non-zero entry i still equals
    /// lClearOrder[i].iKind (checkOrder), and whether a big or skill piece is included. Type-0
    /// entries neither set the type nor break the colour; the order markers are then redrawn, one
    /// per path entry.
    /// </summary>
    void SetPieceType()
    {
		if( Game.iMissionKind == 4 || Game.iMissionKind == 10 )
        {
            checkOrder = true;
        }

        checkColor      = true;
        Game.iPieceType = 0;

        selectBig = false;
        selectBoss = false;

        bSelectSkill = false;

        for( int i = 0; i < touchPosition.Count; i++)
        {
            if (GetPieceTouchId(i).pieceType != 0)
            {
                if (checkOrder)
                {
                    if (GetPieceTouchId(i).pieceType != Game.lClearOrder[i].iKind)
                    {
                        checkOrder = false;
                    }
                }


                if (Game.iPieceType != 0 && Game.iPieceType != GetPieceTouchId(i).pieceType)
                {
                    checkColor = false;
                }

                Game.iPieceType = GetPieceTouchId(i).pieceType;
            }
            else
            {
                if (GetPieceTouchId(i).pieceBig)
                {
                    selectBig = true;
                }
            }

            if (GetPieceTouchId(i).pieceSkill != PIECE_SKILL.SKILL_NOT)
            {
                bSelectSkill = true;
            }
        }


        orderOffset = 0;
        topUi.missionUI.OrderMatchHide();
        if (checkOrder)
        {
            for (int i = 0; i < touchPosition.Count; i++)
            {
                topUi.missionUI.SetOrderMatch( orderOffset);
                orderOffset++;
            }
        }

    }

    /// <summary>
    /// Handles a hovered big piece: returns true when any of its cells is already in the path,
    /// which blocks adding it again. If that cell is second from the end, the finger has moved
    /// back, so the last entry is undone first.
    /// </summary>
    bool	CheckOldPiece_Big( int touchPos )
    {
        Piece tPiece = GetPiecePosition(touchPos);

        for (int i = 0; i < tPiece.listPos.Count; i++)
        {
            for (int j = 0; j < touchPosition.Count; j++)
            {
                if (tPiece.listPos[i] == touchPosition[j] )
                {
                    if (j == touchPosition.Count - 2)
                    {
                        GetPieceTouchId(touchPosition.Count - 2).pieceLine2Sprite.enabled = false;
                        GetPieceTouchId(touchPosition.Count - 1).NotSelectPiece();
                        touchPosition.RemoveRange( touchPosition.Count - 1, 1);
                        SetPieceType();
                    }
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns every path piece to 'keep1'; CheckOldPiece calls it when a path of 4 shrinks to 3,
    /// undoing the 'keep2' that TouchBox_Move plays at length 4.
    /// </summary>
    void  ResetSelectPiece()
    {
        for (int i = 0; i < touchPosition.Count; i++)
        {
            GetPieceTouchId(i).PlayPieceAni("keep1");
        }
    }

    /// <summary>
    /// Returns true when the hovered cell must not be appended. Moving back onto the second-to-last
    /// piece pops the last one, a path ending on a monster is closed, and any earlier cell would
    /// form a loop. A path of one piece skips every check.
    /// </summary>
    bool	CheckOldPiece(int touchPos)
    {
        /// 최초 터치회수 체크 (1점에서는 필요)
        if( touchPosition.Count < 2 )
            return false;

        /// 빅피스 체크
        if (GetPiecePosition(touchPos).pieceBig)
        {
            return CheckOldPiece_Big(touchPos); 
        }

        /// 빅피스가 아닌 경우
        /// 위에서 두번째 피스==드래그로 선택한 위치
        if (touchPos == touchPosition[touchPosition.Count - 2] )
        {
            /// 직전에 눌렀던 피스의 라인스프라이트를 끈다
            GetPieceTouchId(touchPosition.Count - 2).pieceLine2Sprite.enabled = false;

            // Count - 1 == 3 means the path holds 4 pieces now and will hold 3 after the pop.
            if (touchPosition.Count - 1 == 3)
            {
                ResetSelectPiece();
            }

            GetPieceTouchId(touchPosition.Count - 1).NotSelectPiece();
            touchPosition.RemoveRange( touchPosition.Count - 1, 1);
            SetPieceType();

            return true;
        }

        if( selectBoss )
        {
            return true;
        }

        /// 드래그 중인 피스 검색
        for (int i = 0; i < touchPosition.Count - 2; i++)
        {
            // The last two entries are left out of this search: CheckNotMove handles the last one
            // and the back-step above handles the second-to-last.
            if( touchPos == touchPosition[i])
            {
                return true;
            }
        }



        return false;
    }


    /// 피스종류 체크
    bool CheckPieceType(int touchPos)	/// 피스종류(색) 체크 주석
    {
        // Returns true to reject the hovered piece and false to accept it, updating colour and
        // order state along the way; a finished order accepts nothing more. Example with
        // lClearOrder kinds 1, 2, 3: a path starting on type 1 accepts a type 2 piece as the next
        // order slot (checkColor turns false), then rejects another type 1, which is neither slot
        // 3 nor allowed by colour.
        if( Game.iMissionKind == 4 || Game.iMissionKind == 10 )
        {
            if( orderOffset == Game.lClearOrder.Count )
                return true;
        }

        // Game.iPieceType is still 0 while the path holds only type-0 pieces, so the first typed
        // piece sets the type for the whole path.
        if( Game.iPieceType == 0 )
        {
            Game.iPieceType	= GetPiecePosition( touchPos ).pieceType;

            if( checkOrder )
            {
                if( Game.iPieceType == Game.lClearOrder[ orderOffset ].iKind || Game.iPieceType == 0 )
                {
                    topUi.missionUI.SetOrderMatch( orderOffset);
                    orderOffset ++;
                }
                else
                {
                    checkOrder = false;
                    orderOffset = 0;
                    topUi.missionUI.OrderMatchHide();
                }
            }
            return false;
        }

        // A type-0 piece joins any path and, in an ordered match, fills the next slot.
        if( GetPiecePosition( touchPos ).pieceType == 0 )
        {
            bSelectSkill = true;
            if( checkOrder)
            {
                topUi.missionUI.SetOrderMatch( orderOffset);
                orderOffset ++;
            }
            else
            {
                topUi.missionUI.OrderMatchHide();
            }
            return false;
        }

        // An ordered match may mix types: the piece is accepted because it fits the next slot,
        // even when it breaks the colour.
        if( checkOrder && GetPiecePosition( touchPos ).pieceType == Game.lClearOrder[ orderOffset ].iKind  )
        {
			topUi.missionUI.SetOrderMatch( orderOffset);
            orderOffset ++;

            if( GetPiecePosition( touchPos ).pieceType != Game.iPieceType )
                checkColor = false;

            return false;
        }

        // A same-type piece that does not fit the next slot ends ordered matching for this path,
        // so the order markers are hidden.
        if (checkColor && GetPiecePosition(touchPos).pieceType == Game.iPieceType)
        {
            checkOrder = false;
            orderOffset = 0;
            topUi.missionUI.OrderMatchHide();

            if (GetPiecePosition(touchPos).pieceSkill != PIECE_SKILL.SKILL_NOT)
            {
                bSelectSkill = true;
            }
            return false;
        }

        return true;
    }

    /// <summary>
    /// Shows the current path length on the combo label at the first path piece; notEffect skips
    /// the ring, as when a step back only changes the count.
    /// </summary>
    void MakeComboEffect(bool notEffect)
    {
        if (!notEffect)
        {
            GameObject line = (GameObject)Instantiate(Game.GetResourceList("Play/Effect/Combo_Circle"));

            line.transform.parent = this.transform;
            line.transform.localPosition = GetPieceTouchId(0).transform.localPosition;
        }

        comboLabel.enabled = true;
        comboLabel.transform.localPosition = GetPieceTouchId(0).transform.localPosition;
        comboLabel.text = touchPosition.Count.ToString();
    }

    /// 피스 터치
    void	PiecePress( int touchPos )
    {
        // Starts a new path on the touched cell; empty cells, covered tiles, monsters and
        // obstacles cannot start one. In order missions the first piece must be type 0 or the
        // first lClearOrder kind for ordered matching to stay on.
        touchPosition.Clear();

        /// 터치박스 PiecePress
        if( GetPiecePosition( touchPos ) == null )
            return;

        /// 터치박스 PiecePress
        if( CheckBlockType( tileArr[ touchPos].blockType ) )
            return;

        /// 터치박스 PiecePress
        if( GetPiecePosition( touchPos ).pieceMonster )
            return;

        /// 장애물이면 제거
        if (GetPiecePosition(touchPos).bObstacle)
            return;

        // Touching resets the hint counter, so the jump hint in Play_Animation waits three idle
        // rounds again.
        iLaughCnt = 0;
        
        touchPosition.Add( touchPos );
        GetPiecePosition( touchPos ).SelectPiece( false );

        Game.iPieceType = GetPiecePosition( touchPos ).pieceType;

        pressCheck = true;

        selectBig = GetPiecePosition( touchPos ).pieceBig;

        selectBoss = false;

        if (GetPiecePosition(touchPos).pieceSkill != PIECE_SKILL.SKILL_NOT)
        {
            bSelectSkill = true;
        }

        checkColor = true;
        
		if( Game.iMissionKind == 4 || Game.iMissionKind == 10 )
        {
            if (Game.iPieceType == 0 || Game.iPieceType == Game.lClearOrder[0].iKind)
            {
                topUi.missionUI.SetOrderMatch( orderOffset );
                orderOffset = 1;        /// 피스는 배열은 0부터 시작은 1하는 구간, 1회당 +1
                checkOrder = true;  
            }
            else
            {
                checkOrder = false;
            }
        }
        else
        {
            checkOrder = false;
        }

        MakeComboEffect( false );

        Game.PlaySE("Eff_Ingame_Drag_1");
    }


    /// <summary>
    /// The four skill presses share a shape: reject empty, big, monster or skill targets and
    /// covered tiles, spawn the character effect, hand its AnimationFunc this object and the name
    /// of the matching ...EffEnd method, and store the target. Game.skillType stays armed until
    /// that end method resets it; TouchBox_Press reads it to pick the end method when a touch cuts
    /// the effect short.
    /// </summary>
    void	MagicMissilePress( int touchPos )
    {
        /// 빅피스/몬스터/스킬 진행중일때/보스
        if( CheckSkillTarget( GetPiecePosition( touchPos ) ) )
            return;

        /// 주변 타일 출력
        if( CheckBlockType( tileArr[ touchPos].blockType ) )
            return;
        
        skillObj = (GameObject)Instantiate(Game.GetResourceList("Play/Effect/Skill1_3_Bomb_Ch"));
        skillObj.transform.parent = this.transform;
        skillObj.transform.localPosition = new Vector3(0,0);

        skillObj.GetComponent<AnimationFunc>().strEvent = "MagicMissileEffEnd";
        skillObj.GetComponent<AnimationFunc>().targetObj = gameObject;

        skillObj.GetComponent<Animator>().Play("Skill1_Bomb_Ch", -1 , 0);

        effectAni = true;
        effectTouch = touchPos;

        skillPanel.SetSkillType(SKILL_TYPE.NOT_SKILL);
    }

    void	RainBowChangePress( int touchPos )
    {
        /// 빅피스/몬스터/스킬 진행중일때/보스
        if( CheckSkillTarget( GetPiecePosition( touchPos ) ) )
            return;

        /// 주변 타일 출력
        if( CheckBlockType( tileArr[ touchPos].blockType ) )
            return;

        skillObj = (GameObject)Instantiate(Game.GetResourceList("Play/Effect/Skill2_Gun_Ch"));
        skillObj.transform.parent = this.transform;
        skillObj.transform.localPosition = new Vector3(0,0);

        skillObj.GetComponent<AnimationFunc>().strEvent = "RainBowChangeEffEnd";
        skillObj.GetComponent<AnimationFunc>().targetObj = gameObject;

        skillObj.GetComponent<Animator>().Play("Skill2_Gun_Ch", -1 , 0);

        effectAni = true;
        effectTouch = touchPos;

        skillPanel.SetSkillType(SKILL_TYPE.NOT_SKILL);
    }

    void	CrossFirePress( int touchPos )
    {
        /// 빅피스/몬스터/스킬 진행중일때/보스
        if( CheckSkillTarget( GetPiecePosition( touchPos ) ) )
            return;

        /// 주변 타일 출력
        if( CheckBlockType( tileArr[ touchPos].blockType ) )
            return;
        
        skillObj = (GameObject)Instantiate(Game.GetResourceList("Play/Effect/Skill1_3_Bomb_Ch"));
        skillObj.transform.parent = this.transform;
        skillObj.transform.localPosition = new Vector3(0,0);

        skillObj.GetComponent<AnimationFunc>().strEvent = "CrossFireEffEnd";
        skillObj.GetComponent<AnimationFunc>().targetObj = gameObject;

        skillObj.GetComponent<Animator>().Play("Skill3_CrossBomb_Ch", -1 , 0);

        effectAni = true;
        effectTouch = touchPos;

        skillPanel.SetSkillType(SKILL_TYPE.NOT_SKILL);
    }

    void	MeteorStrikePress( int touchPos )
    {
        /// 빅피스/몬스터/스킬 진행중일때/보스
        if( CheckSkillTarget( GetPiecePosition( touchPos ) ) )
            return;

        /// 주변 타일 출력
        if( CheckBlockType( tileArr[ touchPos].blockType ) )
            return;
        
        skillObj = (GameObject)Instantiate(Game.GetResourceList("Play/Effect/Skill4_Satellite_Ch"));
        skillObj.transform.parent = this.transform;
        skillObj.transform.localPosition = new Vector3(0,0);

        skillObj.GetComponentInChildren<AnimationFunc>().strEvent = "MeteorStrikeEffEnd";
        skillObj.GetComponentInChildren<AnimationFunc>().targetObj = gameObject;


        skillObj.GetComponent<Animator>().Play("Skill_4_Satellite", -1 , 0);

        effectAni = true;
        effectTouch = touchPos;

        skillPanel.SetSkillType(SKILL_TYPE.NOT_SKILL);
    }

    /// <summary>
    /// Removes the single target through PieceRemove; with Game.skillType still MAGIC_MISSILE,
    /// PieceRemove uses the 500 rate and keeps removeOnly true, so no new skill piece is made.
    /// </summary>
    void	MagicMissileEffEnd()
    {
        Game.iPieceType = GetPiecePosition( effectTouch ).pieceType;
        touchPosition.Add( effectTouch );
        PieceRemove();
        touchPosition.Clear();

        Game.skillType = SKILL_TYPE.NOT_SKILL;

        effectAni = false;
    }

    /// <summary>
    /// Turns the target into a rainbow piece in place and adds a flat 800 to the score; nothing is
    /// removed, so no column moves.
    /// </summary>
    void	RainBowChangeEffEnd()
    {
        GameObject change = (GameObject)Instantiate(Game.GetResourceList("Play/Effect/change"));
        change.transform.parent = this.transform;
        change.transform.localPosition = GetPiecePosition(effectTouch).transform.localPosition;
        change.GetComponent<Animator>().Play("change", -1 , 0);

        Game.iPieceType = GetPiecePosition( effectTouch ).pieceType;
        GetPiecePosition( effectTouch ).ChangeRainbow();
        MakeNumberObj( GetPiecePosition( effectTouch ).transform.localPosition , 800 );
        score+=800;

        topUi.SetScore(score);

        Game.skillType = SKILL_TYPE.NOT_SKILL;
        effectAni = false;
    }

    /// <summary>
    /// Gathers every eligible cell in the target's row or column. Example on a 7-wide board with
    /// effectTouch 17: iX = 3 and iY = 2, so column cells 3, 10, 17, 24 and so on and row cells
    /// 14–20 join touchPosition, with 17 added once. Each is reported to the mission with its own
    /// type before Game.iPieceType is reset to 0 for the removal.
    /// </summary>
    void	CrossFireEffEnd()
    {
        Game.iPieceType = GetPiecePosition( effectTouch ).pieceType;

        Piece piece;
        int iX = effectTouch % Game.iBoxSizeX;
        int iY = effectTouch / Game.iBoxSizeX;

        for( int i = 0; i < htPiece.Count; i++ )
        {
            piece = (Piece)htPiece[i];

            /// 빅피스/몬스터/스킬 진행중일때/보스
            if (CheckSkillTarget(piece))
                continue;

            /// 주변 타일 출력
            if (CheckBlockType(tileArr[i].blockType))
                continue;

            /// 지정위치만

            if ((i % Game.iBoxSizeX == iX) || i / Game.iBoxSizeX == iY)
            {
                Game.iPieceType = piece.pieceType;
                pMission.SetMission(1);
                touchPosition.Add(i);
            }
        }

        Game.iPieceType = 0;
        PieceRemove();
        touchPosition.Clear();

        Game.skillType = SKILL_TYPE.NOT_SKILL;
        effectAni = false;
        pMission.SetMission(0);
    }

    /// <summary>
    /// Each meteor names this method, so it can run several times; the effectAni check lets only
    /// the first call remove anything, because that call clears effectAni at the end. It removes
    /// every piece on an open tile whose type equals the target's.
    /// </summary>
    void	MeteorStrikeEffEnd2()
    {
        if( !effectAni)
            return;

        Game.iPieceType = GetPiecePosition( effectTouch ).pieceType;

        Piece piece;
        int iType = GetPiecePosition( effectTouch ).pieceType;

        for( int i = 0; i < htPiece.Count; i++ )
        {
            piece = (Piece)htPiece[i];
            if( piece == null)
                continue;

            /// 주변 타일 출력
            if( CheckBlockType( tileArr[ i ].blockType ) )
                continue;
            
            if( piece.pieceType == iType )
            {
                touchPosition.Add( i );
            }
        }

        PieceRemove();
        touchPosition.Clear();

        Game.skillType = SKILL_TYPE.NOT_SKILL;
        effectAni = false;
    }

    /// <summary>
    /// Spawns one meteor over each piece on an open tile that has the target's type and leaves the
    /// removal to MeteorStrikeEffEnd2; effectAni stays set until then.
    /// </summary>
    void	MeteorStrikeEffEnd()
    {
        Piece piece;
        
        int iType = GetPiecePosition( effectTouch ).pieceType;

        for( int i = 0; i < htPiece.Count; i++ )
        {
            piece = (Piece)htPiece[i];
            if( piece == null)
                continue;

            /// 주변 타일 출력
            if( CheckBlockType( tileArr[ i ].blockType ) )
                continue;
            
            if( piece.pieceType == iType )
            {
                GameObject meteor = (GameObject)Instantiate(Game.GetResourceList("Play/Effect/skill_4"));
                meteor.transform.parent = this.transform;
                meteor.transform.localPosition = piece.transform.localPosition;
                meteor.GetComponentInChildren<AnimationFunc>().strEvent = "MeteorStrikeEffEnd2";
                meteor.GetComponentInChildren<AnimationFunc>().targetObj = gameObject;
            }
        }
    }


    /// 터치박스 터치 이벤트
    void	TouchBox_Press()
    {
        // Entry point for a new touch, ignored while pieces move. While a skill effect plays, a
        // touch destroys the effect and runs its end method at once instead of selecting anything;
        // otherwise the touched cell goes to PiecePress, or to the armed skill's press method.
        if( Game.bPieceMove )
            return;		// 터치 무시

        // Arms the jewel-eater pass in PieceMove for the move this touch starts.
        bJewelEater = true;
        bSelectSkill = false;

        iComboCnt = 0;

        /// 스킬 연출 중 터치시 스킬이펙트 종료되게 하기
        /// effectAni
        if( effectAni )
        {
            if( skillObj != null)
            {
                Destroy( skillObj );
                switch( Game.skillType )
                {
                case	SKILL_TYPE.MAGIC_MISSILE:
                    MagicMissileEffEnd();
                    break;
                case	SKILL_TYPE.RAINBOW_CHANGE:
                    RainBowChangeEffEnd();
                    break;
                case	SKILL_TYPE.CROSS_FIRE:
                    CrossFireEffEnd();
                    break;
                case	SKILL_TYPE.METEOR_STRIKE:
                    MeteorStrikeEffEnd2();
                    break;
                }
            }
            return;		// 스킬 사용중 일때 터치 무시
        }

        /// 선택한 피스의 인덱스
        int touchPos = GetPosition();

        if (touchPos == -1)
            return;

        /// 스킬 사용중이 아니면 평범한 터치
        switch( Game.skillType )
        {
        case	SKILL_TYPE.NOT_SKILL:
            PiecePress( touchPos );
            break;
            /// 스킬 눌림
        case	SKILL_TYPE.MAGIC_MISSILE:
            MagicMissilePress( touchPos );
            break;
        case	SKILL_TYPE.RAINBOW_CHANGE:
            RainBowChangePress(  touchPos );
            break;
        case	SKILL_TYPE.CROSS_FIRE:
            CrossFirePress(  touchPos );
            break;
        case	SKILL_TYPE.METEOR_STRIKE:
            MeteorStrikePress(  touchPos );
            break;
        }
    }


    /// <summary>
    /// True means the cell's cover blocks play: only BLOCK_BASE and the two bulb states count as
    /// open, so ice, bricks, cake, boxes and every other code are treated as covered.
    /// </summary>
    public bool CheckBlockType(BlockType blockType)
    {
        if (blockType == BlockType.BLOCK_BASE)
            return false;
        if (blockType == BlockType.BLOCK_BULB_ON)
            return false;
        if (blockType == BlockType.BLOCK_BULB_OFF)
            return false;

        return true;
    }

    /// <summary>
    /// Extends the path while the finger moves. The hovered cell must hold a piece, differ from the
    /// current end, not be an earlier path cell, sit on an open tile with no obstacle, and lie next
    /// to the end (a CourseType other than COURSE_NOT). A monster closes the path and needs
    /// iChainCnt pieces before it; any other piece must pass CheckPieceType.
    /// </summary>
    void	TouchBox_Move()
    {
        /// 마우스포인터의 index Id	
        int touchPos = GetPosition();

        if( touchPos == -1 )
            return;

        /// 터치박스 PiecePress
        if( GetPiecePosition( touchPos ) == null )
            return;

        /// 선택 중인 마지막 2개 중에 맨 위라면
        if( CheckNotMove( touchPos ) )
        {
            bigBoxObj.SetActive( false );
            return;
        }

        /// 이전에 선택한 곳인가
        if( CheckOldPiece( touchPos ) )
        {
            MakeComboEffect( true );
            return;
        }

        /// 터치박스 PiecePress
        if( CheckBlockType( tileArr[ touchPos].blockType ) )
            return;

        /// 터치박스 PiecePress
        if( GetPiecePosition( touchPos ).bObstacle )
            return;

        /// 빅피스 체크
        if( GetPiecePosition( touchPos ).pieceBig )
        {
            // Big-to-big step: each cell of the new big piece is tried against the last big
            // piece's cells, and touchPos snaps to the first adjacent one, so the path records a
            // cell that actually touches the previous piece.
            if (GetPiecePosition(touchPosition[touchPosition.Count - 1]).pieceBig)
            {
                for (int j = 0; j < GetPiecePosition(touchPos).listPos.Count; j++)
                {
                    courseType = Game.GetCourseTypeList(GetPiecePosition(touchPosition[touchPosition.Count - 1]).listPos, GetPiecePosition(touchPos).listPos[j], false);

                    if (courseType != CourseType.COURSE_NOT)
                    {
                        touchPos = GetPiecePosition(touchPos).listPos[j];
                        break;
                    }
                }
            }
            else
            {
                courseType = Game.GetCourseTypeList(GetPiecePosition(touchPos).listPos, touchPosition[touchPosition.Count - 1], true);
            }
        }
        else
        {
            if( GetPiecePosition( touchPosition[ touchPosition.Count -1 ] ).pieceBig )
                courseType = Game.GetCourseTypeList(GetPiecePosition( touchPosition[ touchPosition.Count -1 ] ).listPos, touchPos, false );
            else
                courseType = Game.GetCourseType( touchPosition[ touchPosition.Count -1 ] , touchPos);
        }

        if (courseType == CourseType.COURSE_NOT)
        {
            return;
        }

        if( selectBoss )
        {
            return;
        }

        if( GetPiecePosition( touchPos ).pieceMonster )
        {
            // With iChainCnt 3, a path of 2 pieces cannot reach the monster; at 3 it can, and
            // selectBoss then rejects every further cell.
            if( touchPosition.Count < GetPiecePosition(touchPos).iChainCnt )
                return;

            selectBoss = true;
        }
        else
        {
            /// 피스종류가 다르면
            if (CheckPieceType(touchPos))
                return;
        }

        /// 라인 출력
        if (GetPieceTouchId(touchPosition.Count - 1).pieceBig)  //big
        {
            // The link sprite is drawn on the previous end, pointing toward the new cell, before
            // the cell is added.
            GetPieceTouchId(touchPosition.Count - 1).SetPieceLine2_Big( courseType, touchPos);
        }
        else
        {
            GetPieceTouchId(touchPosition.Count - 1).SetPieceLine2(courseType);
        }

        /// 터치리스트에 추가
        touchPosition.Add( touchPos );

        MakeComboEffect( false );
        
        /// 피스연출
        if (touchPosition.Count == 4)
        {
            // The fourth piece plays 'keep2' across the whole path; from the fourth piece on, new
            // pieces are selected with the true flag.
            GetPiecePosition(touchPos).SelectPiece(true);

            for (int i = 0; i < touchPosition.Count; i++)
            {
                GetPieceTouchId(i).PlayPieceAni("keep2");
            }
        }
        else if (touchPosition.Count > 4)
        {
            GetPiecePosition(touchPos).SelectPiece(true);
        }
        else
        {
            GetPiecePosition(touchPos).SelectPiece(false);
        }

        /// 빅피스 체크
        if( GetPiecePosition( touchPos ).pieceBig )
            selectBig = true;

        // Drag sounds follow the path length up to 9, and every longer path plays number 10.
        if (touchPosition.Count > 9)
        {
            Game.PlaySE("Eff_Ingame_Drag_" + 10);
        }
        else
        {
            Game.PlaySE("Eff_Ingame_Drag_" + touchPosition.Count);
        }
    }

    /// <summary>
    /// Toggles a bulb tile and keeps Game.iBulbOnCount in step; other tile types, and any call
    /// after stageClear, are ignored. AroundBlockList calls it with the removed cell itself, so
    /// each piece cleared on a bulb flips that bulb.
    /// </summary>
    public void	BulbOnOff(int tileId)
    {
        /// 클리어 조건 어떻게?
        if( stageClear )
            return;

        if( tileArr[ tileId ].blockType == BlockType.BLOCK_BULB_ON )
        {
            tileArr[ tileId ].blockType = BlockType.BLOCK_BULB_OFF;
            tileArr[ tileId ].SetCoverObj();
            Game.iBulbOnCount --;

            Game.PlaySE("Eff_Ingame_023");
        }
        else if( tileArr[ tileId ].blockType == BlockType.BLOCK_BULB_OFF )
        {
            tileArr[ tileId ].blockType = BlockType.BLOCK_BULB_ON;
            tileArr[ tileId ].SetCoverObj();
            Game.iBulbOnCount ++;

            Game.PlaySE("Eff_Ingame_023");
        }
    }

    /// <summary>
    /// Handles a big piece in a removal. After UseBigPiece, a non-zero iPieceTurn only deselects
    /// it; zero hides it, frees all its cells, flags their columns and queues their neighbours. The
    /// popup shows iPieceScore times its cell count, for example 100 × 4 = 400, but adds nothing to
    /// score here.
    /// </summary>
    private void BigPieceCheck(Piece bigPiece)
    {
        bigPiece.UseBigPiece();

        //count 0 = erase , not 0 = play effect  
        if (bigPiece.iPieceTurn != 0)
        {
            bigPiece.NotSelectPiece();
            bigPiece.pieceLine2Sprite.enabled = false;
            return;
        }

        bigPiece.PieceHide();
        usePiece.Add(bigPiece);

        for (int i = 0; i < bigPiece.listPos.Count; i++)
        {
            sortLine[bigPiece.listPos[i] % Game.iBoxSizeX] = true;
            htPiece[bigPiece.listPos[i]] = null;
            AroundBlockList(bigPiece.listPos[i]);
        }
        MakeNumberObj(bigPiece.transform.localPosition, iPieceScore * bigPiece.listPos.Count);
    }

    /// 순서대로 클리어인가 체크
    bool CheckOrder()
    {
        // Runs on release in order missions. When every slot is matched it removes the path and
        // lowers Game.iClearCount. Otherwise it deselects the path: a path of one colour returns
        // false so the caller removes it normally, while a mixed path returns true, so nothing is
        // removed and the caller still spends a turn.
        if( orderOffset == Game.lClearOrder.Count )
        {
            PieceRemove();
            orderOffset = 0;
            topUi.missionUI.OrderMatchHide();

            Game.iClearCount --;
            topUi.missionUI.SetOrderNum2();

            return true;
        }

        for (int i = 0; i < touchPosition.Count; i++)
        {
            GetPieceTouchId(i).NotSelectPiece();
            GetPieceTouchId(i).pieceLine2Sprite.enabled = false;
        }
        orderOffset = 0;
        topUi.missionUI.OrderMatchHide();

        if( checkColor )
        {
            return false;
        }

        playState = PLAY_STATE.PLAY;

        return true;
    }

    /// <summary>
    /// Counts Game.fPlayTime down by frame time for timed missions, pausing during skill, cake, box
    /// and lockpick animations. At zero, mission kind 1 clears if score has reached
    /// Game.iClearScore and fails otherwise, and every other kind fails; the time is clamped to 0
    /// before the UI update.
    /// </summary>
    void	CheckTimeOver()	/// 남은시간 체크
    {
        /// 턴제라면 미작동
        if( !Game.GetMissionTime() )
            return;

        if( effectAni )
            return;

        if (cakeAni)
            return;
        

        if (tboxAni)
            return;

        if (lockPickAni)
            return;

        Game.fPlayTime -= Time.deltaTime;

        if( Game.fPlayTime <= 0 )
        {
            /// 점수에 따라 클리어
            if( Game.iMissionKind == 1 )
            {
                if( Game.iClearScore <= score )
                {	/// 클리어
                    gameOver = false;
                    stageClear = true;
                }
                else
                {	/// 실패
                    gameOver = true;
                }
            }
            else
            {
                gameOver = true;
            }
            Game.fPlayTime = 0;
        }

        /// UI 처리
        topUi.SetTurnNTime();
    }

    /// <summary>
    /// For turn missions, decides the outcome once Game.iGameTurn reaches 0: kind 2 clears on
    /// reaching Game.iClearScore and fails otherwise, and every other kind fails unless stageClear
    /// is already set.
    /// </summary>
    void	CheckTurnOver()		/// 남은턴수 체크
    {
        /// 점수제 실패/클리어 체크
        topUi.SetScore(score);

        /// 턴측정이면
        /// 모험모드/순서대로 이동/퍼즐모드/라운드클리어가 아니라면
        if( Game.GetMissionTime() )
            return;

        /// 턴이 0일때,				
        if( Game.iGameTurn == 0 )
        {
            switch( Game.iMissionKind )
            {
            case 2:		/// 모험모드 점수제
                ///클리어 가능한 상태
                if( Game.iClearScore <= score )
                {	///클리어
                    gameOver = false;
                    stageClear = true;
                }
				else
				{	///클리어 실패
					gameOver = true;
				}
                break;
			default :
				///클리어 실패
				if( !stageClear )
					gameOver = true;
				
				break;
            }
        }

    }


    /// <summary>
    /// Counts the cells a path would clear, a big piece counting as 4. Example: three normal pieces
    /// and one big piece give 7.
    /// </summary>
    int	GetRemoveCount()
    {
        int iRemove = 0;
        for( int i =0 ; i < touchPosition.Count ; i ++ )
        {
            if( GetPieceTouchId( i ).pieceBig )
            {
                iRemove += 4;
            }
            else
            {
                iRemove ++;
            }
        }
        return iRemove;
    }

    /// <summary>
    /// bChange is true for ice, which swaps every child sprite to the ice image and plays the ice
    /// sound; bricks keep the prefab's own sprite and sound.
    /// </summary>
    void	MakeTileBroken( string loadName, Vector3 makePos, bool bChange )
    {
        GameObject obj = (GameObject)Instantiate( Game.GetResourceList( loadName ) );
        obj.transform.parent = this.transform;
        obj.transform.localPosition = makePos;
        obj.GetComponent<Animator>().Play("Tile_broken", -1, 0);

        if( bChange )
        {
            SpriteRenderer[] spr = obj.GetComponentsInChildren<SpriteRenderer>(true);
            Sprite sprImg = Resources.Load<Sprite>("Play/NewEffect/Tile_Broken/Ice_broken");

            for (int i = 0; i < spr.Length; i++)
            {
                spr[i].sprite = sprImg;
            }

            Game.PlaySE("Eff_Ingame_022");
        }
        else
        {
            Game.PlaySE("Eff_Ingame_021");
        }
    }

    /// 타일 종류바꾸기
    public void	ChangeBlock(int changeIndex)
    {
        /// 피스를 지정해줌
        if( GetPiecePosition( changeIndex ) == null )
            return;

        // Takes one step off the cover of a cell next to a removal: ice 3→2→1→base and bricks
        // 3→2→1→base. Clearing BLOCK_BRICKS_1 also frees the piece under it, pooled with its
        // column flagged, so the column sort that SetSortLine runs after AroundBlock refills it.
        // Cells with no piece and other tile types are left unchanged.
        bool bChange = false;

        string effectPath =  "Play/NewEffect/";
        switch( tileArr[ changeIndex ].blockType )		/// 제거된 피스근처의 타일종류검색
        {
        case	BlockType.BLOCK_ICE_1:
            {
                tileArr[ changeIndex ].blockType = BlockType.BLOCK_BASE;
                tileArr[ changeIndex ].SetCoverObj();

                effectPath = effectPath + "Tile_Broken";
                bChange = true;
                break;
            }
        case	BlockType.BLOCK_ICE_2:
            {
                tileArr[ changeIndex ].blockType = BlockType.BLOCK_ICE_1;
                tileArr[ changeIndex ].SetCoverObj();
                effectPath = effectPath + "Tile_Broken";
                bChange = true;
                break;
            }
        case	BlockType.BLOCK_ICE_3:
            {
                tileArr[ changeIndex ].blockType = BlockType.BLOCK_ICE_2;
                tileArr[ changeIndex ].SetCoverObj();
                effectPath = effectPath + "Tile_Broken";
                bChange = true;
                break;
            }
        case	BlockType.BLOCK_BRICKS_1:
            {
                tileArr[ changeIndex ].blockType = BlockType.BLOCK_BASE;

                usePiece.Add( GetPiecePosition( changeIndex ) );
                sortLine[ changeIndex%Game.iBoxSizeX ] = true;
                htPiece[ changeIndex ] = null;
                tileArr[ changeIndex ].SetCoverObj();
                effectPath = effectPath + "Tile_Broken";

                break;
            }
        case	BlockType.BLOCK_BRICKS_2:
            {
                tileArr[ changeIndex ].blockType = BlockType.BLOCK_BRICKS_1;
                tileArr[ changeIndex ].SetCoverObj();
                effectPath = effectPath + "Tile_Broken";
                break;
            }
        case	BlockType.BLOCK_BRICKS_3:
            {
                tileArr[ changeIndex ].blockType = BlockType.BLOCK_BRICKS_2;
                tileArr[ changeIndex ].SetCoverObj();
                effectPath = effectPath + "Tile_Broken";
                break;
            }
        default :
            return;
        }

        MakeTileBroken( effectPath , tileArr[ changeIndex ].transform.localPosition, bChange);
    }

    /// 선택 라인 주변의 타일리스트 저장
    public void	AroundBlockListAdd(int addIndex)
    {
        // Because each index is kept once, a tile next to two removed pieces loses only one cover
        // step per removal.
        for (int i = 0; i < aroundList.Count; i++)
        {
            if (aroundList[i] == addIndex)
            {
                return;
            }
        }

        aroundList.Add(addIndex);
    }

    /// <summary>
    /// Queues the four orthogonal neighbours of a removed cell, using the row-major layout to drop
    /// those off the board. Example on a 7-wide, 9-tall board: index 13 (column 6, row 1) queues 6
    /// above, 20 below and 12 to the left, and skips the right because 13 % 7 == 6 is the last
    /// column.
    /// </summary>
    public void	AroundBlockList(int removeIndex)
    {
        int addIndex = removeIndex - Game.iBoxSizeX;
        BulbOnOff(removeIndex);						/// 전구 점멸
        if (addIndex > -1)
        {
            AroundBlockListAdd(addIndex);
        }

        addIndex = removeIndex + Game.iBoxSizeX;
        if (addIndex < Game.iBoxSizeX * Game.iBoxSizeY)
        {
            AroundBlockListAdd(addIndex);
        }

        addIndex = removeIndex - 1;
        if ((removeIndex % Game.iBoxSizeX) > 0)
        {
            AroundBlockListAdd(addIndex);
        }

        addIndex = removeIndex + 1;
        if ((removeIndex % Game.iBoxSizeX) < (Game.iBoxSizeX - 1))
        {
            AroundBlockListAdd(addIndex);
        }
    }

    void	AroundBlock()
    {
        for( int i = 0; i < aroundList.Count; i ++ )		/// 제거된 피스의 주변 블록타일을 하나씩 돌면서
        {
            ChangeBlock( aroundList[ i ] );		/// 해당 인덱스의 타일 체크
        }
    }

    /// <summary>
    /// Picks the skill the path's last piece becomes, by path length: 4 → SKILL_9PIECE, 5 → a width
    /// or height line, 6 → SKILL_9PIECE_DOUBLE, 7 → SKILL_CROSS, 8 → SKILL_COLOR, 9 →
    /// SKILL_25PIECE, 10 or more → SKILL_ALL. Paths under 4 make no skill and leave bPieceSkill
    /// false.
    /// </summary>
    void	SetPieceSkill()
    {
        if( touchPosition.Count < 4 )
            return;

        bPieceSkill = true;
        switch( touchPosition.Count )
        {
        case	4 :	/// 라인스킬
            pieceSkill = PIECE_SKILL.SKILL_9PIECE;
            break;
        case	5 :
            // The direction of the last step, between the final two cells: a left or right step
            // gives SKILL_LINE_WIDTH, any other direction SKILL_LINE_HEIGHT.
            switch( Game.GetCourseType( touchPosition[ touchPosition.Count -1 ], touchPosition[ touchPosition.Count -2 ] ) )
            {
            case CourseType.COURSE_RIGHT:
            case CourseType.COURSE_LEFT :
                pieceSkill = PIECE_SKILL.SKILL_LINE_WIDTH;
                break;
            default :
                pieceSkill = PIECE_SKILL.SKILL_LINE_HEIGHT;
                break;
            }
            break;
        case	6 :
            pieceSkill = PIECE_SKILL.SKILL_9PIECE_DOUBLE;
            break;
        case	7 :
            pieceSkill = PIECE_SKILL.SKILL_CROSS;
            break;
        case	8 :
            pieceSkill = PIECE_SKILL.SKILL_COLOR;
            break;
        case	9 :
            pieceSkill = PIECE_SKILL.SKILL_25PIECE;
            break;
        default :
            pieceSkill = PIECE_SKILL.SKILL_ALL;
            break;
        }
    }

    /// <summary>
    /// Applies a path to the board. A monster takes (count - 1) × 5 damage and raises the boss
    /// flags; the last piece becomes the earned skill piece; an existing skill piece is queued in
    /// comboList to fire later instead of being hidden; any other piece is hidden, pooled, its
    /// column flagged and its cell emptied. All but monsters and queued skill pieces score
    /// iPieceScore through RemoveEffect; a 5-piece path scores 500 and leaves a line skill piece.
    /// </summary>
    void	RemovePiece( List<int> listTemp )
    {
        Piece tPiece;
        bool check = false;

        for( int i = 0; i < listTemp.Count; i ++ )
        {
            tPiece = GetPiecePosition( listTemp[ i ] );

            check = true;

            if( tPiece.pieceMonster )
            {
                bossPiece = tPiece;
                bossPiece.BossDamage ((listTemp.Count - 1) * 5, bBossDmg);
                
                bBossAni = true;
                bBossDmg = true;
                check = false;
            }
            else if( bPieceSkill && i == listTemp.Count - 1 )
            {
                tPiece.ChangeSkillPiece( pieceSkill );

                AroundBlockList(listTemp[i]);
            }
            else if( tPiece.pieceSkill != PIECE_SKILL.SKILL_NOT )
            {
                comboList.Add( tPiece );
                tPiece.pieceLine2Sprite.enabled = false;
                check = false;
            }
            else
            {
                tPiece.PieceHide();
                AroundBlockList(listTemp[i]);

                usePiece.Add( tPiece );
                sortLine[ listTemp[i]%Game.iBoxSizeX ] = true;
                htPiece[ listTemp[i] ] = null;
            }

            if( check )
            {
                RemoveEffect( tPiece , iPieceScore );
            }
        }
    }

    /// <summary>
    /// Runs a removal in order: clear the neighbour list and column flags, pick a skill unless
    /// removeOnly, apply the path, damage neighbouring covers, then collapse each flagged column
    /// after fDownDelay. AroundBlock must follow RemovePiece, which fills aroundList, and precede
    /// the column loop, because cleared bricks flag columns too. CheckEmpty is scheduled only while
    /// no movement is under way.
    /// </summary>
    void	SetSortLine(bool removeOnly)
    {
        aroundList.Clear();

        for( int i = 0 ; i < sortLine.Length ; i ++ )
        {
            sortLine[i] = false;
        }

        bPieceSkill = false;
       if( !removeOnly)
           SetPieceSkill();
        
        comboList.Clear();

        RemovePiece( touchPosition );
        AroundBlock();

        for( int i = 0 ; i < sortLine.Length ; i ++ )
        {
            if( sortLine[i] )
            {
                SortLinePiece( i, fDownDelay );
            }
        }

        if( !Game.bPieceMove )
        {
            StartCoroutine(CheckEmpty( fDownDelay ) );
        }

        annie.PlayAniNotWaiting("Annie_Tile_1");
        holmes.PlayAniNotWaiting("Holmes_Tile_1");
    }

    /// 피스가 제거될때  이펙트
    void	RemoveEffect( Piece removePiece, int addScore )
    {
        // Adds addScore to score and shows the star, number and hack effects at the piece; it does
        // not refresh topUi.
        GameObject star = (GameObject)Instantiate(Game.GetResourceList("Play/Effect/star"));
        star.transform.parent = this.transform;
        star.transform.localPosition = removePiece.transform.localPosition;
        star.transform.localScale = new Vector3( 0.6f , 0.6f );

        MakeNumberObj( removePiece.transform.localPosition , addScore );
        score += addScore;

        GameObject hackObj = (GameObject)Instantiate(Game.GetResourceList("Play/NewPiece/Hack"));
        HackEff hack = hackObj.GetComponent<HackEff>();
        hack.transform.parent = this.transform;
        hack.fCurPosX = removePiece.transform.localPosition.x;
        hack.fCurPosY = removePiece.transform.localPosition.y;

        Game.PlaySE("Eff_Ingame_014");
    }

    /// 피스가 제거될때  이펙트, 기타 스킬 해제 주의
    void	RemoveComboPiece()
    {
        // Clears every piece on a tile whose iComboNum is above 0, scoring iComboNum × 100 for it
        // (3 gives 300), then resets that tile's counter. Each freed cell is pooled and its column
        // flagged, so RemoveEnd's column loop refills it.
        Piece tPiece;

        for( int i = 0; i < tileArr.Length ; i++ )
        {
            if( tileArr[ i ].iComboNum > 0 )
            {
                tPiece = (Piece)htPiece[i];
                tPiece.PieceHide();
                usePiece.Add( tPiece );
                sortLine[ i%Game.iBoxSizeX ] = true;
                htPiece[ i ] = null;

                RemoveEffect( tPiece , tileArr[i].iComboNum * 100 );
                tileArr[i].ResetCombo();
            }
        }

        topUi.SetScore( score );
    }

    IEnumerator	RemoveEnd( float fDelay )
    {
        yield return new WaitForSeconds( fDelay );
        RemoveEnd();
    }

    public void	RemoveEnd()
    {
        // Runs after a combo step or the jewel-eater phase: if skill pieces are still queued, the
        // next one fires and iComboCnt rises; otherwise combo-counted tiles are cleared, flagged
        // columns collapse, and CheckEmpty is scheduled when nothing is moving.
        if( comboList.Count > 0 )
        {
            PieceComboReady();

            iComboCnt ++;
        }
        else
        {
            RemoveComboPiece();

            for( int i = 0 ; i < sortLine.Length ; i ++ )
            {
                if( sortLine[i] )
                {
                    SortLinePiece( i,fDownDelay );
                }
            }

            if( !Game.bPieceMove )
            {
                StartCoroutine(CheckEmpty( fDownDelay ) );
            }
        }
    }

    /// 피스를 제거
    void	PieceRemove()
    {
        // Sets the per-piece rate that RemoveEffect adds during this removal: 100 for a drag, and
        // 500, 800, 150 or 330 for the four skills, which also add count × rate directly here.
        // Only a plain drag with no order slot matched and no skill piece in the path can earn a
        // new skill piece. The mission receives the path length while touchPosition still holds
        // it.
        bool removeOnly = true;
        switch( Game.skillType )
        {
        case	SKILL_TYPE.NOT_SKILL:
            iPieceScore = 100;
            if( orderOffset == 0 )		/// 순서대로 종료
                removeOnly = false;
            break;
        case	SKILL_TYPE.MAGIC_MISSILE:
            iPieceScore = 500;
            score += touchPosition.Count * 500;
            break;
        case	SKILL_TYPE.RAINBOW_CHANGE:
            iPieceScore = 800;
            score += touchPosition.Count * 800;
            break;
        case	SKILL_TYPE.CROSS_FIRE:
            iPieceScore = 150;
            score += touchPosition.Count * 150;
            break;
        case	SKILL_TYPE.METEOR_STRIKE:
            iPieceScore = 330;
            score += touchPosition.Count * 330;
            break;
        }

        if( bSelectSkill)
        {
            removeOnly = true;
        }

        topUi.SetScore( score );
        
        /// 피스 제거 기능 처리
        SetSortLine( removeOnly );

        /// 미션 체크
        pMission.SetMission( touchPosition.Count );
    }

    /// <summary>
    /// Spends one turn in turn missions, stopping at 0, and writes the count straight to the turn
    /// label.
    /// </summary>
    void	TurnMinus()
    {
        /// 턴측정 미션이면
        if( !Game.GetMissionTime() )
        {
            if( Game.iGameTurn > 0 )
            {
                Game.iGameTurn --;
            }
            topUi.turnLabel.text = Game.iGameTurn.ToString();
        }
    }

    /// <summary>
    /// Finishes a drag when the touch ends; bTboxOpen is cleared first so later refills may spawn a
    /// lockpick again. Ordered matches go through CheckOrder; otherwise a path of 2 or more pieces
    /// of one colour is removed and costs a turn, and in any other case the first path piece is
    /// deselected and play resumes.
    /// </summary>
    void	TouchBox_Release()
    {
        bTboxOpen = false;

        if( !pressCheck )
        {
            return;
        }

        playState = PLAY_STATE.TOUCH_END;

        /// 순서대로맞춤 체크 
        if( checkOrder && CheckOrder() )		/// 순서대로 클리어가 아니면 종료
        {
            touchPosition.Clear();
            pressCheck = false;
            comboLabel.enabled = false;
            TurnMinus();
            return;
        }

        /// 고정 :2개 이상 제거가능
        if( touchPosition.Count > 1 && checkColor )
        {
            PieceRemove();
            TurnMinus();
        }
        else
        {
            GetPieceTouchId(0).NotSelectPiece();
            playState = PLAY_STATE.PLAY;
        }

        touchPosition.Clear();

        pressCheck = false;

        comboLabel.enabled = false;
    }



    /// <summary>
    /// Steps up one row at a time from emptyIndex and returns the first empty cell above it.
    /// Example on a 7-wide board: from 50 it checks 43 (filled), then 36 (empty), and returns 36.
    /// From the top row it steps to a negative index, which has no key and reads as empty.
    /// </summary>
    int GetNextEmptyIndex(int emptyIndex)
    {
        while (emptyIndex > 0)
        {
            emptyIndex -= Game.iBoxSizeX;
            if (htPiece[emptyIndex] == null)
                break;
        }
        return emptyIndex;
    }

    /// 한줄 정리
    void	SortLinePiece( int lineIndex, float delayTime )
    {
        // Collapses one column from the bottom row up. drawIndex is the lowest empty cell below
        // the scan point and removeCount the number of empty cells seen; each movable piece above
        // a gap drops to drawIndex, which then moves to the next empty cell above. A frozen,
        // moving or covered piece acts as a barrier that restarts both counters, so only the gaps
        // above the last barrier are refilled here.
        Piece posPiece;
        
        /// 라인 마지막 번재행
        int posIndex	= ( (Game.iBoxSizeY - 1) * Game.iBoxSizeX ) + lineIndex;
        /// 빈 공간 표시용
        int removeCount	= 0;
        /// 제거된 피스의 배열위치 ( int index = drawIndex )
        int drawIndex	= -1;

        bool bCake = false;
		bool bTboxCheck = false;

        // Update leaves PIECE_REMOVE once Game.bPieceMove turns true.
        playState = PLAY_STATE.PIECE_REMOVE;

        /// 피스 줄정리 최하단 행부터
        for( int i = 0 ; i < Game.iBoxSizeY ; i ++ )
        {
            posPiece = ((Piece) htPiece[posIndex]);

            switch (tileArr[posIndex].blockType)
            {
                // A cake or box tile anywhere in the column lets the last refill piece of this
                // pass become type 100 or a lockpick, as long as none of that kind is already on
                // the board.
                case BlockType.BLOCK_CAKE:
                    bCake = true;
                    break;
                case BlockType.BLOCK_TBOX_1:
                case BlockType.BLOCK_TBOX_2:
                case BlockType.BLOCK_TBOX_3:
                    bTboxCheck = true;
                    break;
            }

            /// 제거된 행의 위치
            if (htPiece[posIndex] == null)
            {
                /// 배열의 뒤쪽(하단부터 놓임
                if( drawIndex == -1 )
                    drawIndex = posIndex;

                /// 빈 공간이 남을 수 있는 피스 체크용
                removeCount ++;
            }
            else
            {
                /// 빈 행을 저장
                if( drawIndex != -1 )
                {
                    /// 현재 움직이지 못하는 상태의 피스
                    if( posPiece.notMove )
                    {
                        drawIndex = -1;
                        removeCount = 0;
                    }
                    else if( posPiece.moveCheck )
                    {
                        drawIndex = -1;
                        removeCount = 0;
                    }
                    else
                    {
                        switch( tileArr[posIndex].blockType )
                        {
                        case	BlockType.BLOCK_BULB_OFF:
                        case	BlockType.BLOCK_BULB_ON:
                        case	BlockType.BLOCK_BASE:
                            // Example for one column with rows 0–4 where rows 2 and 4 are empty:
                            // row 4 sets drawIndex, row 3 drops to 4 and drawIndex moves to 3, row
                            // 2 raises removeCount to 2, row 1 drops to 3 and drawIndex moves to
                            // 2, and row 0 drops to 2 and drawIndex moves to 1. Rows 1 and 0 are
                            // then refilled.
                            htPiece[drawIndex] = htPiece[posIndex];
                            htPiece[posIndex] = null;
                            posPiece.myIndex = drawIndex;
                            posPiece.PieceMove( GetPositionY( drawIndex / Game.iBoxSizeX ), delayTime );

                            drawIndex = GetNextEmptyIndex( drawIndex );
                            break;
                            
                        default:
                            drawIndex = -1;
                            removeCount = 0;
                            break;
                        }
                    }
                }
            }
            posIndex -= Game.iBoxSizeX;
        }
        
        
        /// 빈 공간 채우기
        for( int i = 0 ; i < removeCount ; i ++ )
        {
            // Refill pieces come from the front of usePiece: the i-th starts i + 1 rows above the
            // board (a negative row in GetPositionY) and falls to drawIndex, so the new pieces
            // arrive stacked in order.
            usePiece[i].pieceType	= GetPieceType( lineIndex, lineOffset[ lineIndex ]++);
            if (bCake && strawberryCnt == 0 && i == removeCount - 1)
            {
                usePiece[i].pieceType = 100;
                strawberryCnt++;
            }

            if (bTboxCheck && lockPickCnt == 0 && i == removeCount - 1 && !bTboxOpen)
            {
                usePiece[i].pieceType = (int)BlockType.BLOCK_LOCKPICK;
                lockPickCnt++;
            }

            usePiece[i].PieceReset (GetPositionX (lineIndex), GetPositionY (-(i + 1)), GetPositionY (drawIndex / Game.iBoxSizeX), delayTime);
            usePiece[i].myIndex = drawIndex;
            htPiece[drawIndex] = usePiece[i];

            drawIndex = GetNextEmptyIndex( drawIndex );
        }
        // The pooled pieces used for this refill leave the pool.
        usePiece.RemoveRange(0, removeCount);

    }

    /// 빈자리에 맞추어 하단이동
    bool	CheckMove(int checkIndex, int moveIndex)
    {
        // Tries to slide the piece at checkIndex into the empty cell moveIndex, straight down or
        // diagonally. Empty, covered, moving, monster and frozen pieces stay put, and a negative
        // checkIndex has no key, so it counts as empty. After a move, the source column is
        // collapsed with no delay so the pieces above follow.
        Piece posPiece = (Piece)htPiece[ checkIndex ];

        if( posPiece == null )
            return false;

        if( CheckBlockType( tileArr[ checkIndex ].blockType ) )
            return false;

        if (posPiece.moveCheck)
            return false;


        if( posPiece.pieceMonster )
            return false;

        if( posPiece.notMove )
            return false;

        posPiece.myIndex	= moveIndex;
        posPiece.PieceMove( GetPositionX(moveIndex%Game.iBoxSizeX), GetPositionY(moveIndex / Game.iBoxSizeX) );

        htPiece[ moveIndex ]	= htPiece[ checkIndex ];
        htPiece[ checkIndex ]	= null;

        SortLinePiece( checkIndex % Game.iBoxSizeX , 0 );

        return true;
    }

    /// 빈공간 체크
    void	CheckEmpty()
    {
        // Scans cells from the last index down to 0, so lower rows come first and each row from
        // its right end. An empty cell takes the piece straight above, or else the upper-left one,
        // or else the upper-right one, within the board's columns. Once nothing is moving, the
        // board is tested for a pair: none gives PIECE_REFRESH; otherwise PLAY, or PIECE_MOVE
        // while skill pieces are queued.
        int iDivX  = 0;
        for( int i = htPiece.Count - 1; i > -1 ; i -- )
        {
            if( htPiece[ i ] == null )
            {
                /// 상단 이동할수 있는 피스 찾기
                if( CheckMove( i -Game.iBoxSizeX, i ))
                    continue;

                iDivX = i%Game.iBoxSizeX;

                /// 첫번째 열이 아니면
                if( iDivX > 0 )
                {
                    if( CheckMove( i -Game.iBoxSizeX - 1 , i ))			/// 이동했으면 그 다음 빈 공간 체크
                        continue;
                }

                /// 마지막 열이 아니면
                if( iDivX < Game.iBoxSizeX - 1 )
                {
                    if( CheckMove( i - Game.iBoxSizeX + 1 , i )) 		/// 이동했으면 그 다음 빈 공간 체크
                        continue;
                }
            }
        }

        if( !Game.bPieceMove )
        {
            if( CheckNotChain() )
            {
                playState = PLAY_STATE.PIECE_REFRESH;
            }
            else
            {
                if( comboList.Count == 0 )
                    playState = PLAY_STATE.PLAY;
                else
                    playState = PLAY_STATE.PIECE_MOVE;
            }
        }
    }

    IEnumerator	CheckEmpty( float delayTime )
    {
        yield return new WaitForSeconds( delayTime );
        CheckEmpty();
    }


    /// <summary>
    /// Two types can chain when they are equal or when either one is 0.
    /// </summary>
    bool	CheckChainPiece( int pieceType1 , int pieceType2 )
    {
        /// 같은 종류인경우
        if( pieceType1 == pieceType2 )
            return true;

        /// 무지개가 있는경우
        if( pieceType1 == 0 )
            return true;

        if( pieceType2 == 0 )
            return true;

        return false;
    }

    /// <summary>
    /// Whether the piece at checkPos could follow checkPiece1 in a path: it must exist on an open
    /// tile and, for a big checkPiece1, must not be one of its own cells.
    /// </summary>
    bool	CheckChain( int checkPos, Piece checkPiece1 )
    {
        Piece checkPiece2 = (Piece)htPiece[ checkPos ];
        if( checkPiece2 == null)
            return false;

        if( CheckBlockType( tileArr[ checkPos ].blockType ) )
            return false;
        
        /// 큰피스 판단
        if( checkPiece1.pieceBig )
        {
            for( int i = 0; i < checkPiece1.listPos.Count; i++ )
            {
                if( checkPos == checkPiece1.listPos[i])
                {
                    return false;
                }
            }

            if( CheckChainPiece( checkPiece1.pieceType , checkPiece2.pieceType ) )
                return true;
        }

        if( CheckChainPiece( checkPiece1.pieceType , checkPiece2.pieceType ) )
            return true;

        return false;
    }

    /// <summary>
    /// Tests each open, non-monster piece against its right and lower neighbours and stores the
    /// first pair found in useChain for the hint. Returns true only when no pair exists, which
    /// callers treat as a dead board. Example on a 7-wide board: cell 6 is in the last column, so
    /// it skips the right test and checks 13 below.
    /// </summary>
    bool	CheckNotChain()		/// 매칭검색
    {
        Piece checkPiece;
        for( int i = 0; i < htPiece.Count ; i ++ )
        {
            /// 피스가 없다면
            checkPiece = (Piece)htPiece[ i ];
            if( checkPiece == null)
                continue;


            if( CheckBlockType( tileArr[ i ].blockType ) )
                continue;

            if( checkPiece.pieceMonster )
                continue;

            /// 옆
            if( (i % Game.iBoxSizeX) != (Game.iBoxSizeX - 1) )
            {
                if( CheckChain( i + 1, checkPiece ) )
                {	/// 이동할 수있는 피스가 있다
                    useChain[0] = i;
                    useChain[1] = i + 1;
                    return false;
                }
            }

            /// 밑
            if( (i / Game.iBoxSizeX) != (Game.iBoxSizeY - 1) )
            {
                if( CheckChain( i + Game.iBoxSizeX, checkPiece ) )
                {	/// 이동할 수있는 피스가 있다
                    useChain[0] = i;
                    useChain[1] = i + Game.iBoxSizeX;
                    return false;
                }
            }
        }
        return true;
    }

    bool	checkNullPiece( List<int> nullPiece, int offset )
    {
        for( int i = 0 ; i < nullPiece.Count ; i ++ )
        {
            if( nullPiece[ i ] == offset )
                return true;
        }
        return false;
    }

    /// <summary>
    /// Returns true when iKind is already listed, meaning a second piece of that type exists;
    /// otherwise it adds the kind and returns false.
    /// </summary>
    bool	PieceKindAdd( List<int> listKind, int iKind )
    {
        for( int i = 0 ; i < listKind.Count ; i ++ )
        {
            if( listKind[ i ] == iKind )
                return true;
        }
        listKind.Add( iKind );
        return false;
    }
    
    /// <summary>
    /// Returns false as soon as one shuffleable cell has a shuffleable right or lower neighbour,
    /// and true when no two shuffleable cells touch, in which case no arrangement can form a pair.
    /// </summary>
    bool	PieceCheckAdjoin()	// 인접한 피스의 종류가 나란히 있으면 false 리턴
    {
        int offset = 0;
        for( int i = 0; i < Game.iBoxSizeY ; i ++ )
        {
            for( int j = 0; j < Game.iBoxSizeX ; j ++ )
            {
                if( checkNullPiece( nullPiece, offset ) )
                {
                    offset ++;
                    continue;
                }

                if( offset % Game.iBoxSizeX < Game.iBoxSizeX - 1 )
                {
                    if( ! checkNullPiece( nullPiece, offset + 1 ))
                        return false;
                }

                if( offset / Game.iBoxSizeX < Game.iBoxSizeY -1 )
                {
                    if( ! checkNullPiece( nullPiece, offset + Game.iBoxSizeX ))
                        return false;
                }
                offset ++;
            }
        }
        return true;
    }

    bool NotShuffle(Piece checkPiece)
    {
        // 셔플 대상이 아닌 경우
        if (checkPiece == null)
            return true;
        if (checkPiece.pieceMonster)
            return true;
        if (checkPiece.bObstacle)
            return true;
        if (checkPiece.pieceBig)
            return true;
        if (checkPiece.pieceSkill != PIECE_SKILL.SKILL_NOT)
            return true;

        return false;
    }

    /// 매칭된후 셔플로 재배치
    void	PieceRefresh(bool bGameover)
    {
        // Shuffles the plain pieces among the cells they occupy: excluded cells go into nullPiece
        // and every other cell is emptied, then refilled with pieces drawn at random. With
        // bGameover set, it first ends the game without retry when no two plain pieces share a
        // type or no two plain cells touch. A result with no pair is shuffled again with bGameover
        // false.
        shufflePieces.Clear();
        nullPiece.Clear();

        // Reset before the PieceShuffle calls below; the SHUFFLE state in Update waits for
        // Game.iPieceMoveCnt to return to 0.
        Game.iPieceMoveCnt = 0;
        Piece piece;

        if( bGameover )
        {
            List<int> kindList = new List<int>();
            bool checkedPiece = false;

            for( int i = 0; i < htPiece.Count; i ++ )
            {
                piece = (Piece)htPiece[ i ];

                /// 셔플 포함되지 않는 경우
                if( NotShuffle(piece) )
                {
                    nullPiece.Add( i );
                    continue;
                }

                if (CheckBlockType(tileArr[i].blockType))
                {
                    nullPiece.Add(i);
                    continue;
                }

                /// 같은 종류 피스가 있으면 현재배치와 상관없이 셔플가능
                if( !checkedPiece )
                    checkedPiece = PieceKindAdd( kindList, piece.pieceType );

                shufflePieces.Add( piece );
                htPiece[ i ] = null;	/// 배치 비교
            }

            /// 같은 종류 피스가 없는 경우 강제 종료
            if (!checkedPiece || PieceCheckAdjoin())    // 인접한 피스의 종류가 나란히 있으면 false 리턴
            {
                bNotRetry = true;
                Gameover();
                return;
            }
        }
        else
        {
            for( int i = 0; i < htPiece.Count; i ++ )
            {
                piece = (Piece)htPiece[ i ];

                /// 셔플 포함되지 않는 경우
                if( NotShuffle(piece) )
                {
                    nullPiece.Add( i );
                    continue;
                }

                if (CheckBlockType(tileArr[i].blockType))
                {
                    nullPiece.Add(i);
                    continue;
                }
                shufflePieces.Add( piece );
                htPiece[ i ] = null;	/// 배치 비교
            }
        }

        int offset = 0;
        int indexRandom = 0;

        for( int i = 0; i < Game.iBoxSizeY ; i ++ )
        {
            for( int j = 0; j < Game.iBoxSizeX ; j ++ )
            {
                if( !checkNullPiece( nullPiece, offset ) )
                {	/// 셔플로 출력될 피스면
                    // Exactly the cells emptied above are refilled, one drawn piece each, so
                    // shufflePieces ends empty.
                    if (htPiece[offset] == null)
                    {
                        indexRandom = UnityEngine.Random.Range(0, shufflePieces.Count);
                        htPiece[offset] = shufflePieces[indexRandom];

                        shufflePieces[indexRandom].PieceShuffle(GetPositionX(j), GetPositionY(i));	// 셔플 애니메이션
                        shufflePieces[indexRandom].myIndex = j + i * Game.iBoxSizeX;

                        shufflePieces.Remove(shufflePieces[indexRandom]);
                    }
                }
                offset ++;
            }
        }
        /// 재 체크
        if( CheckNotChain() )
        {
            PieceRefresh( false );
        }
        else
        {
            playState = PLAY_STATE.SHUFFLE;

            shuffleObj.SetActive( true );
            Game.PlaySE("Eff_Ingame_029");
        }
    }

    /// <summary>
    /// Drops the current path, hiding its selection and link lines, and ends the press.
    /// </summary>
    void	TouchClear()
    {
        /// 터치리스트 피스 지움, 라인닷피스 지움
        int piecePos = 0;
        for( int i = 0; i < touchPosition.Count; i ++ )
        {
            piecePos = touchPosition[i];
            GetPieceTouchId(i).NotSelectPiece();
            GetPiecePosition( piecePos ).pieceLine2Sprite.enabled = false;
        }
        touchPosition.Clear();

        pressCheck = false;

        comboLabel.enabled = false;
    }

    /// <summary>
    /// Centre x of column posX; with boxDrawX -300 and a gap of 100, column 2 sits at -100.
    /// </summary>
    int	GetPositionX(int posX)
    {
        return boxDrawX + (posX * Game.iPieceGab);
    }

    /// <summary>
    /// Centre y of row posY, going downward; a negative row, as used for refills, lies above the
    /// board. With boxDrawY 292 and a gap of 100, row 1 sits at 192 and row -1 at 392.
    /// </summary>
    int	GetPositionY(int posY)
    {
        return boxDrawY - (posY * Game.iPieceGab);
    }



    /// <summary>
    /// Reads single-finger input only. A touch begins a press only when the camera ray hits a
    /// collider; moving or holding extends the path while a press is active; any other phase, such
    /// as ended or cancelled, releases.
    /// </summary>
    void	Play_Event()
    {
        /// 터치 이벤트 입력
        if (Input.touchCount == 1)  //main
        {
            /// 터치시 터치박스 인식
            RaycastHit rayCastHit;
            Ray ray = UnityEngine.Camera.main.ScreenPointToRay(Input.touches[0].position);

            /// 터치박스 피스
            TouchPhase phase = Input.touches[0].phase;
            switch (phase)
            {
                case TouchPhase.Began :
                    if (Physics.Raycast(ray, out rayCastHit, Mathf.Infinity))
                    {
                        TouchBox_Press();
                    }
                    break;
                case TouchPhase.Stationary:
                case TouchPhase.Moved :
                    if (pressCheck)
                    {
                        TouchBox_Move();
                    }
                    break;
                default :
                    TouchBox_Release();
                    break;
            }
        }
    }

    bool	Check_UseChain(int pieceId )
    {
        if( useChain[0] == pieceId)
            return true;
        if( useChain[1] == pieceId)
            return true;
        return false;
    }

    /// <summary>
    /// True for cells already in the path and for any cell of a big piece, whose listPos includes
    /// its own indices.
    /// </summary>
    bool	Check_TouchPiece(int pieceId )
    {
        for( int i = 0; i < touchPosition.Count; i ++ )
        {
            if( touchPosition[ i ] == pieceId )
                return true;
        }
        if( GetPiecePosition( pieceId ).pieceBig )
        {
            Piece piece = GetPiecePosition( pieceId );
            for( int i = 0; i < piece.listPos.Count; i ++ )
            {
                if( piece.listPos[i] == pieceId)
                    return true;
            }
        }
        return false;
    }

    /// 대기연출관련
    void	Play_Animation()
    {
        // Every 2.5 s of play it picks 3 to 5 random cells (Random.Range(3, 6) excludes 6) and
        // plays an idle animation on those holding a piece on an open tile, skipping the hint pair
        // and the path. A round of exactly 4 uses 'Waiting2'. When no path is drawn, every third
        // round, about 7.5 s, makes the useChain pair jump.
        fWaitingTime += Time.deltaTime;			/// 피스 대기 타이밍
        if( fWaitingTime < 2.5f )
            return;
        // Subtracting rather than zeroing keeps the leftover time, so the rounds keep a steady 2.5
        // s rhythm.
        fWaitingTime -= 2.5f;

        int repeat = UnityEngine.Random.Range( 3, 6 );
        int pieceId = 0;
        Piece piece;
        for( int i = 0; i < repeat; i ++ )
        {
            /// 램덤한 피스 대기상태
            pieceId = UnityEngine.Random.Range( 0, htPiece.Count );

            /// 피스가 없으면 안함

            if( GetPiecePosition(pieceId) == null )
                continue;

            /// 연쇄한 피스 대기상태 안함
            if( Check_UseChain( pieceId) )
                continue;

            /// 터치한 피스 대기상태 안함
            if( Check_TouchPiece( pieceId ) )
                continue;


            piece = GetPiecePosition( pieceId );
            if( piece == null)
                continue;

            if( CheckBlockType( tileArr[ pieceId ].blockType ) )
                continue;

            if (piece.pieceMonster)
            {
                piece.PlayBossAni("Waiting");
            }
            else
            {
                if (repeat % 4 == 0)
                {
                    piece.PlayPieceAni("Waiting2");
                }
                else
                {
                    piece.PlayPieceAni("Waiting1");
                }
            }
        }


        if( touchPosition.Count > 0 )
            return;

		
		iLaughCnt ++;
		if( iLaughCnt < 3)
			return;	
		iLaughCnt = 0;
		

        /// 연쇄중인 피스 출력
        for( int i = 0; i < useChain.Length; i ++ )
        {
            piece = GetPiecePosition( useChain[i] );
            piece.PlayPieceAni("Jump");
        }
    }	

    /// <summary>
    /// Cancels any path, switches to GAMEOVER and shows the game-over effect; bNotRetry, set by the
    /// caller beforehand, decides which popup GameoverEnd opens.
    /// </summary>
    void	Gameover()
    {
        /// Touch 있으면 선택 취소
        for( int i = 0; i < touchPosition.Count; i ++ )
        {
            GetPieceTouchId(i).pieceLine2Sprite.enabled = false;
            GetPieceTouchId(i).NotSelectPiece();
        }

        touchPosition.Clear();
        SetPieceType();
        pressCheck = false;
        comboLabel.enabled = false;

        playState = PLAY_STATE.GAMEOVER;
        
        gameOverObj = (GameObject)Instantiate(Game.GetResourceList("Play/NewEffect/Gameover"));
        gameOverObj.transform.parent = this.transform;
        gameOverObj.transform.localPosition = new Vector3(0, 0, -10f);

        Game.PlaySE("Eff_Ingame_039");
    }

    /// <summary>
    /// Stores the star count only when it beats the saved one, then shows the clear effect.
    /// </summary>
    void	StageClear()
    {
        /// 캠페인
        if (Game.myData.GetStageStar(Game.iGameStage) < GetStarCnt())
        {
            Game.myData.SetStageStar(GetStarCnt());
        }
        playState = PLAY_STATE.CLEAR;

        GameObject obj = (GameObject)Instantiate(Game.GetResourceList("Play/NewEffect/Clear"));
        obj.transform.parent = this.transform;
        obj.transform.localPosition = new Vector3(0 , 0 , -10f);

        Game.PlaySE("Eff_Ingame_038");
    }

    /// <summary>
    /// At stage clear, fires the first skill piece still on a base tile (combo 1, 100 per piece)
    /// and switches to PIECE_COMBO_RUN. Play keeps calling CheckStageClear while stageClear is set,
    /// so leftover skill pieces fire one at a time before the bonus or the clear.
    /// </summary>
    bool CheckSkillRemain()
    {
        Piece piece;

        for (int i = 0; i < htPiece.Count; i++)
        {
            piece = (Piece)htPiece[i];
            if (piece == null)
                continue;

            if (tileArr[i].blockType != BlockType.BLOCK_BASE)
                continue;


            if (piece.pieceSkill != PIECE_SKILL.SKILL_NOT)
            {
                iComboCnt = 1;
                iPieceScore = iComboCnt * 100;
                aroundList.Clear();
                pSkill.SetSkill(piece, true);
                playState = PLAY_STATE.PIECE_COMBO_RUN;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Once no skill piece is left: with time or turns remaining, bonus time starts (BONUS_START
    /// plus the bonus effect); with none, the stage clears at once.
    /// </summary>
    void CheckStageClear()
    {
        bool bEnd = true;

        if (CheckSkillRemain())
        {
            return;
        }
        

        if (Game.GetMissionTime())
        {
            if (Game.fPlayTime <= 0)
            {
                bEnd = false;
            }
        }
        else
        {
            if( Game.iGameTurn == 0 )
            {
                bEnd = false;
            }
        }


        if (bEnd)
        {
            playState = PLAY_STATE.BONUS_START;

            Game.SetResourceList("Play/NewEffect/Bonus_Time");
            GameObject bonusObj = (GameObject)Instantiate(Game.GetResourceList("Play/NewEffect/Bonus_Time"));
            bonusObj.transform.parent = this.transform;
            bonusObj.transform.localPosition = new Vector3(0f, 0f, 0f);
            bonusTime = true;
        }
        else
        {
            StageClear();
        }
    }

    /// <summary>
    /// PLAY-state tick: waits while effects run, updates the timer, then gives game over priority
    /// over clear before reading input and playing idle animations. This game-over path clears
    /// bNotRetry, so its popup offers a retry.
    /// </summary>
    void	Play()
    {

        if (effectAni)
            return;

        if (cakeAni)
            return;

        if (tboxAni)
            return;

        if (lockPickAni)
            return;

        /**
         * Stage Common
         */
        CheckTimeOver();		// 턴/시간제 MissionKind

        if( gameOver )
        {
            bNotRetry = false;
            Gameover();
            return;
        }

        /// 조건 달성할 경우 BonusTime Active
        if (stageClear)
        {
            CheckStageClear();
            return;
        }

        /// 터치 이벤트 체크
        Play_Event();

        /// 피스 연출
        Play_Animation();		/// 배치된 피스중 대기상태로 표시될 피스
    }

    /// <summary>
    /// Runs in PIECE_MOVE once every piece has stopped (Game.iPieceMoveCnt 0), settling the board
    /// in a fixed order. It fills gaps, fires queued skill pieces, lets jewel eaters act once per
    /// move, and finishes boss damage and the boss attack. It then waits for skill-eater and box
    /// animations, runs the turn and mission checks, and tests for a dead board; any step that
    /// starts an animation returns, and a later frame resumes here.
    /// </summary>
    void	PieceMove()
    {
        if( Game.iPieceMoveCnt > 0)
            return;

        CheckEmpty();			/// 피스이동 확인 함수

        if( Game.iPieceMoveCnt == 0 )
        {
            if( comboList.Count > 0 )
            {
                playState = PLAY_STATE.PIECE_COMBO_READY;
                PieceComboReady();
                Game.bPieceMove = false;

                iComboCnt = 1;

                iPieceScore = iComboCnt * 100;
                return;
            }

            if( bJewelEater )
            {
                bJewelEater = false;
                iJewelEater = 0;
                for( int i = 0; i < htPiece.Count ; i ++ )
                {
                    Piece piece = (Piece) htPiece[i];
                    if( piece == null)
                        continue;

                    // Jewel eaters of kind 0 play 'Obstacle pot'; kind 1 plays 'Pot_Right' in
                    // column 0 and 'Pot_Left' in the last column, and picks either at random
                    // elsewhere. iJewelEater counts only the animations that PlayObstacleAni
                    // reports as started.
                    switch( piece.pieceType )
                    {

                    case (int)BlockType.BLOCK_JEWEL_EATER_0:
                        if( piece.PlayObstacleAni("Obstacle pot") )
                            iJewelEater ++;
                        break;
                    case (int)BlockType.BLOCK_JEWEL_EATER_1:
                        if( i % Game.iBoxSizeX == 0)
                        {
                            if( piece.PlayObstacleAni("Pot_Right") )
                                iJewelEater ++;
                        }
                        else if( i % Game.iBoxSizeX == Game.iBoxSizeX - 1)
                        {
                            if( piece.PlayObstacleAni("Pot_Left") )
                                iJewelEater ++;
                        }
                        else
                        {
                            if( UnityEngine.Random.Range(0,2) == 0)
                            {
                                if( piece.PlayObstacleAni("Pot_Left") )
                                    iJewelEater ++;
                            }
                            else
                            {
                                if( piece.PlayObstacleAni("Pot_Right") )
                                    iJewelEater ++;
                            }
                        }
                        break;
                    }
                }
            }

            if( iJewelEater > 0 )
            {
                playState = PLAY_STATE.JEWEL_EATER;
                Game.bPieceMove = false;
                return;		// 피스 이동은 활성화
            }


            if( bBossDmg )
            {
                return;
            }

            if( bBossAni )
            {
                bBossAni = false;
                playState = PLAY_STATE.BOSS_ANIMATION;

                // Each boss family has its own attack animation: ICE_BOSS plays 'Attack',
                // ICE2_BOSS 'Attack2' and BRICKS_BOSS 'Attack3'.
                switch (bossPiece.pieceType)
                {
                    case (int)BlockType.BLOCK_ICE_BOSS_1:
                    case (int)BlockType.BLOCK_ICE_BOSS_2:
                    case (int)BlockType.BLOCK_ICE_BOSS_3:
                    case (int)BlockType.BLOCK_ICE_BOSS_4:
                    case (int)BlockType.BLOCK_ICE_BOSS_5:
                        bossPiece.PlayBossAni("Attack");
                        break;
                    case (int)BlockType.BLOCK_ICE2_BOSS_1:
                    case (int)BlockType.BLOCK_ICE2_BOSS_2:
                    case (int)BlockType.BLOCK_ICE2_BOSS_3:
                    case (int)BlockType.BLOCK_ICE2_BOSS_4:
                    case (int)BlockType.BLOCK_ICE2_BOSS_5:
                        bossPiece.PlayBossAni("Attack2");
                        break;
                    case (int)BlockType.BLOCK_BRICKS_BOSS_1:
                    case (int)BlockType.BLOCK_BRICKS_BOSS_2:
                    case (int)BlockType.BLOCK_BRICKS_BOSS_3:
                    case (int)BlockType.BLOCK_BRICKS_BOSS_4:
                    case (int)BlockType.BLOCK_BRICKS_BOSS_5:
                        bossPiece.PlayBossAni("Attack3");
                        break;
                    default:
                        break;
                }

                return;
            }

            if (bSkillEaterAni)
                return;

			if( tboxAni )
            {
                return;
            }

            CheckTurnOver();
			
			pMission.SetMission( 0 );
			

            if( CheckNotChain() )
            {
                playState = PLAY_STATE.PIECE_REFRESH;
            }
            else
            {
                playState = PLAY_STATE.PLAY;
            }
            Game.bPieceMove = false;
        }
    }

    /// <summary>
    /// BONUS_MOVE counterpart of PieceMove: after pieces stop, queued skill pieces fire with a
    /// growing iComboCnt, each step adding 100 to the per-piece score. Bonus play then continues
    /// while the mission's time or turns remain, and the stage clears when they run out.
    /// </summary>
    void	BonusMove()
    {
        /// 다 움직일때까지 대기
        if( Game.iPieceMoveCnt > 0)
            return;

        /// 피스 빈자리 체크
        CheckEmpty();

        if( Game.iPieceMoveCnt == 0 )
        {
            if( comboList.Count > 0 )
            {
                playState = PLAY_STATE.BONUS_COMBO;
                PieceComboReady();
                Game.bPieceMove = false;

                iComboCnt ++;

                iPieceScore = iComboCnt * 100;
                return;
            }

            if (Game.GetMissionTime())
            {
                if (Game.fPlayTime > 0)
                {
                    playState = PLAY_STATE.BONUS_TIME;
                    iComboCnt++;
                    iPieceScore = iComboCnt * 100;
                    pBonus.SetBonus();
                    return;
                }
            }
            else
            {
                if (Game.iGameTurn > 0)
                {
                    playState = PLAY_STATE.BONUS_TIME;
                    iComboCnt++;
                    iPieceScore = iComboCnt * 100;
                    pBonus.SetBonus();
                    return;
                }
            }


            /// 지정모험모드 미션
            StageClear();
        }
    }

    /// 주변 8블록 체크
    public bool	CheckPieceAdd( Piece piece, int index)
    {
        /// 어두움 드래곤 체크
        if (CheckSkillTarget(piece))
            return false;

        /// 주변 타일 출력
        if( CheckBlockType( tileArr[ index].blockType ) )
            return false;

        /// 터치리스트 체크
        for (int i = 0; i < touchPosition.Count; i++)
        {
            // A cell counts for a skill's area only when its piece is a plain target on an open
            // tile and is not already in the current path.
            if( index == touchPosition[i])
                return false;
        }
        return true;
    }

    /// 첫번째 위치중에 스킬7번 이 있는지 체크
    int GetSkillPieceIndex()
    {
        // Returns the first open cell whose plain piece has a type from 50 to 59 (pieceType / 10
        // == 5 in integer division), or 0 when there is none.
        Piece piece;
        
        for (int i = 0; i < htPiece.Count; i++)
        {
            piece = (Piece)htPiece[i];

            /// 어두움 드래곤 체크
            if (CheckSkillTarget( piece))
                continue;

            /// 주변 타일 출력
            if( CheckBlockType( tileArr[ i].blockType ) )
                continue;

            if( piece.pieceType / 10 == 5 )
                return i;
        }
        return 0;
    }

    void	PieceComboReady()
    {
        // Fires the oldest queued skill piece and drops it from comboList.
        pSkill.SetSkill( comboList[0] , false);
        comboList.Remove( comboList[0] );

        playState = PLAY_STATE.PIECE_COMBO_RUN;
    }

    /// 튜토리얼 화면을 출력 한 후 게임의 시작
    void	StartGame()
    {
        // Begins play after the mission popup or the tutorial: a dead opening board goes straight
        // to a shuffle, otherwise the idle timers start at 0. The music follows the chapter;
        // chapter 2, for example, plays 'Bgm_Ingame_002'.
        if( CheckNotChain() )
        {
            playState = PLAY_STATE.PIECE_REFRESH;
        }
        else
        {
            playState = PLAY_STATE.PLAY;
            fWaitingTime = 0;
            iLaughCnt = 0;
        }

        Game.PlayBGM ("Bgm_Ingame_00" + Game.iGameChapter);
    }

    GameObject tutoObj;

    /// <summary>
    /// The first touch that hits a collider removes the tutorial overlay and starts the game; moves
    /// and releases are ignored.
    /// </summary>
    void TutorialEvent()
    {
        /// 터치 이벤트 입력
        if (Input.touchCount == 1)  //main
        {
            /// 터치시 터치박스 인식
            RaycastHit rayCastHit;
            Ray ray = UnityEngine.Camera.main.ScreenPointToRay(Input.touches[0].position);

            /// 터치박스 피스
            TouchPhase phase = Input.touches[0].phase;
            switch (phase)
            {
                case TouchPhase.Began:
                    if (Physics.Raycast(ray, out rayCastHit, Mathf.Infinity))
                    {
                        Destroy( tutoObj );
                        StartGame();
                    }
                    break;
                case TouchPhase.Stationary:
                case TouchPhase.Moved:
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Builds the tutorial overlay from 'Tutorial/' followed by the tutorial number: the image in
    /// front (sorting order 1) and a dark, translucent copy scaled 2x behind it (order 0), both on
    /// layer 10 under one parent.
    /// </summary>
    void TutoSetting( int checkTutorial )			// 튜토리얼 demo mod 임시로 튜토리얼 화면 출력
    {
        string imgFullpath = "Tutorial/" + checkTutorial;

        playState = PLAY_STATE.TUTORIAL;
        tutoObj = new GameObject("tutoObj");
        tutoObj.transform.localPosition = new Vector3(0f, 0f, 10f);
        tutoObj.AddComponent<SpriteRenderer>();
        tutoObj.GetComponent<SpriteRenderer>().sprite = (Sprite)Resources.Load(imgFullpath, typeof(Sprite));  //이미지에 sprite 컴포넌드 생성
        tutoObj.GetComponent<SpriteRenderer>().sortingOrder = 1;  //이미지의 Z정렬
        tutoObj.layer = 10;

        GameObject backObj = new GameObject("backObj");
        backObj.transform.localPosition = new Vector3(0f, 0f, 10f);
        backObj.AddComponent<SpriteRenderer>();
        backObj.GetComponent<SpriteRenderer>().sprite = (Sprite)Resources.Load(imgFullpath, typeof(Sprite));  //이미지에 sprite 컴포넌드 생성
        backObj.GetComponent<SpriteRenderer>().sortingOrder = 0;  //이미지의 Z정렬
        backObj.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0.627451f);
        backObj.transform.localScale = new Vector3(2f, 2f);

        backObj.layer = 10;

        backObj.transform.parent = tutoObj.transform;
    }

    void	Update()
    {

        // Space prints the current state; nothing below advances while the option or explanation
        // popup holds bPause.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            print("playState = " + playState);
        }

        if( bPause )
            return;

        switch( playState )
        {
        case	PLAY_STATE.READY:
            break;
        case	PLAY_STATE.MISSION:
            {
                /// 튜토리얼 출력후 미션 팝업

                if( !Game.bMissionPop )
                {
                    // After the mission popup closes, a pending tutorial (a result above 0) opens
                    // the explanation popup, which pauses play; the game is started in both cases.
                    int checkTutorial = Game.CheckTutorial( true );

                    if( checkTutorial > 0)
                    {
                        OnClickExplane();
                        StartGame();
                    }
                    else
                    {
                        StartGame();
                    }
                }

                break;
            }
        case	PLAY_STATE.TUTORIAL:
            TutorialEvent();
            break;
        case	PLAY_STATE.PLAY:
            /// 플레이 진행

            Play();
            break;
        case	PLAY_STATE.PIECE_REMOVE:
            // Waits until Game.bPieceMove turns true, then picks the bonus or the normal settling
            // loop.
            if (Game.bPieceMove)
            {
                if (bonusTime)
                {
                    playState = PLAY_STATE.BONUS_MOVE;
                }
                else
                {
                    playState = PLAY_STATE.PIECE_MOVE;
                }
            }
            break;
        case	PLAY_STATE.PIECE_MOVE:
            PieceMove();
            break;
        case	PLAY_STATE.PIECE_COMBO_RUN:
            pSkill.ComboUpdate();
            break;

        case	PLAY_STATE.PIECE_REFRESH:
            PieceRefresh( true );
            break;

        case	PLAY_STATE.JEWEL_EATER:
            // Waits for the JewelCrush callbacks to bring iJewelEater down to 0, then finishes the
            // move through RemoveEnd.
            if( iJewelEater == 0)
            {
                RemoveEnd();
                return;
            }
            break;
        case	PLAY_STATE.BONUS_TIME:
            pBonus.BonusUpdate();
            break;
        case	PLAY_STATE.BONUS_MOVE:	/// 보너스도 단계모드가 있다고 함
            BonusMove();
            break;
        case	PLAY_STATE.SHUFFLE:
            // The shuffle ends when no piece is moving any more; the idle timers restart and the
            // shuffle effect hides.
            if (Game.iPieceMoveCnt == 0)
            {
                Game.bPieceMove = false;
                playState = PLAY_STATE.PLAY;
                fWaitingTime = 0;
                iLaughCnt = 0;
                shuffleObj.SetActive( false );
            }
            break;
        default :
            break;
        }
    }

    public void OnClickSkill_1 ()
    {
        // A skill button is ignored while any skill is already armed (a value above NOT_SKILL).
        if (Game.skillType > SKILL_TYPE.NOT_SKILL)
            return;
        Game.skillType = SKILL_TYPE.MAGIC_MISSILE;

        skillPanel.SetSkillType(Game.skillType);
    }

    public void OnClickSkill_2 ()
    {
        if (Game.skillType > SKILL_TYPE.NOT_SKILL)
            return;
        Game.skillType = SKILL_TYPE.RAINBOW_CHANGE;
        skillPanel.SetSkillType(Game.skillType);
    }

    public void OnClickSkill_3 ()
    {
        if (Game.skillType > SKILL_TYPE.NOT_SKILL)
            return;
        Game.skillType = SKILL_TYPE.CROSS_FIRE;
        skillPanel.SetSkillType(Game.skillType);
    }

    public void OnClickSkill_4 ()
    {
        if (Game.skillType > SKILL_TYPE.NOT_SKILL)
            return;
        Game.skillType = SKILL_TYPE.METEOR_STRIKE;
        skillPanel.SetSkillType(Game.skillType);
    }

    public void OnClickCancel()
    {
        ///옵션팝업
        Transform options = NGUITools.AddChild(GameObject.Find("UI Root"), Game.OptionPop).transform;
        // Opens the option popup under this object's parent and pauses Update through bPause;
        // OptionClose clears the flag.
        options.parent = this.transform.parent;
        options.localPosition = Vector3.zero;

        TopManager optionPop = options.GetComponent<TopManager>();
        optionPop.Setting((TopManager.POPTYPE)Game.GetnowPause());

        bPause = true;
    }

    public void OnClickExplane()
    {
        /// 튜토리얼 팝업
        Transform options = NGUITools.AddChild(GameObject.Find("UI Root"), Game.GameExPop).transform;
        // Same pattern for the explanation popup, showing the current tutorial page, and it also
        // pauses Update.
        options.parent = this.transform.parent;
        options.localPosition = Vector3.zero;
        ExplaneGameManager opPop = options.GetComponent<ExplaneGameManager>();
        opPop.SetPop(Game.CheckTutorial(false) );
        bPause = true;
        Game.PlaySE("Eff_Stage_007");
    }

    void OptionClose()
    {
        bPause = false;
    }

    /// <summary>
    /// Disarms any skill and drops the path.
    /// </summary>
    void	OnSkillCancel()
    {
        Game.skillType = SKILL_TYPE.NOT_SKILL;
        touchPosition.Clear();
    }

    void	OnPress(bool isPressed)
    {
        Debug.Log("OnPress = " + isPressed);
    }

    /// <summary>
    /// Destroys what Start created outside this object (the two characters and the skill panel)
    /// together with this object, after stopping the music.
    /// </summary>
    void    Control_Destroy()
    {
        AudioController.StopMusic();
        Destroy(holmes.gameObject);
        Destroy(annie.gameObject);
        Destroy(skillPanel.gameObject);
        Destroy(gameObject);
    }

    /// 같은 스테이지를 다시 시작 (실패 팝업, 일시정지의 다시하기)
    void	SetReStart()
    {
        // Restarts only by setting Game's state flags; the board itself is not touched here.
        Game.gameState = GameState.GAME;
        Game.bStateChange = true;
    }

    /// <summary>
    /// Saves the clear with score and stars, then opens the result popup.
    /// </summary>
    void	ClearEnd()
    {
        Game.userData.ClearStage(score, (short)GetStarCnt());
        ClearPopSet();
    }

    void    ClearPopSet()
    {
        Game.SpopSetting(score, GetStarCnt());
    }

    void	GameoverEnd()
    {
        // Failures from a dead board go straight to the fail popup; otherwise each mission-kind
        // branch opens the same AddTurnPop prefab under Game.uiRoot.
        if( bNotRetry )
        {
            FailPopSetting();
            return;
        }

        switch( Game.iMissionKind )
        {
        case	1 :
        case	5 :
        case	6 :
        case	8 :
        case	10 :
            NGUITools.AddChild( Game.uiRoot,(GameObject)Resources.Load("pjcR/LoadR/AddTurnPop") ); /// 게임이 주어진 턴제한 패널이 나오는 부분
            break;
        case	2 :
        case	3 :
        case	4 :
        case	7 :
        case	9 :
            NGUITools.AddChild( Game.uiRoot,(GameObject)Resources.Load("pjcR/LoadR/AddTurnPop") );
            break;

        default :
            NGUITools.AddChild( Game.uiRoot,(GameObject)Resources.Load("pjcR/LoadR/AddTurnPop") );
            break;
        }
    }

    void	FailPopSetting()
    {
        Game.PopUpClose();
        Game.FpopSetting( score );
    }

    /// <summary>
    /// Shows a floating number 10 units right of vecPos; it only displays iNumber and adds nothing
    /// to score.
    /// </summary>
    public void	MakeNumberObj( Vector3 vecPos, int iNumber)
    {
        GameObject obj = (GameObject)Instantiate(Game.GetResourceList("Play/Number/NumberObj"));
        NumberObj numObj =	obj.GetComponent<NumberObj>();

        vecPos.x += 10.0f;
        numObj.transform.localPosition = vecPos;
        numObj.iNumber = iNumber;
    }


    /// 딸기 피스 움직임이 끝나면 케이크 위에 딸기 올리기
    void    StrawberryMoveEnd(GameObject pieceObj)
    {
        // Handles a piece that has finished moving. If the cell below is a cake, the cake-complete
        // animation starts, the cake cover hides, the piece empties, and cakeAni pauses play until
        // CakeMake. A piece in the bottom row has nothing below, so it returns to the pool and
        // strawberryCnt drops, which lets a new one spawn; any other cell below leaves it in
        // place.
        Piece piece = pieceObj.GetComponent<Piece>();

        int i = piece.myIndex + Game.iBoxSizeX;
        int j = i / Game.iBoxSizeX;

        if (j < Game.iBoxSizeY)
        {
            if (tileArr[i].blockType == BlockType.BLOCK_CAKE)
            {
                GameObject cake = (GameObject) Instantiate(Game.GetResourceList("Play/Effect/Obstacle_Cake_Complet"));
                cake.transform.parent = this.transform;
                cake.transform.localPosition = tileArr[i].transform.localPosition;
                cake.GetComponent<Animator>().Play("Obstacle_Cake_Complet", -1, 0);
                cake.GetComponent<AnimationFunc>().targetObj = pieceObj;

                cakeAni = true;
                cakeAniCnt++;

                tileArr[i].coverObj.SetActive(false);

                piece.PieceEmpty();
            }
            return;
        }

        piece.PieceEmpty();
        usePiece.Add(piece);
        htPiece[piece.myIndex] = null;
        strawberryCnt--;
    }

    /// <summary>
    /// Counts each tile's animation once, using the tile's own bSkillEaterAni, so repeated hits on
    /// an animating tile do not inflate iSkillEaterAniCnt; the field bSkillEaterAni makes PieceMove
    /// wait.
    /// </summary>
    public void SkillEaterAttack(int tileId)
    {
        if (!tileArr[tileId].bSkillEaterAni)
        {
            iSkillEaterAniCnt++;
        }

        tileArr[tileId].ChangeEaterAnimation();
        bSkillEaterAni = true;

        GameObject effect = (GameObject)Instantiate(Game.GetResourceList("Play/NewEffect/Obstacle_Skill_Eater_4"));
        effect.transform.localPosition = tileArr[tileId].transform.localPosition;
    }

    /// <summary>
    /// If the change left a base tile, its piece is pooled and the cell emptied; when the last
    /// running animation ends, PieceMove may go on. iSkillEater is then recounted from scratch: one
    /// _1 tile and one _3 tile give 4.
    /// </summary>
    void    SkillEaterChangeEnd(int tileId)
    {
        if (tileArr[tileId].blockType == BlockType.BLOCK_BASE)
        {
            usePiece.Add(GetPiecePosition(tileId));
            htPiece[tileId] = null;
        }

        iSkillEaterAniCnt--;

        if (iSkillEaterAniCnt == 0)
        {
            bSkillEaterAni = false;
        }

        iSkillEater = 0;
        for (int i = 0; i < tileArr.Length; i++)
        {
            switch (tileArr[i].blockType)
            {
                case BlockType.BLOCK_SKILL_EATER_1:
                    iSkillEater += 1;
                    break;
                case BlockType.BLOCK_SKILL_EATER_2:
                    iSkillEater += 2;
                    break;
                case BlockType.BLOCK_SKILL_EATER_3:
                    iSkillEater += 3;
                    break;
            }
        }
    }

    /// 보석 피스 움직임이 끝나면 보석 연출
    void    JewelCrushPiece(int removeIndex)
    {

        // Removes the plain piece at removeIndex as a normal removal at the current iPieceScore;
        // negative indices, empty cells, monsters, obstacles and covered tiles are left alone.
        if (removeIndex < 0)
            return;

        Piece piece = (Piece)htPiece[removeIndex];
        if (piece == null)
            return;

        /// 몬스터 피스라면 중단
        if (piece.pieceMonster)
            return;

        if (piece.bObstacle)
            return;

        /// 패널이 아니면 중단
        if (tileArr[removeIndex].blockType != BlockType.BLOCK_BASE)
            return;

        if (piece.bObstacle)
            return;

        piece.PieceHide();
        usePiece.Add(piece);
        sortLine[removeIndex % Game.iBoxSizeX] = true;
        htPiece[removeIndex] = null;
        RemoveEffect(piece, iPieceScore);
    }

    /// 보석 떨어진 후 제거
    void    JewelCrush(GameObject pieceObj)
    {
        // JewelCrush, JewelCrushLeft and JewelCrushRight each finish one eater animation by
        // lowering iJewelEater, which the JEWEL_EATER state waits on, and crush the cell above, to
        // the left or to the right of the eater.
        Piece piece = pieceObj.GetComponent<Piece>();
        iJewelEater --;

        JewelCrushPiece(piece.myIndex - Game.iBoxSizeX);

        Game.PlaySE("Eff_Ingame_027");
    }

    void    JewelCrushLeft(GameObject pieceObj)
    {
        Piece piece = pieceObj.GetComponent<Piece>();
        iJewelEater --;

        JewelCrushPiece(piece.myIndex - 1);
    }

    void    JewelCrushRight(GameObject pieceObj)
    {
        Piece piece = pieceObj.GetComponent<Piece>();
        iJewelEater --;

        JewelCrushPiece(piece.myIndex + 1);
    }

    /// <summary>
    /// Works like StrawberryMoveEnd for lockpicks: over a box tile it plays the unlock animation,
    /// freezes the piece with notMove so column sorts treat it as a barrier, and sets lockPickAni;
    /// in the bottom row it returns to the pool and lockPickCnt drops.
    /// </summary>
    void    LockPickMoveEnd(GameObject pieceObj)
    {
        Piece piece = pieceObj.GetComponent<Piece>();

        int i = piece.myIndex + Game.iBoxSizeX;
        int j = i / Game.iBoxSizeX;

        if (j < Game.iBoxSizeY)
        {
            switch (tileArr[i].blockType)
            {
                case BlockType.BLOCK_TBOX_1:
                case BlockType.BLOCK_TBOX_2:
                case BlockType.BLOCK_TBOX_3:
                    /// 상자 여는 애니메이션 실행
                    piece.PlayObstacleAni("Obstacle_Lockpick_0");
                    piece.notMove = true;

                    lockPickAni = true;
                    lockPickAniCnt++;
                    break;
            }
            return;
        }
        piece.PieceEmpty();
        usePiece.Add(piece);
        htPiece[piece.myIndex] = null;
        lockPickCnt--;
    }

    /// 자물쇠 여는 연출이 끝나면 상자 열기
    void    LockpickAniEnd(GameObject pieceObj)
    {
        // Opens the box below and frees the lockpick's cell, setting bTboxOpen so refills before
        // the next release spawn no lockpick. tboxAni holds PieceMove until TboxChangeEnd, while
        // the flagged columns collapse at once.
        Piece piece = pieceObj.GetComponent<Piece>();

        int index = piece.myIndex + Game.iBoxSizeX;
        tboxAniCnt++;
        tboxAni = true;
        tileArr[index].ChangeTBoxAnimation();

        piece.PieceEmpty();
        usePiece.Add(piece);
        htPiece[piece.myIndex] = null;
        lockPickCnt--;
        bTboxOpen = true;
        lockPickAni = false;

        sortLine[piece.myIndex % Game.iBoxSizeX] = true;
        for (int i = 0; i < sortLine.Length; i++)
        {
            if (sortLine[i])
            {
                SortLinePiece(i, 0);
            }
        }

        if (!Game.bPieceMove)
        {
            StartCoroutine(CheckEmpty(fDownDelay));
        }
    }

    /// 상자 변화 연출 종료
    void    TboxChangeEnd(int tileId)
    {
        // Each finished box change lowers iTboxCnt, and a box that became base releases its piece
        // to the pool. Columns collapse only after every box animation has ended.
        iTboxCnt--;

        if (tileArr[tileId].blockType == BlockType.BLOCK_BASE)
        {
            usePiece.Add(GetPiecePosition(tileId));
            htPiece[tileId] = null;
        }

        tboxAniCnt--;
        if (tboxAniCnt == 0)
        {
            tboxAni = false;

            for (int i = 0; i < sortLine.Length; i++)
            {
                if (sortLine[i])
                {
                    SortLinePiece(i, 0);
                }
            }

            if (!Game.bPieceMove)
            {
                StartCoroutine(CheckEmpty(fDownDelay));
            }
        }
    }

    /// 보석 먹는 몬스터가 맨 아래에 도착하면 제거
    void    JewelEaterEnd(GameObject pieceObj)
    {
        // Only an eater in the bottom row (line + 1 equal to iBoxSizeY) is removed; the crush
        // effect depends on the eater kind.
        Piece piece = pieceObj.GetComponent<Piece>();

        int line = piece.myIndex / Game.iBoxSizeX;
        if (line + 1 < Game.iBoxSizeY)
            return;

        GameObject crush;
        if (piece.pieceType == (int)BlockType.BLOCK_JEWEL_EATER_0)
        {
            crush = (GameObject)Instantiate(Game.GetResourceList("Play/NewEffect/Obstacle_Jewel_Eater_Crush"));
        }
        else
        {
            crush = (GameObject)Instantiate(Game.GetResourceList("Play/NewEffect/Obstacle_Jewel_Eater_Crush 2"));
        }
        crush.transform.localPosition = piece.transform.localPosition;

        piece.PieceEmpty();
        usePiece.Add(piece);
        htPiece[piece.myIndex] = null;
        iStageJewelEater--;

        Game.PlaySE("Eff_Ingame_028");
    }

    void    DynamiteEnd(GameObject pieceObj)
    {
    }

    /// <summary>
    /// Completes a cake: the cake cell below and the piece above are both emptied and pooled, the
    /// cake tile becomes base, and cakeCnt and strawberryCnt drop. Columns then collapse, the
    /// mission updates, and cakeAni clears when the last cake animation ends.
    /// </summary>
    void    CakeMake(GameObject pieceObj)
    {
        Piece piece = pieceObj.GetComponent<Piece>();

        int index = piece.myIndex + Game.iBoxSizeX;
        usePiece.Add(GetPiecePosition(index));
        tileArr[index].blockType = BlockType.BLOCK_BASE;
        tileArr[index].SetCoverObj();
        htPiece[index] = null;
        cakeCnt--;

        usePiece.Add(piece);
        htPiece[piece.myIndex] = null;
        strawberryCnt--;

        sortLine[piece.myIndex % Game.iBoxSizeX] = true;
        for (int i = 0; i < sortLine.Length; i++)
        {
            if (sortLine[i])
            {
                SortLinePiece(i, fDownDelay);
            }
        }

        if (!Game.bPieceMove)
        {
            StartCoroutine(CheckEmpty(fDownDelay));
        }

        pMission.SetMission( 0 );

        cakeAniCnt--;
        if (cakeAniCnt == 0)
        {
            cakeAni = false;
        }
    }

    /// <summary>
    /// Midpoint between the centres of two cells. Example on a 7-wide board with boxDrawX -300,
    /// boxDrawY 292 and a gap of 100: cells 0 and 8 give (-250, 242), the centre of that 2x2 block.
    /// </summary>
    Vector3 MaxMinCenterPosition(int indexMin, int indexMax)
    {
        float x1 = GetPositionX(indexMin % Game.iBoxSizeX);
        float y1 = GetPositionY(indexMin / Game.iBoxSizeX);

        float x2 = GetPositionX(indexMax % Game.iBoxSizeX);
        float y2 = GetPositionY(indexMax / Game.iBoxSizeX);

        float xLength = x2 - x1;
        float yLength = y1 - y2;

        return new Vector3( x1 + (xLength * 0.5f), y2 + (yLength * 0.5f));
    }

    void	BossDamageEnd()
    {
        bBossDmg = false;
    }

    /// <summary>
    /// Freezes up to 8 random plain cells to BLOCK_ICE_1. candidates only caps the count at the
    /// number of eligible cells; once frozen, a cell fails CheckBlockType, so a later random draw
    /// never freezes it twice. Settling then resumes in PIECE_MOVE.
    /// </summary>
    void BossAttack()
    {
        Piece checkPiece;

        int iOffset = 0;
        int iCount = 8;
        bBossAni = false;

        Piece piece;

        List<int> candidates = new List<int>();

        for (int i = 0; i < htPiece.Count; i++)
        {
            piece = (Piece)htPiece[i];

            if (piece == null)
                continue;

            if (CheckBlockType(tileArr[i].blockType))
                continue;

            if (piece.pieceMonster)
                continue;

            if (piece.pieceBig)
                continue;

            candidates.Add(i);
        }
        if (candidates.Count < iCount)
            iCount = candidates.Count;

        while (iCount > 0)
        {
            iOffset = UnityEngine.Random.Range(0, htPiece.Count);
            checkPiece = (Piece)htPiece[iOffset];

            if (checkPiece == null)
                continue;

            if (CheckBlockType(tileArr[iOffset].blockType))
                continue;

            if (checkPiece.pieceMonster)
                continue;

            if (checkPiece.pieceBig)
                continue;

            tileArr[iOffset].blockType = BlockType.BLOCK_ICE_1;
            tileArr[iOffset].SetCoverObj();
            iCount--;
        }

        playState = PLAY_STATE.PIECE_MOVE;
    }

    /// <summary>
    /// Same as BossAttack, but the chosen cells get the three-step BLOCK_ICE_3.
    /// </summary>
    void BossAttack2()
    {
        Piece checkPiece;

        int iOffset = 0;
        int iCount = 8;
        bBossAni = false;

        Piece piece;
        List<int> candidates = new List<int>();

        for( int i = 0; i < htPiece.Count; i ++ )
        {
            piece = (Piece)htPiece[ i ];

            if( piece == null )
                continue;

            if( CheckBlockType( tileArr[ i ].blockType ) )
                continue;

            if( piece.pieceMonster )
                continue;

            if (piece.pieceBig)
                continue;

            candidates.Add( i );
        }
        if( candidates.Count < iCount )
            iCount = candidates.Count;

        while (iCount > 0)
        {
            iOffset = UnityEngine.Random.Range(0, htPiece.Count);
            checkPiece = (Piece)htPiece[iOffset];

            if (checkPiece == null)
                continue;

            if (CheckBlockType(tileArr[iOffset].blockType))
                continue;

            if (checkPiece.pieceMonster)
                continue;

            if (checkPiece.pieceBig)
                continue;

            tileArr[iOffset].blockType = BlockType.BLOCK_ICE_3;
            tileArr[iOffset].SetCoverObj();
            iCount--;
        }

        playState = PLAY_STATE.PIECE_MOVE;
    }

    /// <summary>
    /// Turns one cell into three-step bricks. Covered or empty cells simply get the bricks, and
    /// monsters and big pieces are spared; a plain piece is emptied and set to type -1 but stays in
    /// htPiece under the bricks.
    /// </summary>
    void    SetBlockBricks(int iIndex)
    {
        Piece checkPiece = (Piece) htPiece[iIndex];

        if (CheckBlockType(tileArr[iIndex].blockType))
        {
            tileArr[iIndex].blockType = BlockType.BLOCK_BRICKS_3;
            tileArr[iIndex].SetCoverObj();
            return;
        }

        if (checkPiece == null)
        {
            tileArr[iIndex].blockType = BlockType.BLOCK_BRICKS_3;
            tileArr[iIndex].SetCoverObj();
            return;
        }

        if (checkPiece.pieceMonster)
            return;

        if (checkPiece.pieceBig)
            return;

        
        tileArr[iIndex].blockType = BlockType.BLOCK_BRICKS_3;
        tileArr[iIndex].SetCoverObj();

        checkPiece.pieceType = -1;
        checkPiece.PieceEmpty();
    }

    /// <summary>
    /// Surrounds a 2x2 boss, whose top-left cell is bossPiece.myIndex, with bricks: two cells on
    /// each side that lies inside the board. Example on a 7-wide board with the boss at 8 (column
    /// 1, row 1): left 7 and 14, right 10 and 17, top 1 and 2, bottom 22 and 23.
    /// </summary>
    void BossAttack3()
    {
        bBossAni = false;

        int mX = bossPiece.myIndex % Game.iBoxSizeX;
        int mY = bossPiece.myIndex / Game.iBoxSizeX;

        /// 좌측
        if (mX > 0)
        {
            SetBlockBricks(mX - 1 + (mY * Game.iBoxSizeX));
            SetBlockBricks(mX - 1 + ((mY + 1) * Game.iBoxSizeX));

        }

        /// 우측
        if (mX + 2 < Game.iBoxSizeX)
        {
            SetBlockBricks(mX + 2 + (mY * Game.iBoxSizeX));
            SetBlockBricks(mX + 2 + ((mY + 1) * Game.iBoxSizeX));
        }

        /// 상단
        if (mY > 0)
        {
            SetBlockBricks(mX + ((mY - 1) * Game.iBoxSizeX));
            SetBlockBricks(mX + 1 + ((mY - 1) * Game.iBoxSizeX));
        }

        if (mY + 2 < Game.iBoxSizeY)
        {
            SetBlockBricks(mX + ((mY + 2) * Game.iBoxSizeX));
            SetBlockBricks(mX + 1 + ((mY + 2) * Game.iBoxSizeX));
        }

        playState = PLAY_STATE.PIECE_MOVE;
    }

    /// <summary>
    /// Removes a defeated monster: every cell it covers is emptied and its column flagged, columns
    /// collapse with no delay, and 1000 points are added.
    /// </summary>
    void	BossEnd()
    {
        monsterCnt --;

        bBossAni = false;
        bBossDmg = false;
        usePiece.Add( bossPiece );

        if( bossPiece.pieceBig )
        {
            for( int i=0; i < bossPiece.listPos.Count; i ++ )
            {
                sortLine[ bossPiece.listPos[i] %Game.iBoxSizeX ] = true;
                htPiece[ bossPiece.listPos[i] ] = null;
            }
        }
        else
        {
            sortLine[ bossPiece.myIndex %Game.iBoxSizeX ] = true;
            htPiece[ bossPiece.myIndex ] = null;
        }
        bossPiece.PieceEmpty();

        for( int i = 0 ; i < sortLine.Length ; i ++ )
        {
            if( sortLine[i] )
            {
                SortLinePiece( i,0 );
            }
        }

        if( !Game.bPieceMove )
        {
            StartCoroutine(CheckEmpty( 0 ) );
        }

        score += 1000;
        topUi.SetScore(score);
    }



    /// 빅,몬스터,스킬발동중을 체크함
    bool	CheckSkillTarget( Piece checkPiece)
    {

        // True excludes a piece from skills and random board effects: empty, big, monster and
        // skill pieces all count.
        if (checkPiece == null)
            return true;

        /// 빅피스
        if (checkPiece.pieceBig)
            return true;

        /// 몬스터 피스
        if (checkPiece.pieceMonster)
            return true;

        /// 스킬發動 피스
        if (checkPiece.pieceSkill != PIECE_SKILL.SKILL_NOT)
            return true;

        return false;
    }


    /// <summary>
    /// Starts the bonus loop at combo 1, which scores 100 per piece.
    /// </summary>
    void	BonusTimeEffectEnd()
    {
        playState = PLAY_STATE.BONUS_TIME;
        iComboCnt = 1;
        iPieceScore = iComboCnt * 100;
        pBonus.SetBonus();
    }

    void LoadSkinSprite()
    {
        Game.tileSprite = Resources.LoadAll<Sprite>("Play/Sprite/Tile");
        Game.effectSprite = Resources.LoadAll<Sprite>("Play/Sprite/Effect");
        Game.MakeTileSpriteHashtable();
        Game.MakeEffectSpriteHashTable();
    }

    /// <summary>
    /// A retry grants 15 more seconds or 5 more turns (the add-turn popup's purchase).
    /// </summary>
    void	SuccessPuchaseRetry(Vector3 buttonPos)
    {
        // Removes the game-over effect and closes popups before returning to PLAY with gameOver
        // cleared, so Play's checks start again from a running state.
        Destroy( gameOverObj );

        Game.PopUpClose();

        if( Game.GetMissionTime() )
            Game.fPlayTime += 15;
        else
            Game.iGameTurn += 5;


        playState = PLAY_STATE.PLAY;
        gameOver = false;

        topUi.SetTurnNTime();
    }

    /// 플레이에 필요한 리소스 로딩
    void	LoadGame()
    {
        /// 게임 리소스 로딩

        if( Game.GetResourceList("Play/SkillPanel") != null)
            return;

        // Registers prefab paths with Game's resource list so the GetResourceList calls in this
        // class can find them; Start runs this first, before the skill panel and MakeTilePiece.
        // The SkillPanel entry is also the marker checked just above, so a second call returns at
        // once.
        Game.SetResourceList("Play/SkillPanel");

        Game.SetResourceList( "Play/Planet/Aries" );
        Game.SetResourceList( "Play/Planet/Libra" );
        Game.SetResourceList( "Play/Planet/Aqua" );
        Game.SetResourceList( "Play/Planet/tile01", typeof(Sprite));
        Game.SetResourceList( "Play/Planet/tile02", typeof(Sprite));
        Game.SetResourceList( "Play/FloorObj" );

        Game.SetResourceList( "Play/PieceObj" );
        Game.SetResourceList( "Play/TileObj" );

        Game.SetResourceList("Play/Effect/Combo_Circle");
        Game.SetResourceList("Play/Effect/Skill1_3_Bomb_Ch");
        Game.SetResourceList("Play/Effect/Skill2_Gun_Ch");
        Game.SetResourceList("Play/Effect/Skill1_3_Bomb_Ch");
        Game.SetResourceList("Play/Effect/Skill4_Satellite_Ch");

        Game.SetResourceList("Play/Effect/change");
        Game.SetResourceList("Play/Effect/skill_4");

        Game.SetResourceList("Play/Effect/bigtile");

        Game.SetResourceList("Play/NewPiece/Hack");
        Game.SetResourceList("Play/Effect/star");
        Game.SetResourceList("Play/NewEffect/Gameover");

        Game.SetResourceList("Play/NewEffect/Clear");
        Game.SetResourceList("Play/Number/NumberObj");

        Game.SetResourceList("Play/Effect/Obstacle_Cake_Complet");

        Game.SetResourceList("Play/NewEffect/Tile_Broken");

        Game.SetResourceList("Play/Piece/Piece_0");
        Game.SetResourceList("Play/Piece/Piece_1");
        Game.SetResourceList("Play/Piece/Piece_2");
        Game.SetResourceList("Play/Piece/Piece_3");
        Game.SetResourceList("Play/Piece/Piece_4");
        Game.SetResourceList("Play/Piece/Piece_5");
        Game.SetResourceList("Play/Piece/Piece_6");
        Game.SetResourceList("Play/Piece/Piece_7");
        Game.SetResourceList("Play/Piece/Piece_10");
        Game.SetResourceList("Play/Piece/Piece_11");
        Game.SetResourceList("Play/Piece/Piece_50");
        Game.SetResourceList("Play/Piece/Piece_51");
        Game.SetResourceList("Play/Piece/Piece_52");
        Game.SetResourceList("Play/Piece/Piece_100");

        Game.SetResourceList("Play/Effect/Rainbow_Puzzle");

        Game.SetResourceList( "Play/Effect/Chain/lightEff" );
        Game.SetResourceList("Play/Effect/Skillstar");

        Game.SetResourceList("Play/NewEffect/Skill_eff_blue");

        Game.SetResourceList("Play/Piece/Piece_12");

        Game.SetResourceList("Play/Piece/Piece_21");
        Game.SetResourceList("Play/Piece/Piece_22");
        Game.SetResourceList("Play/Piece/Piece_23");
        Game.SetResourceList("Play/Piece/Piece_24");
        Game.SetResourceList("Play/Piece/Piece_25");

        Game.SetResourceList("Play/Holmes");
        Game.SetResourceList("Play/Annie");

        Game.SetResourceList("Play/NewPiece/Piece");
        Game.SetResourceList("Play/Obstacle/Obstacle_Jewel_Eater_0");
        Game.SetResourceList("Play/Obstacle/Obstacle_Jewel_Eater_1");

        Game.SetResourceList("Play/Obstacle/Obstacle_Lockpick_0");
        Game.SetResourceList("Play/Obstacle/Obstacle_Tbox");

        Game.SetResourceList("Play/Obstacle/Obstacle_Skill_Eater");

        Game.SetResourceList("Play/NewEffect/Obstacle_Skill_Eater_4");
        Game.SetResourceList("Play/NewEffect/Obstacle_Tbox_Chain");

        Game.SetResourceList("Play/Skill_make_effe");

        Game.SetResourceList("Play/NewEffect/Obstacle_Jewel_Eater_Crush");
        Game.SetResourceList("Play/NewEffect/Obstacle_Jewel_Eater_Crush 2");

        Game.SetResourceList("Play/NewEffect/Bonus_Time");

        Game.SetResourceList("Play/Mon/Mon1");

        Game.SetResourceList("Play/NewEffect/Combo");
        Game.SetResourceList("Play/NewEffect/Rainbow_skill");
        Game.SetResourceList("Play/NewEffect/Choco_skill");

        /// 퍼즐 이펙트 (PuzzleEffectMaker) 가 만드는 이펙트
        Game.SetResourceList("Play/Boss_attack");
        Game.SetResourceList("Play/Rock_effe");
        Game.SetResourceList("Play/prison_broken");
        Game.SetResourceList("Play/DynamitePang");
        Game.SetResourceList("Play/Effect/FlareFloor");
        Game.SetResourceList("Play/EffectTest");
        Game.SetResourceList("Play/Clue_effect");
        Game.SetResourceList("Play/Monster_effe");
        Game.SetResourceList("Play/Number/PuzzleNumber");
        Game.SetResourceList("Play/Effect/BigPang");
        Game.SetResourceList("Play/Effect/FlareEff");
        Game.SetResourceList("Play/Magnifier_effect");
        Game.SetResourceList("Play/Effect/Skill_Tail");
        
        // Tile and effect sprites load after the prefab list, and the lookup tables are built from
        // them.
        LoadSkinSprite();
    }
}
