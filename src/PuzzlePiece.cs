/*
 * Drives one tile of a match puzzle board. It decodes an integer pieceData into a color, a skin,
 * and a skill or obstacle kind, builds the matching child visual object, and animates the tile's
 * movement frame by frame. Callers start a move through PieceMove, PieceReset, ChangePiece,
 * PieceSkill, PieceInhale, or PieceShuffle followed by ShuffleStart; each sets target fields and a
 * MoveType, and Update then runs MoveControl while moveCheck is set. The shared Game.iPieceMoveCnt
 * is raised when moveCheck turns on and lowered when it turns off, so while every piece keeps that
 * pairing it counts the moving pieces.
 */
using UnityEngine;
using System.Collections;

public class PuzzlePiece : MonoBehaviour
{
    /// <summary>
    /// Overlay shown for line, height and cross skills; PuzzleSkillMake plays the matching clip on
    /// it.
    /// </summary>
    public GameObject skillEffe;
    /// <summary>
    /// Active only while the piece is a clue piece (pieceData 11 to 17); hidden whenever the piece
    /// moves into a skill, inhale or crush.
    /// </summary>
    public GameObject clueTwinkle;
    public GameObject sameEffe;
    /// <summary>
    /// Holds the skill creation animation played by ChangeSkillPiece while pieceObj is hidden.
    /// </summary>
    public GameObject skillMakeObj;
    /// <summary>
    /// Fixed pool of maxLight sparkle objects created in Start and reused in a ring by Update.
    /// </summary>
    LightEff[] lightEff;
    /// <summary>
    /// Next pool slot to fire; it wraps from maxLight - 1 back to 0.
    /// </summary>
    int lightCnt = 0;
    int maxLight = 5;
    public int MakeIndex = 0;              // 만들어진 조각에게 인덱스 부여

    [System.NonSerialized] public bool bClue;
    /// <summary>
    /// Copied by DynamiteBoom into the AnimationFunc of the detached dynamite object.
    /// </summary>
    [System.NonSerialized] public int myIndex;
    /// <summary>
    /// Integer target coordinates for the current move; MOVE_GRAVITY and MOVE_WIDTH stop when
    /// myPos.y drops below movePosY.
    /// </summary>
    int movePosY = 0;
    int movePosX = 0;

    /// <summary>
    /// Selects which branch of MoveControl runs each frame; MOVE_NOT has no branch, so a piece in
    /// that state only has its position reapplied.
    /// </summary>
    private enum MoveType
    {
        MOVE_NOT = 0,
        MOVE_GRAVITY,
        MOVE_BOUNCE,
        MOVE_WIDTH,
        MOVE_SHUFFLE,
        MOVE_CHANGE,
        MOVE_SKILL,
        MOVE_INHOLE,
        MOVE_OUTHOLE,
    }

    /// <summary>
    /// Child visual object for the current kind: a normal piece, boss, monster, dynamite or jewel
    /// eater. PieceLoad creates one only when this is null.
    /// </summary>
    [System.NonSerialized]
    public GameObject pieceObj;
    [System.NonSerialized]
    public PuzzleBossHp bossHp;
    GameObject monObj;

    Animator pieceAni;

    /// <summary>
    /// Piece images and data use codes of the form base + color; SetPieceData gives the color as
    /// the last decimal digit of pieceData.
    /// </summary>
    [System.NonSerialized]
    public int selectColor;
    [System.NonSerialized]
    public int pieceData;
    [System.NonSerialized]
    public int pieceColor;
    [System.NonSerialized]
    public int pieceImage;
    MoveType moveType = MoveType.MOVE_NOT;          // 이동 타입

    /// <summary>
    /// Working copy of the local position; MoveControl edits it and writes it back to the transform
    /// each frame.
    /// </summary>
    public Vector3 myPos;
    Vector3 vecMoveStart;                           // 시작위치
    Vector3 vecTargetPos;                           // 도착위치

    [System.NonSerialized]
    public bool moveCheck = false;                  // 움직이고 있는 상태인가를 체크
    /// <summary>
    /// Seconds elapsed in the current move. MOVE_GRAVITY uses it for acceleration, and the timed
    /// moves use it as the lerp parameter.
    /// </summary>
    float moveTime = 0;                             // 움직일 시간 체크

    readonly float fDefaultSpeed = 800.0f;          // 조각 기본 낙하속도
    readonly float fAcceleration = 1500.0f;         // 조각 낙하가속도
    readonly float fWidthSpeed = 800.0f;            // 조각 좌우 이동속도
    readonly float fShuffleTime = 1.5f;              // 조각 셔플 시간설정
    readonly float fChangeTime = 0.2f;              // 조각 스와프 시간설정
    readonly float fSkillTime = 0.4f;               // 스킬 사용시
    /// <summary>
    /// Reciprocals filled in Start so the timed moves multiply instead of divide; for example 1 /
    /// 0.2 gives 5 for the swap.
    /// </summary>
    float fShuffleMul;                               // 계산 줄이기 위해서
    float fChangeMul;                               // 계산 줄이기 위해서
    float fSkillMul;                                // 계산 줄이기 위해서
    float fInhaleMul;                               // 계산 줄이기 위해서
    /// <summary>
    /// When true, Update emits sparkles and PlayPieceAni ignores every request, so it must be
    /// cleared before an animation such as Hide can play.
    /// </summary>
    public bool bEffect = false;
    float fEffect = 0;
    [System.NonSerialized]
    public bool bMonster = false;
    /// <summary>
    /// 1, 2 or 3, set from pieceData 21, 26 or 27. It picks the "monster" sprite, and MonsterBroken
    /// uses it to decide whether a hit destroys the monster.
    /// </summary>
    int iMonsterType;
    [System.NonSerialized]
    public bool bDynamite = false;
    [System.NonSerialized]
    public float moveEndTime = 0;
    [System.NonSerialized]
    public PIECE_SKILL pieceSkill = PIECE_SKILL.SKILL_NOT;
    [System.NonSerialized]
    public bool useSkill = false;
    [System.NonSerialized]
    public bool changeSkill = false;
    [System.NonSerialized]
    public bool bJewelEater;
    [System.NonSerialized]
    public int iJewelEaterType;
    [System.NonSerialized]
    public bool bBoss = false;
    [System.NonSerialized]
    public int iBossType;
    [System.NonSerialized]
    public bool bSkillMakeEff = false;          // 스킬이 생성될 때 체크

