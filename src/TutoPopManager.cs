/*
 * Runs a swipeable multi-page tutorial popup. Update calls MoveCheck, which drags the page strip
 * MoveTrans with the touch and, on release, picks a flip or a snap-back direction. FixedUpdate
 * calls ScrollUpdate, which moves the strip in fixed steps to a page's rest position, updates
 * nowAreaIdx, moves the marker NowTrans and restarts the PointSprite fade. Start places the side
 * arrows by screen aspect and counts the popup as open.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 팝업창 이벤트 관리자
/// </summary>
public class TutoPopManager : MonoBehaviour
{


    //팝업창 거리와 이동 속도
    const int POPGAB = 820;
    /// <summary>
    /// Page n rests at x = -POPGAB·n; POPMOVEFRAME is both the step count that ends a scroll and
    /// the length of the marker fade.
    /// </summary>
    const int POPMOVEFRAME = 20;
    const int POPRETURNGAB = 40;
    const int POPRETURNFRAME = 5;

    //페이지 이동 인덱스
    private enum DIRTYPE
    {
        DIR_LEFT,
        DIR_RIGHT,
        DIR_RETURNL,
        DIR_RETURNR,
        MAX,
    };

    //튜토리얼 몇 페이지?
    public int POPNUM = 5;

    //화살표 이동 좌표
    int[] pointPos = new int[] { -137, -67, 2, 70, 137 };

    //팝업창 이동 
    public Transform MoveTrans;
    /// <summary>
    /// NowTrans moves to pointPos[nowAreaIdx], which has five entries, so POPNUM must not be larger
    /// than five.
    /// </summary>
    public Transform NowTrans;
    public UISprite PointSprite;
    public UILabel[] ExplaneText;
    public Animation PopAni;
    public UIPlayAnimation CloseAni;					//닫기 버튼 tween

    private Camera GuiCamera;    

    //화면 좌우로 미는지 체크
    private bool b_MapDraged;
    private bool b_Scroll;
    private float ClkedWidth;
    private Vector3 TempPos = Vector3.zero;
    /// <summary>
    /// nowAreaIdx is the current page. nowSFrame counts scroll steps, is reset on touch down, and
    /// ends the scroll when it reaches POPMOVEFRAME.
    /// </summary>
    private int nowAreaIdx;
    private int nowSFrame;
    //화살표가 가리키는 방향
    private DIRTYPE nowDir;
    //기본창인가? 스테이지창인가? 아바타창인가?
    //1. 기본창이 Idle,Pause false,true
    //2. 스테이지창 Idle,stage false true.
    //3. 챕터창 idel,chapter false true.

    public enum POPTYPE
    {
        PAUSE,
        STAGE,
        CHAPTER,
        MAX,
    }

    public POPTYPE nowType;

    //미는 화살표
    public Transform ArrowR;					//우측 화살표
    public Transform ArrowL;					//좌측 화살표

    //팝업창 Open bool
    private bool b_OpenEnd = true;

    /// <summary>
    ///사운드 EFF_DEFAULT_0 팝업창 닫기!!!
    /// </summary>
    public void TutoCloseClk()
    {
        Game.PlaySE("Eff_Ingame_001");
        DestroyObject(gameObject);
    }

    /// <summary>
    /// 화면 스크롤 이동관련 함수
    /// </summary>	
    private void MoveCheck()
    {
        // A drag starts only if the touch ray hits something on the GUI camera's layers within
        // 1000 units.
        if (Game.GetTouchDown())
        {
            Ray ray = GuiCamera.ScreenPointToRay(Game.GetTouchPosition());
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 1000, GuiCamera.cullingMask))
            {
                b_MapDraged = true;
                TempPos = Vector3.zero;
                ClkedWidth = Game.GetTouchPosition().x;
                b_Scroll = false;
                nowSFrame = 0;
                return;
            }
        }

        if (b_MapDraged && Game.GetTouchUp())
        {
            b_MapDraged = false;
            b_Scroll = true;
            //어디로 튈지 체크
            float panelX = MoveTrans.localPosition.x;
            // For example, on page 1 (rest -820), release at -850 is within 50, so it snaps back;
            // release at -900 flips to page 2; release at -700 flips to page 0.
            if (Mathf.Abs((nowAreaIdx * -POPGAB) - panelX) < 50f)
            {
                if (nowAreaIdx * -POPGAB - panelX > 0)
                {
                    nowDir = DIRTYPE.DIR_RETURNL;
                }
                else
                {
                    nowDir = DIRTYPE.DIR_RETURNR;

                }
            }
            else if (nowAreaIdx * -POPGAB - panelX > 0)
            {
                nowDir = DIRTYPE.DIR_RIGHT;
            }
            else
            {
                nowDir = DIRTYPE.DIR_LEFT;
            }
        }

        if (b_MapDraged)
        {
            // Applies the touch delta each frame; a move that would leave the open range
            // (-POPGAB·(POPNUM-1), 0) is dropped, not clamped, so no flip can go past the first or
            // last page.
            float posW = Game.GetMovePosition().x - ClkedWidth;
            ClkedWidth = Game.GetMovePosition().x;
            TempPos.x = MoveTrans.localPosition.x + posW;
            if (TempPos.x < 0 && TempPos.x > -(POPGAB*(POPNUM-1)))
            {
                MoveTrans.localPosition = TempPos;
            }
        }
    }

    /// <summary>
    /// 팝업창 이동 ADD FRAME!!!!!
    /// </summary>
    private void ScrollUpdate()
    {
        if (b_Scroll == false) return;
        // Flips move 41 units per FixedUpdate. At least 50 units were already dragged, so at most
        // 770 remain, which finishes within 19 steps, under the 20-step cap.
        float m_Speed = -41;
        if (nowDir == DIRTYPE.DIR_RIGHT)
        {
            TempPos.x = MoveTrans.localPosition.x + m_Speed;
            // Steps until the next move would pass the next page's rest position, then snaps
            // exactly onto it, advances the page, forces the end count and restarts the marker
            // fade.
            if (TempPos.x > (nowAreaIdx + 1) * -POPGAB)
            {
                MoveTrans.localPosition = TempPos;
                nowSFrame++;
            }
            else
            {
                nowAreaIdx++;
                TempPos.x = nowAreaIdx * -POPGAB;
                MoveTrans.localPosition = TempPos;
                nowSFrame = POPMOVEFRAME;
                StopCoroutine("PointAni");
                StartCoroutine("PointAni");
            }

        }
        if (nowDir == DIRTYPE.DIR_LEFT)
        {
            TempPos.x = MoveTrans.localPosition.x - m_Speed;
            if (TempPos.x < (nowAreaIdx - 1) * -POPGAB)
            {
                MoveTrans.localPosition = TempPos;
                nowSFrame++;
            }
            else
            {
                nowAreaIdx--;
                TempPos.x = nowAreaIdx * -POPGAB;
                MoveTrans.localPosition = TempPos;
                nowSFrame = POPMOVEFRAME;
                StopCoroutine("PointAni");
                StartCoroutine("PointAni");
            }
        }
		
		//RETURN RIGHT!!
        if (nowDir == DIRTYPE.DIR_RETURNR)
        {
            // Snap-backs use 8 units per step; a gap under 50 closes in at most 7 steps.
            m_Speed = -8;
            TempPos.x = MoveTrans.localPosition.x + m_Speed;
            if (TempPos.x > nowAreaIdx * -POPGAB)
            {
                MoveTrans.localPosition = TempPos;
                nowSFrame++;
            }
            else
            {
                TempPos.x = nowAreaIdx * -POPGAB;
                MoveTrans.localPosition = TempPos;
                nowSFrame = POPMOVEFRAME;
            }
        }

		//RETURN Left!!
        if (nowDir == DIRTYPE.DIR_RETURNL)
        {
            m_Speed = -8;
            TempPos.x = MoveTrans.localPosition.x - m_Speed;
            if (TempPos.x < nowAreaIdx * -POPGAB)
            {
                MoveTrans.localPosition = TempPos;
                nowSFrame++;
            }
            else
            {
                TempPos.x = nowAreaIdx * -POPGAB;
                MoveTrans.localPosition = TempPos;
                nowSFrame = POPMOVEFRAME;
            }
        }

        
		
        //FRAME MOVE END
        if (nowSFrame >= POPMOVEFRAME)
        {
            // When the scroll ends, the marker moves to this page's pointPos x and keeps its y.
            b_Scroll = false;
            TempPos.y = NowTrans.localPosition.y;
            Debug.Log(nowAreaIdx);
            TempPos.x = pointPos[nowAreaIdx];
            NowTrans.localPosition = TempPos;
        }
    }

    /// <summary>
    /// 크게 보이는 커서 움직임
    /// </summary>
    IEnumerator PointAni()
    {
        int i = 0;
        while (i < POPMOVEFRAME)
        {
            // Alpha rises 0.05, 0.10 … 1.0 over twenty fixed steps, reaching full at i = 19.
            PointSprite.alpha = ((i + 1) * 0.05f);
            yield return new WaitForFixedUpdate();
            i++;
        }
    }

    /// <summary>
    /// 팝업창 카운터 및 화살표 심리스 설정
    /// </summary>
    void Start()
    {
        GuiCamera = Game.uiCamera;

        //팝업창 OPEN END STAUTS
        b_OpenEnd = true;

        //심리스 화살표 Setting
        float sW = Screen.width;
        float sH = Screen.height;
        // The arrow offset scales with width over height against a 1.5 ratio; example 1920 by 1080
        // gives 1.5/0.5625 ≈ 2.67 and arrowX ≈ 1147.
        float ratio = 1.5f / (sH / sW);
        float arrowX = 430 * ratio;
        ArrowR.localPosition = new Vector3(arrowX, 0, 0);
        // Each arrow tweens 8 units inward from its edge position.
        ArrowR.GetComponent<TweenPosition>().from = new Vector3(arrowX, 0, 0);
        ArrowR.GetComponent<TweenPosition>().to = new Vector3(arrowX-8, 0, 0);


        ArrowL.localPosition = new Vector3(-arrowX, 0, 0);
        ArrowL.GetComponent<TweenPosition>().from = new Vector3(-arrowX, 0, 0);
        ArrowL.GetComponent<TweenPosition>().to = new Vector3(-(arrowX - 8), 0, 0);

        // Paired with the decrement in OnDestroy.
        Game.popUpCount++;
    }

    void OnDestroy()
    {
        Game.popUpCount--;
        if (Game.popUpCount < 0)
            Game.popUpCount = 0;
    }



    /// <summary>
    /// 이동 체크 스크롤 체크
    /// </summary>
    void FixedUpdate()
    {
        //화면 밀기 체크
        ScrollUpdate();
    }

    void Update()
    {
        //Carsol Move
        MoveCheck();
		//PopUp 오픈 후 버튼 동작
        if (b_OpenEnd && !PopAni.isPlaying)
        {
            // Enables every UIPlayAnimation on the close button object, once, after the open
            // animation has stopped.
            foreach (UIPlayAnimation closeAnimation in CloseAni.GetComponents<UIPlayAnimation>())
            {
                closeAnimation.enabled = true;
            }
            b_OpenEnd = false;
        }
    }

}
