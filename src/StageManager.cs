/*
 * Runs one chapter's stage-select map. Start loads the chapter's map data, sizes the scrollable
 * area, and spawns stage icons, dotted roads, planets, twinkling stars, meteors and a UFO, then
 * centers the panel on the current stage. Each Update runs StageCheck for one-finger drags and
 * two-finger pinches, and FixedUpdate runs the inertia scroll after a drag and the zoom spring
 * back into 0.8–1.0. The panel, background and background objects move together at factors 1, 0.5
 * and 0.7 and are kept inside the GetDrag bounds, which depend on the camera's orthographicSize.
 * When a new stage opens, SetTrainLoad and DrawTrainLoad lay road dots and then tween the train,
 * and bGoPopUp blocks the buttons until moveTrainEnd.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StageManager : MonoBehaviour
{
    #region Const
    /// <summary>
    /// Number of FixedUpdate steps over which the inertia scroll fades out. At step n the per-step
    /// move is scrollBase * (1 - n/30), so the last step adds only 1/30 of the release velocity.
    /// </summary>
    private const int SCROLLFRAME = 30;

    //맵줌에 관련된 상수
    private const float ZoomSize = 0.2f;
    private const float ZoomSpring = 0.1f;
    /// <summary>
    /// Size change per FixedUpdate while ZoomUpdate springs back into the 0.8–1.0 band, so a
    /// release at 0.7 takes 5 steps to reach 0.8.
    /// </summary>
    private const float ZoomSpringSpeed = 0.02f;
    /// <summary>
    /// Turns pinch pixels into orthographic size. If the fingers end 100 px closer than they
    /// started, the size grows by 0.1 and the view zooms out.
    /// </summary>
    private const float ZoomPer = 0.001f;
    #endregion
    #region private Var
    /// <summary>
    /// This is the shared main camera. Start saves its size in cameraBaseSize and Control_Destroy
    /// puts it back.
    /// </summary>
    private Camera GuiCamera;

    private bool b_MapDraged;
    private Vector2 MapClkedPos;
    /// <summary>
    /// Screen positions of the two pinch fingers when the pinch begins. NowDoubleClkedPos holds
    /// their current positions.
    /// </summary>
    private Vector2[] MapDoubleClkedPos;
    private Vector2[] NowDoubleClkedPos;
    /// <summary>
    /// Pinch fingers are matched by fingerId in later frames because a touch's index in Input can
    /// change between frames.
    /// </summary>
    private int[] FingerIds;

    private bool b_DualCheck;
    /// <summary>
    /// Finger distance when the pinch starts. Each later frame's zoom is measured against it.
    /// </summary>
    private float DistanceD;

    /// <summary>
    /// Size after the last pinch, clamped to 0.8–1.0. A new pinch adds its change on top of this
    /// value.
    /// </summary>
    private float LastSize;
    private float cameraBaseSize;

    /// <summary>
    /// Set when a pinch ends outside 0.8–1.0. While it is set, StageCheck ignores touches until
    /// ZoomUpdate clears it.
    /// </summary>
    private bool b_ZoomAni;
    #endregion
    #region public Var
    /// <summary>
    /// The map panel. Its localPosition is the scroll offset and stays within [-GetDragMax,
    /// -GetDragMin] on each axis.
    /// </summary>
    public Transform TransPanel;
    public Transform TransBG;
    public Transform TransBGObject;
    public Transform BackTrans;
    public Transform IconTrans;
    public Transform TransObject;
    public Transform ViewButtonTrans;
    public Transform BackButtonTrans;
    public Transform MyButtonTrans;
    public Transform FriendButtonTrans;
    public Transform MessageButtonTrans;
    public Transform MessageNew;
	public NumberMgr MessageNum;
    public UITexture Tex_Star;
    public Transform TransMeteor;
    public Transform TransUFO;
    public Animation NextPopAni;

    /// <summary>
    /// Flipped around Y by SetTrain depending on whether the new road runs left or right.
    /// </summary>
    public Transform StageTrain;//기차
    /// <summary>
    /// Scratch position shared by Start, StageCheck, ScrollUpdate and MyButtonClk. Between frames
    /// it also holds the last panel position, which the pinch branch reads before writing over it.
    /// </summary>
    private Vector3 TempPos;

    private bool b_Scroll;
    private int nowSFrameX;
    private int nowSFrameY;
    /// <summary>
    /// Ring buffer of the last three per-frame drag deltas per axis, written at lastIdx. On release
    /// their sum / 3 becomes scrollBase, the starting inertia velocity.
    /// </summary>
    private Vector2[] LastValues;
    private Vector2 scrollBase;

    /// <summary>
    /// Map-local position of each stage icon, with y flipped so data measured from the map's top
    /// lines up with the panel.
    /// </summary>
    private Vector2[] StagePos;

    /// <summary>
    /// Dot positions of the newly opened road, from the previous stage (index 0) toward the new
    /// stage (last index).
    /// </summary>
    private Vector3[] StarPos;

    /// <summary>
    /// Marks which road dots DrawTrainLoad has already placed.
    /// </summary>
    private bool[] bStarLoad;
    private GameObject StarLoad;

    /// <summary>
    /// Recomputed every Update as bMoveTrain || bMakeLoad. The back, message, friend and
    /// full-screen buttons return early while it is true.
    /// </summary>
    public bool bGoPopUp;

    private bool bMakeLoad;
    private bool bMoveTrain;
    /// <summary>
    /// Set in Start when arriving with b_NextStart at a stage past the furthest checked one. It
    /// makes the road animate, and moveTrainEnd then opens that stage's popup.
    /// </summary>
    private bool bNextStagePopUp;

    /// <summary>
    /// Counter incremented once per DrawTrainLoad call; one dot appears every 5 calls.
    /// </summary>
    private int trainLoadCnt;
    /// <summary>
    /// Counter incremented once per DrawTrainLoad call; it drives the camera drift once the train
    /// starts moving.
    /// </summary>
    private int trainMoveCnt;

    public Transform transTrainParent;
    public Transform transMyPos;
    public Transform transMoveTrain;

    public UITexture MyTrainPicture;

    /// <summary>
    /// While true, Update advances MoveUFO each frame.
    /// </summary>
    private bool bNowUFO;

    private float ufoX;
    private float ufoY;
    /// <summary>
    /// Random 0.5–1.1 factor applied to the UFO's vertical path offsets.
    /// </summary>
    private float ufoGap;

    public UISprite adButtonCover;
    public BoxCollider adBoxcollider;
    public GameObject btn_fx;
    /// <summary>
    /// True while the ad button is lit. SetADButton is only polled while this is false.
    /// </summary>
    private bool ADButtonShow;
    /// <summary>
    /// Set once a provider reports ready and its finish callback is registered. EndADShow clears
    /// it.
    /// </summary>
    private bool ADShowOn;
    /// <summary>
    /// Makes the episode check in Update run once per scene.
    /// </summary>
    private bool episodeChecker;
    #endregion

    #region Private Func
    /// <summary>
    /// Left and bottom scroll limits shrink as the camera zooms in. With W=640: at size 1.0 this
    /// gives 0, and at size 0.8 it gives (512-640)/2 = -64, so the panel x may reach 64.
    /// </summary>
    private float GetDragMinWidth()
    {
        return (TempScreenW*GuiCamera.orthographicSize - TempScreenW)/2.0f;
    }
    private float GetDragMinHeight()
    {
        return (TempScreenH * GuiCamera.orthographicSize - TempScreenH) / 2.0f;
    }
    /// <summary>
    /// Far limit is the map width minus the visible width plus the min offset. With a 3000-wide map
    /// at size 1.0 that is 2360, so panel x spans [-2360, 0]; at 0.8 it is 3000-512-64 = 2424, so x
    /// spans [-2424, 64].
    /// </summary>
    private float GetDragMaxWidth()
    {
        return MAPWIDTH - TempScreenW*GuiCamera.orthographicSize + GetDragMinWidth();
    }
    private float GetDragMaxHeight()
    {
        return MAPHEIGHT - TempScreenH*GuiCamera.orthographicSize+GetDragMinHeight();
    }
    /// <summary>
    /// Euclidean distance between the first two entries, the same value Vector2.Distance gives.
    /// </summary>
    private float GetDistance(Vector2[] _Pos)
    {
        Vector2 diff = _Pos[0] - _Pos[1];

        float diffX = Mathf.Abs(diff.x);
        float diffY = Mathf.Abs(diff.y);

        return Mathf.Sqrt(diffX * diffX + diffY * diffY);
    }

    //해당 씬의 터치 여부 체크
    public bool StageTouchAbleChecker()
    {
        if (b_ZoomAni || b_fullScreen || b_fullAni)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Per-frame gesture handling. It continues an active pinch, starts a pinch or drag on a new
    /// touch, handles release (zoom spring or inertia), and otherwise makes the panel follow the
    /// drag.
    /// </summary>
    private void StageCheck()
    {
        if (b_ZoomAni || b_fullScreen || b_fullAni) return;
        // Any open popup freezes map gestures.
        if (Game.popUpCount > 0) return;
        // Continues a pinch by finding both recorded fingers among Moved or Stationary touches.
        if (b_DualCheck)
        {
            int touchCnt = 0;
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (Input.GetTouch(i).phase == TouchPhase.Moved || Input.GetTouch(i).phase == TouchPhase.Stationary)
                {
                    if (FingerIds[0] == Input.GetTouch(i).fingerId)
                    {
                        NowDoubleClkedPos[0] = Input.GetTouch(i).position;
                        ++touchCnt;
                    }
                    if (FingerIds[1] == Input.GetTouch(i).fingerId)
                    {
                        NowDoubleClkedPos[1] = Input.GetTouch(i).position;
                        ++touchCnt;
                    }
                }

                // The check sits inside the touch loop, so the zoom is applied and the method
                // returns as soon as both fingers are found. If they are not found this frame,
                // control falls through to the touch-down and release handling.
                if (touchCnt == 2)
                {
                    b_DualCheck = true;

                    float NowDistance = GetDistance(NowDoubleClkedPos);

                    float TempSize = DistanceD - NowDistance;

                    // Example: LastSize 1.0 with fingers that started 300 apart and are now 500
                    // apart gives TempSize -200 and a size of 1.0 - 0.2 = 0.8. The result is then
                    // clamped to [0.7, 1.1].
                    GuiCamera.orthographicSize = Mathf.Min(Mathf.Max(LastSize + TempSize * ZoomPer, ZoomSize + 0.5f), 1.1f);
                    
                    // The bounds move with the new size. A previous position past a bound snaps to
                    // it; otherwise the panel's current coordinate is kept.
                    if (TempPos.x >= -GetDragMinWidth())
                    {
                        TempPos.x = -GetDragMinWidth();
                    }
                    else if (TempPos.x <= -GetDragMaxWidth())
                    {
                        TempPos.x = -GetDragMaxWidth();
                    }
                    else
                    {
                        TempPos.x = TransPanel.localPosition.x;
                    }
                    if (TempPos.y >= -GetDragMinHeight())
                    {
                        TempPos.y = -GetDragMinHeight();
                    }
                    else if (TempPos.y <= -GetDragMaxHeight())
                    {
                        TempPos.y = -GetDragMaxHeight();
                    }
                    else
                    {
                        TempPos.y = TransPanel.localPosition.y;
                    }

                    TransPanel.localPosition = TempPos;
                    // Background at half speed and background objects at 0.7 give the parallax;
                    // the same factors are used wherever the panel moves.
                    TransBG.localPosition = TempPos * 0.5f;
                    TransBGObject.localPosition = TempPos * 0.7f;

                    Debug.Log("Dual3 "+ NowDistance);
                    return;
                }
            }
        }

        // A new touch starts a gesture only if a ray against the camera's culling-mask layers, up
        // to 1000 units, hits the collider named "Map" or a stage icon named "Stage…".
        if (Game.GetTouchDown())
        {
            Ray ray = GuiCamera.ScreenPointToRay(Game.GetTouchPosition());
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 1000, GuiCamera.cullingMask))
            {
                if (hit.collider.name == "Map" || hit.collider.name.Contains("Stage"))
                {
                    // Two or more touches start a pinch and cancel any drag. A single touch starts
                    // a drag.
                    if (Input.touchCount > 1)
                    {
                        Debug.Log("Dual");
                        int touchCnt = 0;
                        for (int i = 0; i < Input.touchCount; i++)
                        {
                            // Only the first two touches are recorded.
                            MapDoubleClkedPos[touchCnt] = Input.GetTouch(i).position;
                            FingerIds[touchCnt] = Input.GetTouch(i).fingerId;
                            ++touchCnt;

                            if (touchCnt == 2)
                            {
                                b_DualCheck = true;
                                b_MapDraged = false;
                                // Baseline distance that later frames compare against in the pinch
                                // branch.
                                DistanceD = GetDistance(MapDoubleClkedPos);
                                Debug.Log("Dual2 " + DistanceD);
                                break;
                            }
                        }
                    }
                    else
                    {
                        b_MapDraged = true;
                        MapClkedPos = Game.GetTouchPosition();

                        // Clears old drag deltas so an earlier flick does not add to the next
                        // release's inertia.
                        for (int i = 0; i < LastValues.Length; ++i)
                        {
                            LastValues[i] = Vector2.zero;
                        }
                        lastIdx = Vector2.zero;

                        b_Scroll = false;

                        nowSFrameX = 0;
                        nowSFrameY = 0;
                    }                 
                    return;
                }
            }            
        }
        // On pinch release the spring starts if the size is outside 0.8–1.0. LastSize is stored
        // already clamped, so a release at 0.72 stores 0.8, and ZoomUpdate raises the camera to
        // 0.8 in 4 steps.
        if (b_DualCheck && Game.GetTouchUp())
        {
            if (GuiCamera.orthographicSize < 0.8f || GuiCamera.orthographicSize > 1.0f)
            {
                b_ZoomAni = true;
            }
            LastSize = Mathf.Min(Mathf.Max(GuiCamera.orthographicSize, 0.8f), 1.0f);
            b_DualCheck = false;
        }
        // On drag release the averaged recent deltas become the inertia velocity; deltas of 30, 24
        // and 18 px give scrollBase 24.
        if (b_MapDraged && Game.GetTouchUp())
        {
            b_MapDraged = false;
            b_Scroll = true;

            scrollBase = Vector2.zero;
			for(int i=0;i<LastValues.Length;++i) {
				scrollBase += LastValues[i];
			}
			// Always divides by 3; slots not written since touch-down were cleared to zero, so a
			// short drag gives a smaller velocity.
			scrollBase /= 3;
        }

        // While dragging, the movement since the previous frame is added to the panel position.
        if (b_MapDraged)
        {
            Vector2 ClkedPos = Game.GetMovePosition() - MapClkedPos;
            MapClkedPos = Game.GetMovePosition();

            TempPos.y = TransPanel.localPosition.y + ClkedPos.y;
            // Inside the bounds the delta is recorded and the ring index advances. At an edge the
            // current slot is zeroed and the position is pinned to the bound, which damps inertia
            // on that axis.
            if (TempPos.y < -GetDragMinHeight() && TempPos.y > -GetDragMaxHeight())
            {
                // lastIdx stores ring indices as floats; rounding gives the slot 0..2 and it wraps
                // to 0 at 3.
                LastValues[Mathf.RoundToInt(lastIdx.y)].y = ClkedPos.y;
                ++lastIdx.y;
                if (Mathf.RoundToInt(lastIdx.y) >= 3)
                {
                    lastIdx.y = 0;
                }
            }
            else
            {
                LastValues[Mathf.RoundToInt(lastIdx.y)].y = 0;
                if (TempPos.y >= -GetDragMinHeight())
                {
                    TempPos.y = -GetDragMinHeight();
                }
                else
                {
                    TempPos.y = -GetDragMaxHeight();
                }
            }


            TempPos.x = TransPanel.localPosition.x + ClkedPos.x;
            if (TempPos.x < -GetDragMinWidth() && TempPos.x > -GetDragMaxWidth())
            {
                LastValues[Mathf.RoundToInt(lastIdx.x)].x = ClkedPos.x;
                ++lastIdx.x;
                if (Mathf.RoundToInt(lastIdx.x) >= 3)
                {
                    lastIdx.x = 0;
                }
            }
            else
            {
                LastValues[Mathf.RoundToInt(lastIdx.x)].x = 0;
                if (TempPos.x >= -GetDragMinWidth())
                {
                    TempPos.x = -GetDragMinWidth();
                }
                else
                {
                    TempPos.x = -GetDragMaxWidth();
                }
            }

            TransPanel.localPosition = TempPos;
            TransBG.localPosition = TempPos * 0.5f;
            TransBGObject.localPosition = TempPos * 0.7f;
        }
    }
    #endregion
    #region Public Func
    /// <summary>
    /// Sets the chosen stage in Game and resets the shared scratch position.
    /// </summary>
    public void StageClk(int i)
    {
        TempPos = Vector3.zero;
        Game.iGameStage = i;
    }
    /// <summary>
    /// Sets the stage that SetStagePop will open.
    /// </summary>
    public void SetNowStage(int _stage)
    {
        nowStage = _stage;
    }
    /// <summary>
    /// While the next-stage road or train animation runs the popup is held back; moveTrainEnd
    /// clears both flags and calls this again. Otherwise it opens the popup for nowStage with its
    /// star count, under this transform.
    /// </summary>
    public void SetStagePop()
    {
        if (bNextStagePopUp)
        {
            if (bMoveTrain || bMakeLoad)
            {
                return;
            }
        }

        Game.iGameStage = nowStage;
        Game.StagepopSetting(0, Game.myData.GetStageStar(Game.iGameStage), transform);
        Debug.Log("SetStagePop : " + nowStage);
    }
    /// <summary>
    /// Hands the start to whichever stage popup Game currently holds.
    /// </summary>
    public void GameStart()
    {
        Game.nowStagePop.StartProcess();
    }
    /// <summary>
    /// Switching scenes is done by setting Game's state and raising bStateChange for other code to
    /// act on.
    /// </summary>
    public void ToGameScene()
    {
        Game.gameState = GameState.GAME;
        Game.bStateChange = true;
    }
    private void ToAreaScene()
    {
        Game.gameState = GameState.AREA;
        Game.bStateChange = true;
    }

    /// <summary>
    /// Toggles the whole-map view. On entry it saves the panel position, hides icons, buttons,
    /// train, UFO and meteors, and shows the constellation layer. On exit only the flag flips here,
    /// and FullScreenAni restores everything at the end of its animation.
    /// </summary>
    public void FullScreenButtonClk()
    {
        if (bGoPopUp)
            return;

        if (b_fullAni)
            return;

        // Also ignored while a scene change is pending or any popup is open.
        if (Game.bStateChange || Game.popUpCount > 0) return;

        Game.PlaySE("Eff_Stage_007");

        if (!b_fullScreen)
        {
            nowScreenPos = TransPanel.localPosition;
            b_fullScreen = true;

            TransObject.gameObject.SetActive(false);
            IconTrans.GetComponent<UIPanel>().enabled = false;

            MessageButtonTrans.gameObject.SetActive(false);
            FriendButtonTrans.gameObject.SetActive(false);
            MyButtonTrans.gameObject.SetActive(false);
            BackButtonTrans.gameObject.SetActive(false);
            transTrainParent.gameObject.SetActive(false);

            TransUFO.gameObject.SetActive(false);
            TransMeteor.gameObject.SetActive(false);

            // The position marker shows only if the chapter is not fully cleared, that is when
            // checkStage is still below the stage count.
            if (Game.dat.MapData.Count <= Game.checkStage[Game.iGameChapter])
            {
                transMyPos.gameObject.SetActive(false);
            }
            else
            {
                transMyPos.gameObject.SetActive(true);
            }

            // This local TempPos hides the field. The star layer is placed at the negated sum of
            // BackTrans and background positions.
            Vector3 TempPos = (BackTrans.localPosition + TransBG.localPosition) * -1.0f;

            Tex_Star.transform.parent.localScale = new Vector3(1, 1, 1);
            Tex_Star.transform.parent.localPosition = TempPos;
            Tex_Star.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            b_fullScreen = false;
           
        }

        // Started by name, so the coroutine can also be stopped by name.
        StartCoroutine("FullScreenAni");
    }
    /// <summary>
    /// Animates between the saved panel view and a view of the whole map over 20 fixed steps, with
    /// b_fullAni blocking input throughout. ScaleValue fits the map along its relatively longer
    /// axis: 3000×1875 against 640×1136 gives ScaleMap 1.6 &gt; 0.56, so ScaleValue = 3000/640 ≈
    /// 4.69.
    /// </summary>
    IEnumerator FullScreenAni()
    {
        b_fullAni = true;

        float ScaleValue = 0;
        float ScaleScreen = TempScreenW / TempScreenH;
        float ScaleMap = MAPWIDTH / MAPHEIGHT;

        Vector3 fullScreenVec;
        Vector3 TempVec = new Vector3();

        if (ScaleMap > ScaleScreen)
        {
            ScaleValue = MAPWIDTH / TempScreenW;

        }
        else
        {
            ScaleValue = MAPHEIGHT / TempScreenH;
        }

        // Panel offset that centers the map on screen; with the defaults it is (-1180, -369.5).
        fullScreenVec.x = -(MAPWIDTH / 2.0f - TempScreenW / 2.0f);
        fullScreenVec.y = -(MAPHEIGHT / 2.0f - TempScreenH / 2.0f);
        fullScreenVec.z = 0.0f;

        //돌아온 경우
        if (!b_fullScreen)
        {
            // Leaving full screen: t = (i+1)/20 runs from the map center to the saved position, so
            // the last step lands exactly on nowScreenPos at size 1.0. The hidden objects are
            // turned back on only after that.
            for (int i = 0; i < 20; ++i)
            {
                TempVec.Set(Mathf.Lerp(fullScreenVec.x, nowScreenPos.x, (i + 1) / 20.0f),
                    Mathf.Lerp(fullScreenVec.y, nowScreenPos.y, (i + 1) / 20.0f),
                    0.0f);

                TransPanel.localPosition = TempVec;
                GuiCamera.orthographicSize = Mathf.Lerp(ScaleValue, 1.0f, (i + 1) / 20.0f);

                yield return new WaitForFixedUpdate();
            }

            IconTrans.GetComponent<UIPanel>().enabled = true;
            TransObject.gameObject.SetActive(true);

            MessageButtonTrans.gameObject.SetActive(true);
            FriendButtonTrans.gameObject.SetActive(true);
            MyButtonTrans.gameObject.SetActive(true);
            BackButtonTrans.gameObject.SetActive(true);
            transTrainParent.gameObject.SetActive(true);

            TransUFO.gameObject.SetActive(true);
            TransMeteor.gameObject.SetActive(true);
            transMyPos.gameObject.SetActive(false);

            // Restores the star layer's half scale and origin, the same values Start gives it.
            Tex_Star.transform.parent.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            Tex_Star.transform.parent.localPosition = new Vector3(0, 0, 0);
            Tex_Star.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            // Entering full screen: t = 1 - (i+1)/20 runs from 0.95 down to 0, ending centered at
            // ScaleValue.
            for (int i = 0; i < 20; ++i)
            {
                TempVec.Set(Mathf.Lerp(fullScreenVec.x, nowScreenPos.x, 1.0f - (i + 1) / 20.0f),
                    Mathf.Lerp(fullScreenVec.y, nowScreenPos.y, 1.0f - (i + 1) / 20.0f),
                    0.0f);

                TransPanel.localPosition = TempVec;
                GuiCamera.orthographicSize = Mathf.Lerp(ScaleValue, 1.0f, 1.0f - (i + 1) / 20.0f);

                yield return new WaitForFixedUpdate();
            }
        }

        b_fullAni = false;
    }

    /// <summary>
    /// Returns the shared camera to (0,0,-100) at its original size before destroying the top UI
    /// and this map, so the next scene gets the camera unchanged.
    /// </summary>
    private void Control_Destroy()
    {
		AudioController.StopMusic();
        GuiCamera.transform.localPosition = new Vector3(0, 0, -100);
        GuiCamera.orthographicSize = cameraBaseSize;
        Destroy(Game.topUI.gameObject);
        Destroy(gameObject);
    }
    #endregion

    void Start()
    {
        // The starting size is forced to 1.0 so that all drag-bound math starts from the unzoomed
        // view.
        GuiCamera = Game.mainCamera;
        cameraBaseSize = GuiCamera.orthographicSize;
        GuiCamera.orthographicSize = 1.0f;

        TempPos = Vector3.zero;
        nowScreenPos = Vector3.zero;
        // The top UI is created only once and reused if Game already holds one.
        if(Game.topUI == null)
            Game.topUI = NGUITools.AddChild(GameObject.Find("UI Root"), Resources.Load("pjcR/LoadR/StageTop") as GameObject).GetComponent<TopUI>();
        Game.topUI.parentIdx = 2;

        Game.topUI.SetStageText();

        // Move Logic
        int starCnt = 0;
        // The buffer must hold three entries, matching the wrap at 3 in StageCheck and the divide
        // by 3 on release.
        LastValues = new Vector2[3];
        scrollBase = new Vector2();
        MapClkedPos = new Vector2();
        MapDoubleClkedPos = new Vector2[2];
        NowDoubleClkedPos = new Vector2[2];
        FingerIds = new int[2];
        LastSize = 1.0f;
        b_ZoomAni = false;
        // ---------------------

        Tex_Star.mainTexture = Resources.Load(string.Format("pjcR/image/Stage/Constellation_{0:d2}", Game.iGameChapter - 1)) as Texture;
        // The constellation texture is picked by chapter minus one as two digits, so chapter 3
        // loads index 02. It is doubled after being sized pixel-perfect.
        Tex_Star.MakePixelPerfect();
        Tex_Star.transform.localScale *= 2.0f;

        // Map Set
        TempScreenH = Game.fHeight;
        // Game's screen size replaces the field defaults before any bound is computed.
        TempScreenW = Game.fWidth;

        // The map size must be set before any GetDrag call, since every bound depends on MAPWIDTH
        // and MAPHEIGHT.
        Game.dat.LoadStageData(Game.iGameChapter);
        MAPWIDTH = Game.dat.MapSize.x;
        MAPHEIGHT = Game.dat.MapSize.y;

        // Map center relative to the screen-centered origin; with the defaults this is (1180,
        // 369.5).
        TempPos.x = MAPWIDTH / 2.0f - TempScreenW / 2.0f;
        TempPos.y = MAPHEIGHT / 2.0f - TempScreenH / 2.0f;

        BackTrans.localPosition = TempPos;
        Tex_Star.transform.localPosition = TempPos;

        // The star layer stays hidden until full-screen mode shows it.
        Tex_Star.transform.parent.gameObject.SetActive(false);
        // ---------------------

        // Star
        int ScaleAdd = (int)(MAPWIDTH / 160.0f + 1) * (int)(MAPHEIGHT / 1100.0f + 1);

        // Star count is (int)(W/160+1) columns times (int)(H/1100+1) rows; 3000×1875 gives 19 × 2
        // = 38 twinkling stars.
        StarEffs = new Animator[ScaleAdd];
        Object ObjAsset = Resources.Load("Play/NewEffect/Star_light_green");
        for (int i = 0; i < ScaleAdd; ++i)
        {
            Transform TempTrans = (Instantiate(ObjAsset) as GameObject).transform;
            StarEffs[i] = TempTrans.GetComponent<Animator>();

            TempTrans.parent = TransBG;
            TempTrans.localScale = Vector3.one * (1.0f - Random.Range(0.0f, 0.5f));

            // Column uses a float modulo and row uses integer division by the column count. For
            // i=20: 20 % 18.75 = 1.25, so x = -320 + 160·2.25 = 40 plus jitter, and the row is 1,
            // so y = -568 + 1100 + 160..1000.
            TempPos.x = -TempScreenW / 2.0f + (160) * (1 + (i % (MAPWIDTH / 160.0f))) + Random.Range(-10, 10);
            TempPos.y = -TempScreenH / 2.0f + (i / ((int)MAPWIDTH / 160 + 1)) * (1100) + Random.Range(160, 1000);

            TempTrans.localPosition = TempPos;
            // Stars spawn inactive; StarEffAni turns each one on when its group first plays.
            TempTrans.gameObject.SetActive(false);
        }
        StartCoroutine("StarEffAni", 0);
        // ---------------------

        // Meteor
        ScaleAdd = 10;

        // Ten meteors use the same grid formula with much wider random spread, under TransMeteor.
        for (int i = 0; i < ScaleAdd; ++i)
        {
            Transform TempTrans = (Instantiate(Resources.Load("Play/StageObject/Meteor")) as GameObject).transform;

            TempTrans.parent = TransMeteor;
            TempTrans.localScale = Vector3.one;
            TempPos.x = -TempScreenW / 2.0f + (160) * (1 + (i % (MAPWIDTH / 160.0f))) + Random.Range(-10, 10) * 22;
            TempPos.y = -TempScreenH / 2.0f + (i / ((int)MAPWIDTH / 160 + 1)) * (1100) + Random.Range(15, 1000) * 5.5f;

            TempTrans.localPosition = TempPos;
        }
        // ----------------

        //UFO
        Transform TempUFO = (Instantiate(Resources.Load("Play/StageObject/UFO")) as GameObject).transform;
        // The first UFO flight starts at the map center right away, because bNowUFO is set.
        TempUFO.parent = TransUFO;
        TempUFO.localScale = Vector3.one;
        TempUFO.localPosition = Vector3.zero;
        TempPos.x = MAPWIDTH / 2.0f - TempScreenW / 2.0f;
        TempPos.y = MAPHEIGHT / 2.0f - TempScreenH / 2.0f;
        TransUFO.localPosition = TempPos;
        bNowUFO = true;
        //------------------
        
        // StageStar
        GameObject StarObj = Resources.Load("Play/NewEffect/ChapterStar") as GameObject;
        // Sprite names are set on the loaded prefab before cloning, so each chapter star instance
        // below carries this chapter's icons.
        StarObj.transform.FindChild("StarTop").GetComponent<UISprite>().spriteName = "icon_Chapters"+Game.iGameChapter.ToString()+"_a";
        StarObj.transform.FindChild("StarTop").GetComponent<UISprite>().MakePixelPerfect();
        StarObj.transform.FindChild("StarBack").GetComponent<UISprite>().spriteName = "icon_Chapters" + Game.iGameChapter.ToString() + "_b";
        StarObj.transform.FindChild("StarBack").GetComponent<UISprite>().MakePixelPerfect();
        // For each constellation group, sums the star scores of its stages in this chapter and
        // takes the integer average. A group scoring 3, 2 and 0 averages 1 and gets a star; 2, 0
        // and 0 averages 0 and is skipped.
        for (int i = 0; i < Game.dat.StarPos.Count; ++i)
        {
            List<MAPSTRUCT> GropList = Game.dat.MapData.FindAll((x) =>
            {
                return x.Grop == i;
            });
            int StarCnt = 0;
            for (int j = 0; j < GropList.Count; ++j)
            {
                // A score counts only if its converted stage index matches the map entry and it
                // belongs to the current chapter.
                StageScore TempScore = Game.userData.StageScores.Find((x) => { return (Game.GetStageIdx(x.STAGE_IDX) == GropList[j].Idx)&&(Game.iGameChapter == x.CHAPTER_IDX); });

                if (TempScore != null)
                    StarCnt += TempScore.STAR;
                
            }

            int AvgStarCnt = StarCnt / GropList.Count;
            if (AvgStarCnt <= 0)
                continue;

            Transform TempTrans = (Instantiate(StarObj) as GameObject).transform;
            TempTrans.parent = Tex_Star.transform.parent;
            TempTrans.localScale = Vector3.one;

            // Star positions in the data are measured from the map's top, so y is flipped against
            // MAPHEIGHT.
            TempPos.x = -TempScreenW / 2.0f + Game.dat.StarPos[i].x;
            TempPos.y = MAPHEIGHT - TempScreenH / 2.0f - Game.dat.StarPos[i].y;

            TempTrans.localPosition = TempPos;

            // Resets the star layer to the half scale and origin that FullScreenAni's exit path
            // also restores.
            Tex_Star.transform.parent.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            Tex_Star.transform.parent.localPosition = new Vector3(0, 0, 0);
        }
        //-------------------------

        //스테이지 시작시에 미션 넘버 체크해서 0이면 1로 설정
		//스테이지 초기화 버튼으로 데이터 날라간 경우가 있어서 200stage버그 발생함
		//임시 보호장치
		
		if(Game.b_NextStart)
		{
			// Coming straight from a cleared stage: move to the next one. If it passes the
			// furthest checked stage, the animated road and its popup are queued.
			Game.iGameStage++;
			nowStage = Game.iGameStage;
			if(Game.iGameStage > Game.checkStage[Game.iGameChapter])
			{
				bNextStagePopUp = true;
			}

			Game.b_NextStart = false;
		}
		
        // Stage 0 means none is selected. In the player's latest chapter it picks the stage after
        // the last cleared one, or that stage itself if it is the chapter's last; with 20 stages,
        // cleared index 7 gives 8 and index 20 stays 20. Other chapters start at 1.
        if(Game.iGameStage==0)
        {
            if(Game.iGameChapter == Game.userData.userInfo.FINAL_CHAPTER)
            {
                if(Game.GetStageIdx(Game.userData.userInfo.FINAL_STAGE) == Game.dat.MapData.Count)
                {
                    Game.iGameStage = Game.GetStageIdx(Game.userData.userInfo.FINAL_STAGE);
                }
                else
                {
                    Game.iGameStage = Game.GetStageIdx(Game.userData.userInfo.FINAL_STAGE) + 1;
                }
            }
            else
            {
                Game.iGameStage = 1;
            }
        }

        StagePos = new Vector2[Game.dat.MapData.Count];
        GameObject StageIcon = Resources.Load("pjcR/LoadR/NewStage") as GameObject;
        StarLoad = Resources.Load("pjcR/LoadR/StarRoad") as GameObject;

        // Cleared stages in this chapter: none for a chapter ahead of the player, all for an
        // earlier chapter, and the final stage index for the current one.
        int NowCheck = 0;
        if (Game.userData.userInfo.FINAL_CHAPTER < Game.iGameChapter)
        {
            NowCheck = 0;
        }
        else if (Game.userData.userInfo.FINAL_CHAPTER > Game.iGameChapter)
        {
            NowCheck = Game.dat.MapData.Count;
        }
        else
        {
            NowCheck = Game.GetStageIdx(Game.userData.userInfo.FINAL_STAGE);
        }

        // checkStage only ever grows, so the furthest progress shown persists across visits.
        if (Game.checkStage[Game.iGameChapter] < NowCheck)
        {
            Game.checkStage[Game.iGameChapter] = NowCheck;
        }

        // Icons are named Stage1, Stage2 and so on, which the raycast in StageCheck recognizes
        // through "Stage".
        for (int i = 0; i < StagePos.Length; ++i)
        {
            Transform TempTrans = NGUITools.AddChild(IconTrans.gameObject, StageIcon).transform;
            TempTrans.name = "Stage" + (i + 1);
            // Data to panel coordinates: map entry (500, 300) with height 1875 and a 640×1136
            // screen becomes x = 500-320 = 180, y = -300+1875-568 = 1007.
            StagePos[i].x = Game.dat.MapData[i].x;
            StagePos[i].y = -Game.dat.MapData[i].y;
            StagePos[i].x -= TempScreenW / 2.0f;
            StagePos[i].y += (MAPHEIGHT - TempScreenH / 2.0f);
            TempTrans.localPosition = StagePos[i];
            starCnt = Game.myData.GetStageStar(i + 1);
            
            // A road from the previous stage is drawn when this stage is cleared or has stars;
            // stage 1 has no predecessor.
            if ((NowCheck > i && i > 0)||
                (starCnt>0&&i>0))
            {
                MakeStarLoad(StarLoad, StagePos[i], StagePos[i - 1]);
            }
            // At the road ending on the furthest checked stage: with the popup queued, only the
            // animated road is prepared for DrawTrainLoad. Otherwise the road is drawn at once and
            // the train parked at its end.
            if (Game.checkStage[Game.iGameChapter] == i && i > 0)
            {
                if (bNextStagePopUp)
                {
                    SetTrainLoad(StagePos[i], StagePos[i - 1]);
                }
                else
                {
                    MakeStarLoad(StarLoad, StagePos[i], StagePos[i - 1]);
                    SetTrainLoad(StagePos[i], StagePos[i - 1]);
                }
            }
            // With no progress in this chapter, the train sits next to stage 1.
            if (Game.checkStage[Game.iGameChapter] == 0)
            {
                SetTrain(true);
            }

            TempTrans.GetComponent<StageIcon>().StageSetting(i, starCnt, this);
            // Centers the panel on the current stage, clamped to the drag bounds at size 1.0.
            if (Game.iGameStage == (i + 1))
            {
                TempPos.x = -StagePos[i].x;
                TempPos.y = -StagePos[i].y;
                TempPos.x = Mathf.Max(TempPos.x, -GetDragMaxWidth());
                TempPos.x = Mathf.Min(TempPos.x, -GetDragMinWidth());
                TempPos.y = Mathf.Max(TempPos.y, -GetDragMaxHeight());
                TempPos.y = Mathf.Min(TempPos.y, -GetDragMinHeight());

                TransPanel.localPosition = TempPos;
                TransBG.localPosition = TempPos * 0.5f;
                TransBGObject.localPosition = TempPos * 0.7f;
            }
        }

        // Decorative planets cycle sprites 1..5, get a random 0.4–1.0 scale and sit at 1.1 times
        // the stage position shifted by (-400, -450).
        for (int i = 0; i < StagePos.Length; ++i)
        {
            Transform TempTrans = (Instantiate(Resources.Load("Play/StageObject/Planet")) as GameObject).transform;

            TempTrans.parent = TransObject;
            TempTrans.FindChild("icon_planet").GetComponent<UISprite>().spriteName = "icon_planet_" + ((i % 5) + 1);
            TempTrans.FindChild("icon_planet").GetComponent<UISprite>().MakePixelPerfect();

            TempTrans.localScale = Vector3.one * (1.0f - Random.Range(0.0f, 0.6f));

            TempPos.x = StagePos[i].x * 1.1f - 400;
            TempPos.y = StagePos[i].y * 1.1f - 450;

            TempTrans.localPosition = TempPos;
        }
        transMyPos.gameObject.SetActive(false);

        // Runs after the roads so that StarPos is already filled when needed.
        CameraSetting();

        Game.PlayBGM("Bgm_Stage_000");

        Game.LoadPop();
		
		if(Game.b_StageNext)
		{
			Game.b_StageNext = false;
		}

        // Records that the stage tutorial key exists on the first visit.
        if (!PlayerPrefs.HasKey("StageTuto"))
        {
            PlayerPrefs.SetInt("StageTuto", 1);
            PlayerPrefs.Save();
        }

        // 기차 이동이 끝나면 moveTrainEnd (스테이지 버튼 잠금 해제)
        EventDelegate.Add(transMoveTrain.GetComponent<TweenPosition>().onFinished, new EventDelegate(this, "moveTrainEnd"));

        //광고 초기화
        StartCoroutine(ADSetting());
    }
    /// <summary>
    /// Ignored while a chapter move is pending; otherwise it behaves like the back button.
    /// </summary>
    public void NextChapterOk()
    {
        if (b_NextChapGo)
            return;
        BackButtonClk();
    }
    /// <summary>
    /// Plays the window-out clip only once; Update clears b_NextChapClose after the clip stops.
    /// </summary>
    public void NextChapterNo()
    {
        if (b_NextChapClose)
            return;
        NextPopAni.Play("WindowOut");
        b_NextChapClose = true;
    }

    /// <summary>
    /// Star groups play in the order 0 → 3 → 1 → 2 → 0; any other index goes back to 0.
    /// </summary>
    int StarEffNextIdx(int _idx)
    {
        switch (_idx)
        {
            case 0: return 3;
            case 1: return 2;
            case 2: return 0;
            case 3: return 1;
            default: return 0;
        }
    }
    /// <summary>
    /// Plays every star whose index % 4 equals the group, restarting the clip from time 0, then
    /// after 2 seconds starts a new coroutine for the next group. With 38 stars, group 0 is indices
    /// 0, 4, …, 36, which is 10 stars.
    /// </summary>
    IEnumerator StarEffAni(int _idx)
    {
        for (int i = 0; i < StarEffs.Length; ++i)
        {
            if (i % 4 == _idx)
            {
                if (!StarEffs[i].gameObject.activeSelf)
                {
                    StarEffs[i].gameObject.SetActive(true);
                }
                StarEffs[i].Play("Star_light_green", -1 ,0.0f);
            }
        }
        yield return new WaitForSeconds(2.0f);

        StartCoroutine("StarEffAni", StarEffNextIdx(_idx));
    }
    /// <summary>
    /// Moves the size 0.02 per fixed step toward the 0.8–1.0 band and snaps any overshoot to the
    /// edge, which ends the spring. Example: 1.08 goes 1.06, 1.04, 1.02, then snaps to 1.0.
    /// </summary>
    private void ZoomUpdate()
    {
        if (b_ZoomAni)
        {
            if (GuiCamera.orthographicSize < 0.8f)
            {
                GuiCamera.orthographicSize += ZoomSpringSpeed;

                //Ease Out
                if (GuiCamera.orthographicSize > 0.8f)
                {
                    GuiCamera.orthographicSize = 0.8f;
                    b_ZoomAni = false;
                }
            }

            if (GuiCamera.orthographicSize > 1.0f)
            {
                GuiCamera.orthographicSize -= ZoomSpringSpeed;

                //Ease Out
                if (GuiCamera.orthographicSize < 1.0f)
                {
                    GuiCamera.orthographicSize = 1.0f;
                    b_ZoomAni = false;
                }
            }
        }
        //---------------------------------------------------------	
    }
    /// <summary>
    /// Inertia after a drag: each axis adds a shrinking share of scrollBase. With scrollBase.x 24
    /// the step adds 24 at frame 0, 12 at frame 15 and 0.8 at frame 29. Hitting a bound pins that
    /// axis and ends it early; scrolling stops once both axes finish.
    /// </summary>
    private void ScrollUpdate()
    {
        if (b_Scroll)
        {
            Vector2 ScrollSetter = Vector2.zero;

            ScrollSetter.x = scrollBase.x - (scrollBase.x * nowSFrameX / SCROLLFRAME);
            TempPos.x = TransPanel.localPosition.x + ScrollSetter.x;

            ScrollSetter.y = scrollBase.y - (scrollBase.y * nowSFrameY / SCROLLFRAME);
            TempPos.y = TransPanel.localPosition.y + ScrollSetter.y;

            // Frames count up only while the new position is inside the bounds and the fade is
            // unfinished.
            if (TempPos.y < -GetDragMinHeight() && TempPos.y > -GetDragMaxHeight() && nowSFrameY < SCROLLFRAME)
            {
                ++nowSFrameY;
            }
            else
            {
                if (TempPos.y >= -GetDragMinHeight())
                {
                    TempPos.y = -GetDragMinHeight();
                }
                else
                {
                    TempPos.y = -GetDragMaxHeight();
                }
                nowSFrameY = SCROLLFRAME;
            }

            if (TempPos.x < -GetDragMinWidth() && TempPos.x > -GetDragMaxWidth() && nowSFrameX < SCROLLFRAME)
            {
                ++nowSFrameX;
            }
            else
            {
                if (TempPos.x >= -GetDragMinWidth())
                {
                    TempPos.x = -GetDragMinWidth();
                }
                else
                {
                    TempPos.x = -GetDragMaxWidth();
                }
                nowSFrameX = SCROLLFRAME;
            }

            TransBG.localPosition = TempPos * 0.5f;
            TransBGObject.localPosition = TempPos * 0.7f;
            TransPanel.localPosition = TempPos;
            if (nowSFrameX >= SCROLLFRAME && nowSFrameY >= SCROLLFRAME)
            {
                b_Scroll = false;
            }


        }
    }
    /// <summary>
    /// Returns to the area scene unless the road animation, a scene change or a popup is in
    /// progress.
    /// </summary>
    public void BackButtonClk()
    {
        if (bGoPopUp)
            return;
        if (Game.bStateChange || Game.popUpCount > 0) return;
        Game.PlaySE("Eff_Ingame_014");
        ToAreaScene();
    }
    /// <summary>
    /// Jumps to the stage after the cleared ones; checkStage 5 of 20 centers StagePos[5]. When
    /// every stage is checked it uses the current stage's index, floored at 0. The result is
    /// clamped like any scroll.
    /// </summary>
    public void MyButtonClk()
    {
        if (Game.bStateChange || Game.popUpCount > 0) return;
        int NowCheck = 0;
        if (Game.checkStage[Game.iGameChapter] < StagePos.Length)
        {
            NowCheck = Game.checkStage[Game.iGameChapter];
        }
        else
        {
            NowCheck = Game.iGameStage - 1;
        }

        if (NowCheck < 0)
        {
            NowCheck = 0;
        }
        TempPos.x = -StagePos[NowCheck].x;
        TempPos.y = -StagePos[NowCheck].y;
        TempPos.x = Mathf.Max(TempPos.x, -GetDragMaxWidth());
        TempPos.x = Mathf.Min(TempPos.x, -GetDragMinWidth());
        TempPos.y = Mathf.Max(TempPos.y, -GetDragMaxHeight());
        TempPos.y = Mathf.Min(TempPos.y, -GetDragMinHeight());
        TransPanel.localPosition = TempPos;
        TransBG.localPosition = TempPos * 0.5f;
        TransBGObject.localPosition = TempPos * 0.7f;

        Game.PlaySE("Eff_Ingame_040");
    }
    /// <summary>
    /// Opens the message popup under the UI root, with the same guards as the back button.
    /// </summary>
    public void MessageButtonClk()
    {
        if (bGoPopUp)
            return;
        if (Game.bStateChange || Game.popUpCount > 0) return;

        NGUITools.AddChild(Game.uiRoot, Resources.Load("FaceBook/MessagePop") as GameObject);

        Debug.Log("MessageButtonClk ");
    }

	
	//랭킹
    public void FriendButtonClk()
    {
        // When logged in this opens the ranking popup; otherwise it starts a login tagged for
        // friend ranking. The sound plays in both cases.
        if (bGoPopUp)
            return;
        if (Game.bStateChange || Game.popUpCount > 0) return;


        //랭킹
        if (FB.IsLoggedIn)
        {
			
			//랭킹
			NGUITools.AddChild(Game.uiRoot, Resources.Load("Pop_up/Ranking_Pop_up") as GameObject);
        }
        else
        {
            //로그인
            Game.FacebookCtl.ClickLogin(FacebookControl.LOGIN_STATUS.FRIEND_RANKING);
        }
        Game.PlaySE("Eff_Ingame_040");
    }

    /// <summary>
    /// Once a second while no provider is armed, it registers the finish callback with each ready
    /// provider. ADShowOn stays set until EndADShow clears it, and then polling resumes.
    /// </summary>
    IEnumerator ADSetting()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);

            if (ADShowOn)
                continue;

            if (UnityAdsManager.Instance.IsReady())
            {
                UnityAdsManager.Instance.SetFinishCallback(OnAdsShowResultCallBack);
                ADShowOn = true;
            }

            if (AdColonyManager.Instance.IsReady())
            {
                AdColonyManager.Instance.SetFinishCallback(OnAdsShowResultCallBack);
                ADShowOn = true;
            }

            if (ChartboostManager.Instance.IsReady())
            {
                ChartboostManager.Instance.SetFinishCallback(OnChartboostShowResultCallBack);
                ADShowOn = true;
            }
        }
    }

    /// <summary>
    /// A successful finish grants the reward together with the reward popup.
    /// </summary>
    void OnAdsShowResultCallBack(bool result_)
    {
        if (result_)
        {
            EndADShow(true);
        }
    }
    /// <summary>
    /// This provider's success grants the reward without the popup.
    /// </summary>
    void OnChartboostShowResultCallBack(bool result_)
    {
        if (result_)
        {
            EndADShow(false);
        }
    }

    /// <summary>
    /// Stamps the reward time, which restarts SetADButton's countdown. It also disables and fully
    /// covers the button, adds one CASH, saves, and frees the polling loop. Only when popup_ is
    /// true does it also show the reward popup and sound.
    /// </summary>
    public void EndADShow(bool popup_)
    {
        Game.userData.userInfo.FINAL_AD_UPDATE = System.DateTime.Now;
        ADButtonShow = false;
        adBoxcollider.enabled = false;
        adButtonCover.fillAmount = 1.0f;
        btn_fx.SetActive(false);
        Game.userData.userInfo.CASH++;
        Game.userData.SaveData();
        ADShowOn = false;

        if (!popup_)
            return;
        GameObject rewardPop = Resources.Load("Pop_up/Reward_Get_PopUp") as GameObject;
        string title = Game.dat.GetCommonTxt("ADREWARD_TEXT01");
        string message = Game.dat.GetCommonTxt("ADREWARD_TEXT02");
        message = string.Format(message,Game.dat.GetCommonTxt("ADREWARD_TEXT03"));
        // The popup text is set on the loaded prefab before AddChild clones it.
        rewardPop.GetComponent<RewardGetPopup>().Init(title, message, 4);

        NGUITools.AddChild(Game.uiRoot, rewardPop);
        Game.PlaySE("Eff_Ingame_026");
    }

    /// <summary>
    /// Shows the first ready provider in a fixed order and stops there.
    /// </summary>
    public void ADButtonClk()
    {
        if (UnityAdsManager.Instance.IsReady())
        {
            UnityAdsManager.Instance.OnShowUnityAds();
            return;
        }

        if (AdColonyManager.Instance.IsReady())
        {
            AdColonyManager.Instance.ShowVideoAdByZoneKey(AdColonyManager.Instance.zoneType1, true, false);
            return;
        }

        if (ChartboostManager.Instance.IsReady())
        {
            ChartboostManager.Instance.ShowVideoButtonClick();
        }

    }

    /// <summary>
    /// Both animations count fixed steps, so SCROLLFRAME and ZoomSpringSpeed run at the same speed
    /// whatever the frame rate.
    /// </summary>
    void FixedUpdate()
    {
        ScrollUpdate();
        ZoomUpdate();
    }
    /// <summary>
    /// Before Game.ADREGENTIME seconds have passed, the cover shows the remaining fraction; at 600
    /// s with 150 s elapsed the fill is 0.75. After that the button lights only once a provider has
    /// been armed.
    /// </summary>
    void SetADButton()
    {
        System.TimeSpan interval = System.DateTime.Now - Game.userData.userInfo.FINAL_AD_UPDATE;
        if (interval.TotalSeconds > Game.ADREGENTIME)
        {
            if (!ADShowOn)
                return;

            ADButtonShow = true;
            adBoxcollider.enabled = true;
            adButtonCover.fillAmount = 0f;
            btn_fx.SetActive(true);
        }
        else
        {
            adButtonCover.fillAmount = 1.0f - ((float)interval.TotalSeconds / Game.ADREGENTIME);
            adBoxcollider.enabled = false;
        }
    }


    /// <summary>
    /// Per-frame order: button lock, ad button, gestures, next-chapter popup state, road animation,
    /// UFO, and the one-time episode check, and the timer counts up last.
    /// </summary>
    void Update()
    {
        if (bMoveTrain || bMakeLoad)
        {
            bGoPopUp = true;
        }
        else
        {
            bGoPopUp = false;
        }

        if (!ADButtonShow)
        {
            SetADButton();
        }
        StageCheck();

        // Clears the closing flag once the window-out clip stops, so NextChapterNo works again.
        if (b_NextChapClose)
        {
            if (!NextPopAni.isPlaying)
            {
                b_NextChapClose = false;
            }
        }
        // After the popup clip finishes, the scene switches to the area screen.
        if (b_NextChapGo)
        {
            if (!NextPopAni.isPlaying)
            {
                Game.gameState = GameState.AREA;
                Game.bStateChange = true;

                b_NextChapGo = false;
            }
        }
        if (bMoveTrain||bMakeLoad)
        {

            // Advances road-dot placement and camera drift while the road or train animation runs.
            DrawTrainLoad(StarLoad, StarPos);
        }


        if (bNowUFO)
        {
            // The UFO's step is timer/2 % 151, one table entry every two frames, and MoveUFO ends
            // the flight at 150.
            MoveUFO(TransUFO, timer / 2 % 151);
        }
        // A new flight starts only while none is active and the timer reads 701, 1401 and so on.
        // The timer then resets, so the flight's step counting starts from 0.
        if (timer % 700 == 1 && !bNowUFO)
        {
            SetUFO();
            timer = 0;
        }

        //스테이지 에피소드 체크
        if (!Game.bStateChange && !episodeChecker)
        {
            // Checked once, and only when no other scene change is pending, so an episode scene is
            // never requested twice.
            episodeChecker = true;
            
            if (Game.CheckEpisodeStage())
            {
                Game.gameState = GameState.EPISODE;
                Game.bStateChange = true;
            }
        }

        //프레임 오류 방지
        if (++timer > 10000)
            timer = 0;
    }

    #region Local Var
    /// <summary>
    /// Per-axis write slot into LastValues, stored as floats and rounded when used.
    /// </summary>
    private Vector2 lastIdx = Vector2.zero;
    /// <summary>
    /// Sign multipliers for the camera drift while the train moves; SetTrain sets them from the
    /// road's direction.
    /// </summary>
    private int moveLeft = 1;
    private int moveTop = 1;

    //맵의 가로/세로 길이
    private float MAPWIDTH = 3000;
    /// <summary>
    /// Field defaults; Start replaces them with the chapter's map size and Game's screen size.
    /// </summary>
    private float MAPHEIGHT = 1875;

    //스크린의 가로/세로 길이
    private float TempScreenH = 1136;
    private float TempScreenW = 640;

    private int AD_REGEN_TIME = 600;


    public bool b_fullScreen = false;
    private bool b_fullAni;
    /// <summary>
    /// Panel position saved when entering full screen; FullScreenAni returns to it on exit.
    /// </summary>
    private Vector3 nowScreenPos;


    /// <summary>
    /// The stage that SetStagePop opens.
    /// </summary>
    public int nowStage;


    private bool b_NextChapClose;
    private bool b_NextChapGo;

    #endregion
    #region Anim Effect Function Area

    Animator[] StarEffs;

    Animator[] MeteorEffs;

    IEnumerator MeteorEffAni(int _idx)
    {
        for (int i = 0; i < MeteorEffs.Length; ++i)
        {
            if (i % 4 == _idx)
            {
                if (!MeteorEffs[i].gameObject.activeSelf)
                {
                    MeteorEffs[i].gameObject.SetActive(true);
                }
                MeteorEffs[i].Play("Star_light", -1, 0.0f);
            }
        }
        yield return new WaitForSeconds(2.0f);

        StartCoroutine("StarEffAni", StarEffNextIdx(_idx));
    }
    #endregion

    #region Etc Function Area

    /// <summary>
    /// Frame counter for the UFO; it wraps to 0 after passing 10000.
    /// </summary>
    int timer = 0;

    /*
 * 현재 홈화면 그림의 크기는 3000*1875(AP는 2400*1440)로 고정이며 이에 따라 이벤트박스의 콜라이더 크기가 변하지 않아 
 * 게임 내에서 버튼이의 터치 크기가 그림의 변화에 따라 변하지 않음
 * 추가적으로 화면의 중앙이 이미지의 중앙을 가리키지만 이동 가능 범위의을 이미지의 2배이기떄문에 화면의 우측상단이 카메라 위치를 가리킨다고 생각하면 맞다.
 * 또한 맵 이동이 가능한 범위를 계산할때는 왼쪽의 따지는 방식을, 버튼의 이동시는 오른쪽상단을 따지는 방식을 사용하고 있기때문에 만약 이미지를 수정을 하더라도
 * 범위 계산식은 수정하지 말아야 한다.
 * (확대/축소시 CollisionBox의 Scale값이 2배로 강제 설정되기 때문에 원래의 값이 증감해도 무관하다.)
*/


    #endregion

    #region Stage Move

    void MakeStarLoad(GameObject gameObj, Vector3 curVec, Vector3 oldVec)
    {
        // Places a dot about every 40 px but skips the first two and the last slot, leaving gaps
        // at both icons. A 250 px road gives 6 slots and only i = 2, 3, 4 are placed, at 2/6, 3/6
        // and 4/6 of the way.
        float TempDistance = Vector3.Distance(curVec, oldVec);

        int dotCnt = (int) (TempDistance / 40.0f);

        for (int i = 0; i < dotCnt; i++)
        {
            if (i > 1 && (dotCnt-1) > i)
            {
                Transform TempTrans = NGUITools.AddChild(IconTrans.gameObject, gameObj).transform;
                TempTrans.localPosition = Vector3.Lerp(oldVec, curVec, (float) i/dotCnt);
            }
        }
    }

    /// <summary>
    /// Stores every dot position from the previous stage (t = 0) up to (n-1)/n of the road, clears
    /// the placed marks, and starts the road-making phase before placing the train.
    /// </summary>
    void SetTrainLoad(Vector3 curVec, Vector3 oldVec)
    {
        float TempDistance = Vector3.Distance(curVec, oldVec);

        int starCnt = (int)(TempDistance / 40.0f);

        StarPos = new Vector3[starCnt];
        bStarLoad = new bool[starCnt];
        for (int i = 0; i < starCnt; i++)
        {
            StarPos[i] = Vector3.Lerp(oldVec, curVec, (float)i / starCnt);
            bStarLoad[i] = false;
        }


        trainLoadCnt = 0;
        bMoveTrain = false;
        bMakeLoad = true;

        SetTrain(false);
    }

    /// <summary>
    /// On first entry the train sits at (-65, +65) from stage 1. Otherwise it faces along the first
    /// two dots, so the road needs at least two dots (80 px). With the popup queued the train waits
    /// at the start; otherwise it sits at the end, road making is cancelled and the drift signs
    /// reset.
    /// </summary>
    void SetTrain(bool _bFirst)
    {
        SetMyTrainPicture();
        if (_bFirst)
        {
            transMoveTrain.localPosition = new Vector3(StagePos[0].x - 65.0f, StagePos[0].y + 65.0f, 0);
            return;
        }
        if((StarPos[1].x-StarPos[0].x) > 0)
        {
            StageTrain.localRotation =  Quaternion.Euler(0,180,0);   
        }
        else
        {
            StageTrain.localRotation = Quaternion.Euler(0, 0, 0);
        }
        if ((StarPos[StarPos.Length - 1].x - StarPos[0].x) < 0)
        {
            moveLeft = -1;
        }
        if((StarPos[StarPos.Length - 1].y - StarPos[0].y) < 0)
        {
            moveTop = -1;
        }


        if (bNextStagePopUp)
        {
            transMoveTrain.localPosition = new Vector3(StarPos[0].x, StarPos[0].y + 65.0f, StarPos[0].z);
        }
        else
        {
            bMakeLoad = false;
            moveLeft = 1;
            moveTop = 1;
            transMoveTrain.localPosition = new Vector3(StarPos[StarPos.Length - 1].x, StarPos[StarPos.Length - 1].y + 65.0f, StarPos[StarPos.Length - 1].z);
        }
    }

    /// <summary>
    /// Uses the player's profile picture when one is loaded, else a default texture.
    /// </summary>
    public void SetMyTrainPicture()
    {
        if (Game.FacebookCtl.myPicture != null)
        {
            MyTrainPicture.mainTexture = Game.FacebookCtl.myPicture;
        }
        else
        {
            MyTrainPicture.mainTexture = Resources.Load("Pop_up/picher_00") as Texture;
        }
    }

    /// <summary>
    /// Places dot i when trainLoadCnt / 5 == i, so with 8 dots the last appears at call 35. Once
    /// the count reaches the last index, the road phase ends and a 1.5 s tween moves the train
    /// after a 0.5 s delay. The camera starts at the road's span / 1000 and drifts by trainMoveCnt
    /// / 800 in the road's direction.
    /// </summary>
    void DrawTrainLoad(GameObject gameObj, Vector3[] pos)
    {
        int _posLen = pos.Length;
        int _repeat = 5;

        float fx = (StarPos[0].x - StarPos[StarPos.Length - 1].x) / 1000.0f ;
        float fy = (StarPos[0].y - StarPos[StarPos.Length - 1].y) / 1000.0f;

        for (int i = 0; i < _posLen; i++)
        {
            if (trainLoadCnt / _repeat == (i) && !(bStarLoad[i]) && bMakeLoad)
            {
                Transform TempTrans = NGUITools.AddChild(IconTrans.gameObject, gameObj).transform;
                TempTrans.localPosition = StarPos[i];
                bStarLoad[i] = true;
                if (bNextStagePopUp)
                {
                    GuiCamera.transform.localPosition = new Vector3(fx, fy, -100);
                }
                else
                {
                    GuiCamera.transform.localPosition = new Vector3(0, 0, -100);
                }

            }
            if (bMoveTrain)
            {
                float fPosX = fx + trainMoveCnt / 800.0f * moveLeft;
                float fPosY = fy + trainMoveCnt/800.0f * moveTop;

                GuiCamera.transform.localPosition = new Vector3(fPosX, fPosY, -100);
            }

        }

        if (trainLoadCnt / _repeat >= (_posLen - 1) && bMakeLoad)
        {

            bMakeLoad = false;

            bMoveTrain = true;
            trainMoveCnt = 0;
            // The train travels 65 units above the dots, from the first dot to the last.
            transMoveTrain.GetComponent<TweenPosition>().from = new Vector3(StarPos[0].x, StarPos[0].y + 65.0f, StarPos[0].z);
            transMoveTrain.GetComponent<TweenPosition>().to = new Vector3(StarPos[_posLen-1].x, StarPos[_posLen - 1].y + 65.0f, StarPos[_posLen - 1].z);
            transMoveTrain.GetComponent<TweenPosition>().duration = 1.5f;
            transMoveTrain.GetComponent<TweenPosition>().delay = 0.5f;
            transMoveTrain.GetComponent<TweenPosition>().PlayForward();
            Game.PlaySE("Train");
        }

        trainLoadCnt++;
        trainMoveCnt++;
    }

    /// <summary>
    /// Offsets the camera by the pending road's span / 1000 only when that road will be animated;
    /// otherwise it stays at (0, 0, -100).
    /// </summary>
    private void CameraSetting()
    {
        float ITPosX = 0.0f;
        float ITPosY = 0.0f;

        if (Game.iGameStage > 1)
        {
            if (StarPos != null)
            {
                ITPosX = (StarPos[0].x - StarPos[StarPos.Length - 1].x) / 1000.0f;
                ITPosY = (StarPos[0].y - StarPos[StarPos.Length - 1].y) / 1000.0f;
            }
        }

        if (bNextStagePopUp)
        {
            GuiCamera.transform.localPosition = new Vector3(ITPosX, ITPosY, -100);
        }
        else
        {
            GuiCamera.transform.localPosition = new Vector3(0, 0, -100);
        }
    }

    /// <summary>
    /// Runs when the train's TweenPosition finishes. Both flags are cleared before SetStagePop,
    /// because SetStagePop refuses to open while either is set.
    /// </summary>
    public void moveTrainEnd()
    {
        bMakeLoad = false;
        bMoveTrain = false;

        if (bNextStagePopUp)
        {
            SetStagePop();
            bNextStagePopUp = false;
        }
    }
    #endregion

    #region UFO
    /// <summary>
    /// Picks the start point as the negated half panel position plus a random offset, and a random
    /// vertical factor. The UFO flies even in full-screen mode but stays hidden there.
    /// </summary>
    void SetUFO()
    {
        Vector3 panelPos = TransPanel.localPosition;

        ufoX = (panelPos.x / 2.0f) * -1.0f +  Random.Range(100, 500);
        ufoY = (panelPos.y / 2.0f) * -1.0f + Random.Range(-200, 600);

        ufoGap = Random.Range(0.5f, 1.1f);

        bNowUFO = true;

        if (!b_fullScreen)
        {
            TransUFO.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Subtracts table entry cnt from the start point, with y scaled by ufoGap. Scale grows over
    /// steps 0–50, stays 1 until 100, then shrinks; steps 25 and 125 both give 0.5. Step 150 ends
    /// the flight.
    /// </summary>
    void MoveUFO(Transform Obj,int cnt)
    {
       float[] xArray = {10f, 20f, 30f, 40f, 50f, 60f, 70f, 80f, 90f, 100f, 110f, 120f, 130f, 140f, 150f, 160f, 170f, 180f, 190f, 200f, 210f, 220f, 230f, 240f, 250f, 260f, 270f, 280f, 290f, 300f, 310f, 320f, 330f, 340f, 350f, 360f, 370f, 380f, 390f, 400f, 410f, 420f, 430f, 440f, 450f, 460f, 470f, 480f, 490f, 500f, 500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500, 490f, 480f, 470f, 460f, 450f, 440f, 430f, 420f, 410f, 400f, 400,  400,  400,  400,  400,  400,  400,  400,  400,  400,  400, 410f, 420f, 430f, 440f, 450f, 460f, 470f, 480f, 490f, 500f, 500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500, 510f, 520f, 530f, 540f, 550f, 560f, 570f, 580f, 590f, 600f, 610f, 620f, 630f, 640f, 650f, 660f, 670f, 680f, 690f, 700f, 710f, 720f, 730f, 740f, 750f, 760f, 770f, 780f, 790f, 800f };

        float[] yArray = {10f, 20f, 30f, 40f, 50f, 60f, 70f, 80f, 90f, 100f, 110f, 120f, 130f, 140f, 150f, 160f, 170f, 180f, 190f, 200f, 210f, 220f, 230f, 240f, 250f, 260f, 270f, 280f, 290f, 300f, 310f, 320f, 330f, 340f, 350f, 360f, 370f, 380f, 390f, 400f, 410f, 420f, 430f, 440f, 450f, 460f, 470f, 480f, 490f, 500f, 500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500, 500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500,  500, 510f, 520f, 530f, 540f, 550f, 560f, 570f, 580f, 590f, 600f, 610f, 620f, 630f, 640f, 650f, 660f, 670f, 680f, 690f, 700f, 710f, 720f, 730f, 740f, 750f, 760f, 770f, 780f, 790f, 800f, 810f, 820f, 830f, 840f, 850f, 860f, 870f, 880f, 890f, 900f, 910f, 920f, 930f, 940f, 950f, 960f, 970f, 980f, 990f, 1000f};

        if (cnt == 150)
        {
            MoveUFOEnd();
            return;
        }

        Obj.localPosition = new Vector3(ufoX - xArray[cnt], ufoY - yArray[cnt] * ufoGap, 0);

        if (cnt < 50)
        {
            Obj.localScale = new Vector3(cnt / 50f, cnt / 50f, 1);
        }
        else if(cnt > 100)
        {
            Obj.localScale = new Vector3(1 - (cnt-100) / 50f, 1 - (cnt-100) / 50f, 1);
        }
        else
        {
            Obj.localScale = Vector3.one;
        }
    }
    /// <summary>
    /// Hides the UFO; Update's timer check starts the next flight.
    /// </summary>
    public void MoveUFOEnd()
    {
        bNowUFO = false;
        TransUFO.gameObject.SetActive(false);
    }

    #region Method
    /// <summary>
    /// Finds the heart popup clone by its instance name and closes it if one is open.
    /// </summary>
    private void ClosePurchaseHartMaxPopup()
    {
        Debug.Log("PurchaseHeartMaxPopUp");

        GameObject obj = GameObject.Find("PurchaseHeartMaxPopUp(Clone)");
        if (obj != null)
        {
            obj.GetComponent<PurchaseHeartMaxPopManager>().OnClickClose();
        }
    }
    #endregion

    #endregion
}