    [System.NonSerialized]
    public int iRockIdx;
    readonly float fInhale = 1.1f;               // 빨아들이는 시간
    int iDelayCnt = 0;

    /// <summary>
    /// Computes the lerp reciprocals, records the starting position, and builds the sparkle pool
    /// parented to this piece with every entry inactive.
    /// </summary>
    void Start()
    {
        fShuffleMul = 1.0f / fShuffleTime;
        fSkillMul = 1.0f / fSkillTime;
        fChangeMul = 1.0f / fChangeTime;
        fInhaleMul = 1.0f / fInhale;

        bSkillMakeEff = false;
        moveCheck = false;
        myPos = transform.localPosition;

        lightEff = new LightEff[maxLight];

        for (int i = 0; i < maxLight; i++)
        {
            lightEff[i] = ((GameObject)GameObject.Instantiate(Game.GetResourceList("Play/lightEff"))).GetComponent<LightEff>();
            lightEff[i].gameObject.SetActive(false);
            lightEff[i].transform.parent = transform;
        }
    }

    /// <summary>
    /// Runs the sparkle emitter and then the movement step; nothing moves unless one of the move
    /// methods has set moveCheck.
    /// </summary>
    void Update()
    {
        if (bEffect == true)
        {
            float fEffectTime = 0.2f; // 이펙트 주기
            float fSpeed = 60.0f;
            fEffect += Time.deltaTime;
            // Fires at most one sparkle per 0.2 s period; the timer restarts at 0 rather than
            // carrying over the excess.
            if (fEffect > fEffectTime)
            {
                fEffect = 0;
                lightEff[lightCnt].gameObject.SetActive(true);
                lightEff[lightCnt].fCurPosX = 0;
                lightEff[lightCnt].fCurPosY = 0;
                // Each sparkle starts at the piece centre with a random velocity whose components
                // each fall in the range -60 to 60.
                lightEff[lightCnt].fSpeedX = Random.Range(-fSpeed, fSpeed);
                lightEff[lightCnt].fSpeedY = Random.Range(-fSpeed, fSpeed);
                lightEff[lightCnt].SetStart();
                if (lightCnt < maxLight - 1)
                {
                    lightCnt++;
                }
                else
                {
                    lightCnt = 0;
                }
            }
        }

        if (moveCheck == true)
        {
            MoveControl();
        }
    }

    /// <summary>
    /// Returns the piece to a neutral state with no flags, no movement and no skill. It does not
    /// touch pieceObj, the move counter or pieceData.
    /// </summary>
    public void PieceReset()
    {
        skillMakeObj.SetActive(false);
        skillEffe.SetActive(false);
        clueTwinkle.SetActive(false);
        sameEffe.SetActive(false);

        bClue = false;
        moveCheck = false;
        bEffect = false;
        bMonster = false;
        bDynamite = false;
        useSkill = false;
        changeSkill = false;
        bJewelEater = false;
        bBoss = false;
        bSkillMakeEff = false;

        movePosY = 0;
        movePosX = 0;
        moveType = MoveType.MOVE_NOT;
        pieceSkill = PIECE_SKILL.SKILL_NOT;
    }

    #region Piece Move
    /// <summary>
    /// Advances the active move by one frame, finishes it when its end condition is met, and writes
    /// myPos to the transform.
    /// </summary>
    void MoveControl()
    {
        float moveSpeed = 0.0f;

        if (bMonster == true)
        {
            print("MoveControl bMonster");
        }

        switch (moveType)
        {
            case MoveType.MOVE_GRAVITY:     // 위에서 낙하
                // Speed grows linearly with time in the fall: after 0.5 s the rate is 800 + 1500 *
                // 0.5 = 1550 units per second, or about 25 units in a 16 ms frame.
                moveSpeed = Time.deltaTime * (fDefaultSpeed + (fAcceleration * moveTime));
                myPos.y -= moveSpeed;
                moveTime += Time.deltaTime;

                // Overshooting the row is clamped back to it, so the piece never ends below its
                // target.
                if (myPos.y < movePosY)
                {
                    myPos.y = movePosY;
                    // Jewel eaters and dynamite hand the landing to Game.pCtl and keep moveCheck
                    // set; JewelEaterCrush and DynamiteDown later clear it and lower the counter.
                    if (bJewelEater == true)
                    {
                        Game.pCtl.SendMessage("JewelEaterEnd", gameObject);
                    }
                    else if (bDynamite == true)
                    {
                        Game.pCtl.SendMessage("DynamiteEnd", gameObject);
                    }
                    else
                    {
                        PlayPieceAni("Bounce_2");
                        Game.iPieceMoveCnt--;
                        moveCheck = false;
                    }

                    // Clearing the move type also stops further movement for the jewel eater and
                    // dynamite cases, whose moveCheck is still true.
                    moveType = MoveType.MOVE_NOT;
                }
                break;
            case MoveType.MOVE_CHANGE:      // 위치 변경(스와프)
                moveTime += Time.deltaTime;
                if (moveTime < fChangeTime)
                {
                    // The lerp parameter is moveTime * 5, so at 0.1 s into the 0.2 s swap the
                    // piece is halfway.
                    myPos = Vector3.Lerp(vecMoveStart, vecTargetPos, moveTime * fChangeMul);
                }
                else
                {
                    moveCheck = false;
                    Game.iPieceMoveCnt--;
                    moveType = MoveType.MOVE_NOT;
                    // Snaps exactly onto the target, because the last partial frame stops short of
                    // t = 1.
                    myPos = Vector3.Lerp(vecMoveStart, vecTargetPos, 1.0f);
                }
                break;
            case MoveType.MOVE_WIDTH:       // 좌우로 이동
                // Moves at a constant 800 units per second with no acceleration. Each frame the x
                // offset and the downward y step are the same amount, so the path is diagonal
                // until x reaches its column, then straight down.
                moveSpeed = Time.deltaTime * fWidthSpeed;

                // The x step is clamped on either side so the piece stops exactly on movePosX and
                // does not oscillate around it.
                if (myPos.x != movePosX)
                {
                    if (myPos.x < movePosX)
                    {
                        myPos.x += moveSpeed;
                        if (myPos.x > movePosX)
                        {
                            myPos.x = movePosX;
                        }
                    }
                    else
                    {
                        myPos.x -= moveSpeed;
                        if (myPos.x < movePosX)
                        {
                            myPos.x = movePosX;
                        }
                    }
                }

                myPos.y -= moveSpeed;

                if (myPos.y < movePosY)
                {
                    myPos.y = movePosY;

                    if (bJewelEater == true)
                    {
                        Game.pCtl.SendMessage("JewelEaterEnd", gameObject);
                    }
                    else if (bDynamite == true)
                    {
                        Game.pCtl.SendMessage("DynamiteEnd", gameObject);
                    }
                    else
                    {
                        PlayPieceAni("Bounce_2");
                        Game.iPieceMoveCnt--;
                        moveCheck = false;
                    }

                    moveType = MoveType.MOVE_NOT;
                }
                break;
            case MoveType.MOVE_SHUFFLE:     // 셔플
                moveTime += Time.deltaTime;
                if (moveTime < fShuffleTime)
                {
                    // Shuffle uses the same lerp as the swap, spread over 1.5 s.
                    myPos = Vector3.Lerp(vecMoveStart, vecTargetPos, moveTime * fShuffleMul);
                }
                else
                {
                    moveCheck = false;
                    Game.iPieceMoveCnt--;
                    myPos = Vector3.Lerp(vecMoveStart, vecTargetPos, 1.0f);
                    moveType = MoveType.MOVE_NOT;
                }
                break;
            case MoveType.MOVE_SKILL:       // 스킬사용시 움직이는 애니메이션
                moveTime += Time.deltaTime;
                if (moveTime < fSkillTime)
                {
                    myPos = Vector3.Lerp(vecMoveStart, vecTargetPos, moveTime * fSkillMul);
                }
                else
                {
                    moveCheck = false;
                    Game.iPieceMoveCnt--;
                    myPos = Vector3.Lerp(vecMoveStart, vecTargetPos, 1.0f);
                    moveType = MoveType.MOVE_NOT;
                }
                break;
            // First of two phases. The piece is drawn into the hole over 1.1 s, then sent back to
            // where it started as a 9-piece skill of the same color.
            case MoveType.MOVE_INHOLE:          // 구멍으로 빨려들어갈 때
                moveTime += Time.deltaTime;
                if (moveTime < fInhale)
                {
                    myPos = Vector3.Lerp(vecMoveStart, vecTargetPos, moveTime * fInhaleMul);
                }
                else
                {
                    myPos = Vector3.Lerp(vecMoveStart, vecTargetPos, 1.0f);
                    // Swaps the endpoints so the outhole phase lerps from the hole back to the
                    // original position. moveCheck and the counter stay untouched across the two
                    // phases.
                    vecTargetPos = vecMoveStart;
                    vecMoveStart = myPos;
                    moveType = MoveType.MOVE_OUTHOLE;
                    moveTime = 0;
                    bClue = false;
                    // For color 4 this gives image 304 and data 804, the same pair SetPieceData
                    // produces for an 800-series code.
                    pieceImage = 300 + pieceColor;
                    pieceData = 800 + pieceColor;
                    pieceSkill = PIECE_SKILL.SKILL_9PIECE;
                    SetPieceSkin();
                    PlayPieceAni("Outhale");
                }
                break;
            case MoveType.MOVE_OUTHOLE:         // 구멍에서 나올 때
                moveTime += Time.deltaTime;
                if (moveTime < fInhale)
                {
                    myPos = Vector3.Lerp(vecMoveStart, vecTargetPos, moveTime * fInhaleMul);
                }
                else
                {
                    // End of the round trip: the counter is lowered once for the whole inhale and
                    // outhale sequence, and bEffect starts the sparkle emitter.
                    moveCheck = false;
                    Game.iPieceMoveCnt--;
                    myPos = Vector3.Lerp(vecMoveStart, vecTargetPos, 1.0f);
                    bEffect = true;
                }
                break;
        }

        // Applied every frame, including on the frame a move finishes, so the snapped end position
        // is always shown.
        transform.localPosition = myPos;

        if (moveCheck == false)
        {
            moveEndTime = Time.time;
        }
    }
    #endregion

    #region Piece Data load
    /// <summary>
    /// Maps pieceData to pieceColor, pieceImage, pieceSkill and the obstacle flags. bBoss is not
    /// cleared here; only the parameterless PieceReset clears it.
    /// </summary>
    void SetPieceData()
    {
        pieceSkill = PIECE_SKILL.SKILL_NOT;
        bClue = false;
        bMonster = false;
        bDynamite = false;
        bJewelEater = false;

        // The color is the last decimal digit: 1403 gives 3, 305 gives 5 and 1000 gives 0.
        pieceColor = pieceData % 10;

        if (pieceColor == 0 && pieceData < 10)
        {
            print("SetPieceData pieceColor = " + pieceColor);
        }

        switch (pieceData)
        {
            // Clue pieces use their own code as the image and turn the twinkle overlay on.
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
                pieceImage = pieceData;
                bClue = true;
                clueTwinkle.SetActive(true);
                break;
            // Destroys any existing visual so PieceLoad's null check builds the dynamite object
            // instead of reusing the old one.
            case 20:
                if (pieceObj != null)
                {
                    Destroy(pieceObj);
                    pieceObj = null;
                }

                bDynamite = true;
                break;
            case 21:
                iMonsterType = 1;
                bMonster = true;
                break;
            case 22:
                bJewelEater = true;
                iJewelEaterType = 0;
                break;
            case 23:
                bJewelEater = true;
                iJewelEaterType = 1;
                break;
            case 24:
                bBoss = true;
                iBossType = 0;
                break;
            case 25:
                bBoss = true;
                iBossType = 0;
                break;
            case 26:
                iMonsterType = 2;
                bMonster = true;
                break;
            case 27:
                iMonsterType = 3;
                bMonster = true;
                break;
            // Leaves pieceImage as whatever it was before.
            case 99:
                break;
            case 101:
            case 102:
            case 103:
            case 104:
            case 105:
            case 106:
            case 107:
                pieceImage = pieceData;
                pieceSkill = PIECE_SKILL.SKILL_LINE_WIDTH;
                break;
            case 201:
            case 202:
            case 203:
            case 204:
            case 205:
            case 206:
            case 207:
                pieceImage = pieceData;
                pieceSkill = PIECE_SKILL.SKILL_LINE_HEIGHT;
                break;
            case 301:
            case 302:
            case 303:
            case 304:
            case 305:
            case 306:
            case 307:
                // Double 9-piece shares the 300 + color image with the other area skills. For 305
                // the image is 305 and the skill is SKILL_9PIECE_DOUBLE.
                pieceImage = 300 + pieceColor;
                pieceSkill = PIECE_SKILL.SKILL_9PIECE_DOUBLE;
                break;
            case 401:
            case 402:
            case 403:
            case 404:
            case 405:
            case 406:
            case 407:
                pieceImage = pieceData;
                pieceSkill = PIECE_SKILL.SKILL_CROSS;
                break;
            case 500:
            case 501:
            case 502:
            case 503:
            case 504:
            case 505:
            case 506:
            case 507:
                pieceImage = pieceData;
                // Color bombs are forced to color 0 after the image has already been set from the
                // full code.
                pieceColor = 0;
                pieceSkill = PIECE_SKILL.SKILL_COLOR;
                break;
            case 600:
            case 601:
            case 602:
            case 603:
            case 604:
            case 605:
            case 606:
            case 607:
                pieceImage = 300 + pieceColor;
                pieceSkill = PIECE_SKILL.SKILL_25PIECE;
                break;
            case 700:
            case 701:
            case 702:
            case 703:
            case 704:
            case 705:
            case 706:
            case 707:
                pieceImage = 300 + pieceColor;
                pieceSkill = PIECE_SKILL.SKILL_25PIECE_DOUBLE;
                break;
            case 800:
            case 801:
            case 802:
            case 803:
            case 804:
            case 805:
            case 806:
            case 807:
                pieceImage = 300 + pieceColor;
                pieceSkill = PIECE_SKILL.SKILL_9PIECE;
                break;
            case 900:
            case 901:
            case 902:
            case 903:
            case 904:
            case 905:
            case 906:
            case 907:
                // All color-combination skills, like SKILL_ALL, share image 500 whatever their
                // color digit.
                pieceImage = 500;
                pieceSkill = PIECE_SKILL.SKILL_WIDTH_COLOR;
                break;
            case 1000:
                pieceImage = 500;
                pieceSkill = PIECE_SKILL.SKILL_ALL;
                break;
            case 1100:
            case 1101:
            case 1102:
            case 1103:
            case 1104:
            case 1105:
            case 1106:
            case 1107:
                pieceImage = 500;
                pieceSkill = PIECE_SKILL.SKILL_HEIGHT_COLOR;
                break;
            case 1200:
            case 1201:
            case 1202:
            case 1203:
            case 1204:
            case 1205:
            case 1206:
            case 1207:
                pieceImage = 300 + pieceColor;
                pieceSkill = PIECE_SKILL.SKILL_3LINE_CROSS;
                break;
            case 1300:
            case 1301:
            case 1302:
            case 1303:
            case 1304:
            case 1305:
            case 1306:
            case 1307:
                pieceImage = 500;
                pieceSkill = PIECE_SKILL.SKILL_9PIECE_COLOR;
                break;
            case 1400:
            case 1401:
            case 1402:
            case 1403:
            case 1404:
            case 1405:
            case 1406:
            case 1407:
                // Magnifiers use the 600 range for images, so 1403 shows image 603.
                pieceImage = 600 + pieceColor;
                pieceSkill = PIECE_SKILL.SKILL_MAGNIFIER;
                break;
            default:
                // Also covers plain colored pieces: data 3 gives color 3 and image 3.
                pieceImage = pieceData;
                break;
        }
    }

    /// <summary>
    /// Builds the boss visual offset by (43, -43) from the piece origin and attaches a health bar
    /// starting at 100 of 100. It also raises Game.iBossCount.
    /// </summary>
    void BossLoad()
    {
        pieceObj = ((GameObject)GameObject.Instantiate(Game.GetResourceList("Play/Boss")));
        pieceObj.transform.parent = transform;
        pieceObj.transform.localPosition = new Vector3(43.0f, -43.0f);
        pieceAni = pieceObj.GetComponent<Animator>();
        Game.iBossCount++;

        bossHp = ((GameObject)GameObject.Instantiate(Game.GetResourceList("Play/BossHp"))).GetComponent<PuzzleBossHp>();
        bossHp.transform.parent = pieceObj.transform;
        bossHp.transform.localPosition = new Vector3(0.0f, 0.0f);
        bossHp.iBossCurHp = 100;
        bossHp.iBossMaxHp = 100;
    }

    /// <summary>
    /// Builds the animated monster and gives every SpriteRenderer under it, inactive ones included,
    /// the sprite for the current iMonsterType.
    /// </summary>
    void MonsterLoad()
    {
        pieceObj = ((GameObject)GameObject.Instantiate(Game.GetResourceList("Play/Monster_Ani")));

        SpriteRenderer[] targetAry = pieceObj.GetComponentsInChildren<SpriteRenderer>(true);
        Sprite targetSp = Game.GetObstacleSprite("monster" + iMonsterType);
        for (int i = 0; i < targetAry.Length; i++)
        {
            targetAry[i].sprite = targetSp;
        }

        pieceObj.transform.parent = transform;
        pieceObj.transform.localPosition = new Vector3(0.0f, 0.0f);
        // Points the animation helper back at this piece's GameObject.
        pieceObj.GetComponent<AnimationFunc>().targetObj = gameObject;
        pieceAni = pieceObj.GetComponent<Animator>();

        Game.iMonsterCount++;
    }

    void DynamiteLoad()
    {
        pieceObj = ((GameObject)GameObject.Instantiate(Game.GetResourceList("Play/DynamiteObj")));
        pieceObj.transform.parent = transform;
        pieceObj.transform.localPosition = new Vector3(0.0f, 0.0f);
        pieceAni = pieceObj.GetComponent<Animator>();

        Game.iDynamiteCount++;
    }

    /// <summary>
    /// Loads the jewel eater prefab for iJewelEaterType 0 or 1. Its animator starts disabled, and
    /// PlayObstacleAni enables it again.
    /// </summary>
    void JewelEaterLoad()
    {
        string resourceString = "Play/Obstacle/Obstacle_Jewel_Eater_" + iJewelEaterType;

        pieceObj = ((GameObject)GameObject.Instantiate(Game.GetResourceList(resourceString)));
        pieceObj.transform.parent = transform;
        pieceObj.transform.localPosition = new Vector3(0.0f, 0.0f);
        pieceObj.GetComponent<AnimationFunc>().targetObj = gameObject;
        pieceAni = pieceObj.GetComponent<Animator>();
        pieceAni.enabled = false;

        Game.iJewelEaterCount++;
    }

    // 피스 타입을 체크하여 그에 맞는 이미지를 표시하게 해준다
    void SetPieceSkin()
    {
        // The true argument includes inactive children. Renderers with no sprite are skipped, each
        // other one gets the sprite looked up by pieceImage and its own object name, and every
        // renderer after the first in the array is disabled.
        SpriteRenderer[] spriteAry = pieceObj.GetComponentsInChildren<SpriteRenderer>(true);
        for (int i = 0; i < spriteAry.Length; i++)
        {
            if (spriteAry[i].sprite == null) continue;
            spriteAry[i].sprite = Game.GetPieceSprite(pieceImage, spriteAry[i].gameObject.name);
            if (i > 0)
            {
                spriteAry[i].enabled = false;
            }
        }
    }
    #endregion

    #region Piece Load

    /// <summary>
    /// Gives the piece a fresh global creation index, hides every effect overlay, decodes pieceData
    /// and, if needed, creates the visual for its kind. It also resets moveType to MOVE_NOT, so a
    /// caller that is mid-move must restore it.
    /// </summary>
    public void PieceLoad()
    {
        moveType = MoveType.MOVE_NOT;
        MakeIndex = Game.iPieceMakeIndex;
        Game.iPieceMakeIndex++;

        skillMakeObj.SetActive(false);
        skillEffe.SetActive(false);
        clueTwinkle.SetActive(false);
        sameEffe.SetActive(false);

        // An empty cell returns before decoding, so flags and pieceObj keep their previous values.
        if (pieceData == -1)        // 조각의 데이터가 없는 데이터
        {
            pieceSkill = PIECE_SKILL.SKILL_NOT;
            return;
        }

        SetPieceData();

        // Object 처음생성시 한번
        if (pieceObj == null)
        {
            // When several flags could be set, the order boss, monster, dynamite, jewel eater
            // decides which prefab is built. An existing pieceObj is kept and not rebuilt here.
            if (bBoss == true)
            {
                BossLoad();
            }
            else if (bMonster == true)
            {
                MonsterLoad();
            }
            else if (bDynamite == true)
            {
                DynamiteLoad();
            }
            else if (bJewelEater == true)
            {
                JewelEaterLoad();
            }
            else
            {
                pieceObj = ((GameObject)GameObject.Instantiate(Game.GetResourceList("Play/HMPieceObj")));
                pieceObj.transform.parent = transform;
                pieceObj.transform.localPosition = new Vector3(0.0f, 0.0f);
            }
        }

        // Obstacle kinds keep their own animator state and get no skin or Cancel clip.
        if (bBoss == true)
            return;

        if (bMonster == true)
            return;

        if (bDynamite == true)
            return;

        if (bJewelEater == true)
            return;

        pieceObj.SetActive(true);
        pieceAni = pieceObj.GetComponent<Animator>();

        SetPieceSkin();
        // Cancel puts a normal piece into its unselected resting animation.
        PlayPieceAni("Cancel");
    }

    // Animation
    public void PlayPieceAni(string strAniName)
    {
        // Silently ignored for obstacles, for a piece showing the sparkle effect, or before any
        // animator is assigned.
        if (bBoss == true) return;
        if (bEffect == true) return;
        if (pieceAni == null) return;
        if (bDynamite == true) return;
        if (bMonster == true) return;
        if (bJewelEater == true) return;

        pieceAni.enabled = true;
        // Layer -1 with normalized time 0 restarts the named state from its beginning.
        pieceAni.Play(strAniName, -1, 0.0f);
    }

    /// <summary>
    /// Unlike PlayPieceAni, it has no guards, so pieceAni must already be set; the result is always
    /// true.
    /// </summary>
    public bool PlayObstacleAni(string strAniName)
    {
        pieceAni.enabled = true;
        pieceAni.Play(strAniName, -1, 0.0f);

        return true;
    }

    /// <summary>
    /// Replaces the current visual with a monster: 21 gives type 1, and any other value gives data
    /// 27 and type 3. It then starts the creation clip and raises Game.iMonsterAni.
    /// </summary>
    public void ChangeMonster(int makeMonster)
    {
        // Nulling the field after Destroy makes PieceLoad create the monster prefab instead of
        // reusing the old object.
        Destroy(pieceObj);
        pieceObj = null;
        if (makeMonster == 21)
            pieceData = 21;
        else
            pieceData = 27;
        PieceLoad();
        pieceAni.enabled = true;
        pieceAni.Play("Mostet_creation", -1, 0.0f);
        Game.iMonsterAni++;
    }

    /// <summary>
    /// Switches the monster to its standing loop and undoes the Game.iMonsterAni increment made by
    /// ChangeMonster.
    /// </summary>
    void MonsterCreation()
    {
        pieceAni.Play("Mostet_stand", -1, 0.0f);
        Game.iMonsterAni--;
    }

    public void PieceDuldul()
    {
        PlayPieceAni("duldul");
    }

    /// <summary>
    /// Starts the two-phase hole move toward (moveX, moveY). The counter is raised only if the
    /// piece was not already moving, and a clue piece also spawns its clue effect.
    /// </summary>
    public void PieceInhale(int moveX, int moveY)
    {
        sameEffe.SetActive(false);
        skillEffe.SetActive(false);
        clueTwinkle.SetActive(false);

        movePosX = moveX;
        movePosY = moveY;
        moveTime = 0.0f;
        vecMoveStart = myPos = transform.localPosition;
        vecTargetPos = new Vector3(movePosX, movePosY);
        moveType = MoveType.MOVE_INHOLE;
        PlayPieceAni("Inhale");

        if (moveCheck == false)
        {
            Game.iPieceMoveCnt++;
            moveCheck = true;
        }

        Game.bPieceMove = true;

        if (bClue == true)
        {
            Game.puzEffMaker.MakeClueEffect(this);
        }
    }

    /// <summary>
    /// Balances the move counter left raised by the jewel eater's landing, then removes its visual.
    /// </summary>
    public void JewelEaterCrush()
    {
        if (moveCheck == true)
        {
            moveCheck = false;
            Game.iPieceMoveCnt--;
        }

        Destroy(pieceObj);
        pieceObj = null;
    }

    /// <summary>
    /// Plays the dynamite end clip, then reparents the visual to Game.pCtl and drops the reference.
    /// The clip then runs outside this piece, and a later PieceLoad builds a new object.
    /// </summary>
    public void DynamiteDown()
    {
        if (moveCheck == true)
        {
            moveCheck = false;
            Game.iPieceMoveCnt--;
        }

        pieceAni.Play("Dynamite_end", -1, 0.0f);
        pieceObj.transform.parent = Game.pCtl.transform;
        pieceObj = null;
    }

    /// <summary>
    /// The parameter moveType shadows the field, so the switch tests the dynamite direction and the
    /// piece's own move type is untouched.
    /// </summary>
    public void DynamiteBoom(int setIdx, DynamiteMove moveType)
    {
        pieceObj.GetComponent<AnimationFunc>().param1 = myIndex;
        // Stores the index passed by the caller for later use by whatever reads iRockIdx.
        iRockIdx = setIdx;
        switch (moveType)
        {
            case DynamiteMove.DYNAMITE_DOWN:
                pieceAni.Play("Dynamite_down", -1, 0.0f);
                break;
            case DynamiteMove.DYNAMITE_UP:
                pieceAni.Play("Dynamite_up", -1, 0.0f);
                break;
            case DynamiteMove.DYNAMITE_LEFT:
                pieceAni.Play("Dynamite_left", -1, 0.0f);
                break;
            case DynamiteMove.DYNAMITE_RIGHT:
                pieceAni.Play("Dynamite_right", -1, 0.0f);
                break;
        }

        pieceObj.transform.parent = Game.pCtl.transform;
        pieceObj = null;
    }

    /// <summary>
    /// Only prepares a shuffle: it sets the endpoints and type but not moveCheck or the counter.
    /// ShuffleStart must be called afterwards to begin moving.
    /// </summary>
    public void PieceShuffle(int moveX, int moveY)
    {
        if (bMonster == true)
        {
            print("bMonster");
        }

        movePosX = moveX;
        movePosY = moveY;
        moveTime = 0.0f;
        vecMoveStart = myPos = transform.localPosition;
        vecTargetPos = new Vector3(movePosX, movePosY);
        Game.bPieceMove = true;
        moveType = MoveType.MOVE_SHUFFLE;
    }

    public void ShuffleStart()
    {
        // Starts only a prepared shuffle, and raises the counter only if the piece was idle, so
        // repeated calls do not count it twice.
        if (moveType == MoveType.MOVE_SHUFFLE && moveCheck == false)
        {
            moveCheck = true;
            Game.iPieceMoveCnt++;
        }
    }

    /// <summary>
    /// Places the piece instantly with a fixed depth of 10 and no movement or counter change.
    /// </summary>
    public void SetPiecePosition(int posX, int posY)
    {
        myPos.x = posX;
        myPos.y = posY;
        myPos.z = 10.0f;
        this.transform.localPosition = myPos;
    }

    /// <summary>
    /// Starts a 0.2 s swap toward vecChange. The coordinates are truncated to int first, so 120.7
    /// becomes 120.
    /// </summary>
    public void ChangePiece(Vector3 vecChange)
    {
        movePosX = (int)vecChange.x;
        movePosY = (int)vecChange.y;
        moveTime = 0.0f;
        vecMoveStart = myPos = transform.localPosition;
        vecTargetPos = new Vector3(movePosX, movePosY);

        if (moveCheck == false)
        {
            Game.iPieceMoveCnt++;
            moveCheck = true;
        }

        Game.bPieceMove = true;
        moveType = MoveType.MOVE_CHANGE;
    }

    public void SelectPiece()
    {
        PlayPieceAni("Click");
    }

    public void NotSelectPiece()
    {
        PlayPieceAni("Cancel");
    }

    /// <summary>
    /// Ends any move in progress, balancing the counter, and plays Hide. bEffect is cleared first
    /// because PlayPieceAni would otherwise ignore the clip.
    /// </summary>
    public void PieceCrush()
    {
        if (moveCheck == true)
        {
            Game.iPieceMoveCnt--;
            moveCheck = false;
            moveType = MoveType.MOVE_NOT;
        }
        sameEffe.SetActive(false);
        skillEffe.SetActive(false);
        clueTwinkle.SetActive(false);
        bEffect = false;
        PlayPieceAni("Hide");
        if (bClue == true)
        {
            Game.puzEffMaker.MakeClueEffect(this);
        }
    }

    /// <summary>
    /// Same visual result as PieceCrush, but any move in progress keeps running and the counter
    /// stays raised.
    /// </summary>
    public void PieceHide()
    {
        if (moveCheck == true)
        {
            print("PieceHide");
        }
        
        sameEffe.SetActive(false);
        skillEffe.SetActive(false);
        clueTwinkle.SetActive(false);
        bEffect = false;
        PlayPieceAni("Hide");
        if (bClue == true)
        {
            Game.puzEffMaker.MakeClueEffect(this);
        }
    }

    /// <summary>
    /// Starts a 0.4 s skill move toward vecMove with the Skill clip, after hiding the overlays. A
    /// clue piece also spawns its clue effect.
    /// </summary>
    public void PieceSkill(Vector3 vecMove)
    {
        sameEffe.SetActive(false);
        skillEffe.SetActive(false);
        clueTwinkle.SetActive(false);

        movePosX = (int)vecMove.x;
        movePosY = (int)vecMove.y;
        moveTime = 0.0f;
        vecMoveStart = myPos = transform.localPosition;
        vecTargetPos = new Vector3(movePosX, movePosY);

        if (moveCheck == false)
        {
            Game.iPieceMoveCnt++;
            moveCheck = true;
        }

        Game.bPieceMove = true;
        moveType = MoveType.MOVE_SKILL;
        PlayPieceAni("Skill");

        if (bClue == true)
        {
            Game.puzEffMaker.MakeClueEffect(this);
        }
    }

    /// <summary>
    /// Hides the overlays and starts the sparkle emitter. From then on PlayPieceAni ignores
    /// requests until bEffect is cleared.
    /// </summary>
    public void SkillPiece()
    {
        skillEffe.SetActive(false);
        clueTwinkle.SetActive(false);
        sameEffe.SetActive(false);
        bEffect = true;
    }

    /// <summary>
    /// A delay of exactly 0 resets in the same frame; any other value waits in a coroutine first.
    /// </summary>
    public void PieceReset(int posX, int posY, int moveY, float delayTime)
    {
        if (delayTime == 0.0f)
        {
            PieceReset(posX, posY, moveY);
        }
        else
        {
            StartCoroutine(PieceResetDelay(posX, posY, moveY, delayTime));
        }
    }

    /// <summary>
    /// Reloads the piece from pieceData, puts it at (posX, posY) and starts a straight fall to row
    /// moveY in its current column. pieceSkill is cleared after loading, so the skin set by
    /// PieceLoad stays but the skill does not.
    /// </summary>
    private void PieceReset(int posX, int posY, int moveY)
    {
        PieceLoad();
        myPos.x = posX;
        myPos.y = posY;
        transform.localPosition = myPos;
        movePosY = moveY;
        movePosX = (int)transform.localPosition.x;

        if (moveCheck == false)
        {
            Game.iPieceMoveCnt++;
            moveCheck = true;
        }

        Game.bPieceMove = true;
        bEffect = false;
        moveTime = 0.0f;
        moveType = MoveType.MOVE_GRAVITY;

        pieceSkill = PIECE_SKILL.SKILL_NOT;
    }

    IEnumerator PieceResetDelay(int posX, int posY, int moveY, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        PieceReset(posX, posY, moveY);
    }

    /// <summary>
    /// Starts a diagonal MOVE_WIDTH slide toward (moveX, moveY), raising the counter only if the
    /// piece was idle.
    /// </summary>
    public void PieceMove(int moveX, int moveY)
    {
        movePosX = moveX;
        movePosY = moveY;
        moveTime = 0.0f;
        myPos = transform.localPosition;

        if (moveCheck == false)
        {
            Game.iPieceMoveCnt++;
            moveCheck = true;
        }

        Game.bPieceMove = true;
        moveType = MoveType.MOVE_WIDTH;
    }

    /// <summary>
    /// Starts an accelerating fall to row moveY, keeping the current column.
    /// </summary>
    public void PieceMove(int moveY, float delayTime)
    {
        movePosY = moveY;
        myPos = transform.localPosition;

        if (moveCheck == false)
        {
            Game.iPieceMoveCnt++;
            moveCheck = true;
        }

        Game.bPieceMove = true;
        movePosX = (int)transform.localPosition.x;
        moveTime = 0.0f;
        moveType = MoveType.MOVE_GRAVITY;
    }


    /// <summary>
    /// Turns this piece into a skill piece of its current color by rewriting pieceData as base +
    /// color and reloading it. For color 4 and SKILL_CROSS the data becomes 404. Unknown skills
    /// give 1000.
    /// </summary>
    public void ChangeSkillPiece(PIECE_SKILL skillType)
    {
        if (bSkillMakeEff == true) return;

        switch (skillType)
        {
            case PIECE_SKILL.SKILL_NOT:
                pieceData = pieceColor;
                break;
            case PIECE_SKILL.SKILL_LINE_WIDTH:
                pieceData = 100 + pieceColor;
                break;
            case PIECE_SKILL.SKILL_LINE_HEIGHT:
                pieceData = 200 + pieceColor;
                break;
            case PIECE_SKILL.SKILL_9PIECE:
                pieceData = 800 + pieceColor;
                break;
            case PIECE_SKILL.SKILL_9PIECE_DOUBLE:
                pieceData = 300 + pieceColor;
                break;
            case PIECE_SKILL.SKILL_25PIECE:
                pieceData = 600 + pieceColor;
                break;
            case PIECE_SKILL.SKILL_25PIECE_DOUBLE:
                pieceData = 700 + pieceColor;
                break;
            case PIECE_SKILL.SKILL_CROSS:
                pieceData = 400 + pieceColor;
                break;
            case PIECE_SKILL.SKILL_COLOR:
                pieceData = 500 + pieceColor;
                break;
            case PIECE_SKILL.SKILL_WIDTH_COLOR:
                pieceData = 900 + pieceColor;
                break;
            case PIECE_SKILL.SKILL_HEIGHT_COLOR:
                pieceData = 1100 + pieceColor;
                break;
            case PIECE_SKILL.SKILL_3LINE_CROSS:
                pieceData = 1200 + pieceColor;
                break;
            case PIECE_SKILL.SKILL_9PIECE_COLOR:
                pieceData = 1300 + pieceColor;
                break;
            case PIECE_SKILL.SKILL_MAGNIFIER:
                pieceData = 1400 + pieceColor;
                break;
            default:
                pieceData = 1000;
                break;
        }

        bEffect = false;
        useSkill = false;
        changeSkill = true;

        // Runs before PieceLoad because SetPieceData clears bClue, and the codes built above never
        // fall in the clue range 11 to 17.
        if (bClue == true)
        {
            Game.puzEffMaker.MakeClueEffect(this);
        }

        // PieceLoad forces MOVE_NOT, which would leave a moving piece with moveCheck set but no
        // branch to finish its move; the saved type is restored afterwards.
        if (moveCheck == true)
        {
            MoveType tempType = moveType;
            PieceLoad();
            moveType = tempType;
        }
        else
        {
            PieceLoad();
        }

        // The new visual stays hidden while the skill creation clip plays; PuzzleSkillMake shows
        // it again.
        pieceObj.SetActive(false);

        skillMakeObj.SetActive(true);
        skillMakeObj.GetComponent<Animator>().Play("Skill_make_ani", -1, 0.0f);

        bSkillMakeEff = true;
        // Counts pieces converted by this method; Game.iChangePieceCnt is not lowered within this
        // class.
        Game.iChangePieceCnt++;
    }

    /// <summary>
    /// Shows the rebuilt visual and starts the overlay that matches its skill. Skills other than
    /// line, height, cross and color get no overlay.
    /// </summary>
    void PuzzleSkillMake()
    {
        pieceObj.SetActive(true);
        switch (pieceSkill)
        {
            case PIECE_SKILL.SKILL_LINE_WIDTH:
                skillEffe.SetActive(true);
                skillEffe.GetComponent<Animator>().Play("Skill_width", -1, 0.0f);
                break;
            case PIECE_SKILL.SKILL_LINE_HEIGHT:
                skillEffe.SetActive(true);
                skillEffe.GetComponent<Animator>().Play("Skill_height", -1, 0.0f);
                break;
            case PIECE_SKILL.SKILL_CROSS:
                skillEffe.SetActive(true);
                skillEffe.GetComponent<Animator>().Play("Skill_cross", -1, 0.0f);
                break;
            case PIECE_SKILL.SKILL_COLOR:
                sameEffe.SetActive(true);
                break;
            default:
                break;
        }
    }
    #endregion

    /// <summary>
    /// Fires an animator trigger on the current visual, so pieceAni must already be set.
    /// </summary>
    public void SetObstacleTrigger(string strTriggerName)
    {
        iDelayCnt = 1;
        pieceAni.SetTrigger(strTriggerName);
    }

    /// <summary>
    /// Spawns the hit effect, then either removes the monster or weakens it. Types 1 and 2 are
    /// destroyed, lower Game.iMonsterCount and return true. Type 3, loaded from data 27, drops to
    /// type 2 with the new sprite and returns false, so it takes two hits.
    /// </summary>
    public bool MonsterBroken()
    {
        Game.puzEffMaker.MakeMonEffect(transform.localPosition);
        switch (iMonsterType)
        {
            case 1:
            case 2:
                Destroy(pieceObj);
                pieceObj = null;
                bMonster = false;
                Game.iMonsterCount--;
                return true;
            case 3:
                iMonsterType = 2;
                SpriteRenderer[] targetAry = pieceObj.GetComponentsInChildren<SpriteRenderer>(true);
                Sprite targetSp = Game.GetObstacleSprite("monster" + iMonsterType);
                for (int i = 0; i < targetAry.Length; i++)
                {
                    targetAry[i].sprite = targetSp;
                }
                break;
            default:
                break;
        }

        return false;
    }
}
