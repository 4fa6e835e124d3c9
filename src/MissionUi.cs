/*
 * Sets up and refreshes the mission panel of the play screen. Start reads Game.iMissionKind once
 * and turns on the matching widgets, positions and texts; kinds with no case leave the panel as it
 * is. The public Set methods afterwards only rewrite labels and order sprites from Game state such
 * as iClearCount and lClearOrder. Several of them assume the widgets or order objects that Start
 * prepared for their kind.
 */
using UnityEngine;
using System;

public class MissionUi : MonoBehaviour {

    public UILabel missionTxt;
    public UISprite spScoreBox;
    public UISprite spWindow;
    public UILabel lbWindowNum;

    /// <summary>
    /// Filled only for mission kinds 3 and 5 in Start, with one marker per lClearOrder entry; it is
    /// null otherwise.
    /// </summary>
    private GameObject[] orderObj;

    //GOAL 표현용.
    public GameObject missionOrder;
    public SpriteRenderer[] missionOrderImg;
    public GameObject iceIcon;
    public GameObject potIcon;
    public UISprite spBulb;

    /// <summary>
    /// Connector icons for the order images: entry i - 1 belongs to image i, so this array needs
    /// one fewer entry than missionOrderImg.
    /// </summary>
    public UISprite[] vIconSprite;

	// Use this for initialization

	void Start () {
        // Literal cases and MISSION_KIND constants share this switch, so the constants must differ
        // from every literal here or the switch will not compile.
        switch (Game.iMissionKind)
        {
            case 1: // 1콤보에 몇번 이상 제거
            case 2: // 몇초 동안 몇 번 이상 제거
                {
                    spScoreBox.enabled = true;
                    missionTxt.enabled = true;

                    // "n0" formats with group separators and no decimals, so 12000 shows as
                    // "12,000" under an English culture.
                    missionTxt.text = Game.iClearScore.ToString("n0") + Game.dat.GetCommonTxt("MISSION_TXT_3");
                    missionTxt.transform.localPosition = new Vector3(110, 121);
                    break;
                }
            case 3: // 순서대로 제거 _ 1개 맞을때마다 쿠폰제거
            case 5: // 순서대로 제거 _ step 스테이지 전용. 순서오브젝트 사라지는거.
                {
                    orderObj = new GameObject[Game.lClearOrder.Count];

                    for (int i = 0; i < Game.lClearOrder.Count; i++)
                    {
                        orderObj[i] = (GameObject)Instantiate(Resources.Load("Play/OrderObj"));
                        orderObj[i].transform.parent = transform;
                        // Markers are spaced 62 units apart starting at x = -10: -10, 52, 114 and
                        // so on.
                        orderObj[i].transform.localPosition = new Vector3(-10 + i * 62, 118, 0);

                        orderObj[i].GetComponent<OrderObj>().lbNumber.text = Game.lClearOrder[i].iCurCnt.ToString();
                    }
                    break;
                }
            case 4: // 정해진 시간안에 순서대로 제거
            case 10: // 순서대로 제거, 순서 패스
                {
                    spWindow.enabled = true;
                    // The window grows by 58 units per order entry plus 20. Three entries give
                    // 194, and the label placed at width - 50 lands at x = 144.
                    spWindow.width = (58 * Game.lClearOrder.Count) + 20;
                    lbWindowNum.enabled = true;
                    lbWindowNum.transform.localPosition = new Vector3(spWindow.width - 50, 101);
                    missionOrder.SetActive(true);
                    break;
                }
            case 6: // 몇초 동안 겜오버 없이 버티기
                {
                    spWindow.enabled = true;
                    missionTxt.text = Game.fGameTime + Game.dat.GetCommonTxt("MISSION_TXT_1") + Game.dat.GetCommonTxt("MISSION_TXT_6");
                    break;
                }
            case 7: // 멈추 몇번 이상 하지 말고, 몇초 버티기.
                {
                    spWindow.enabled = true;
                    spWindow.width = 110;
                    iceIcon.SetActive(true);
                    lbWindowNum.enabled = true;
                    // Same right-side label placement as the other window kinds: a width of 110
                    // puts the label at x = 60.
                    lbWindowNum.transform.localPosition = new Vector3(spWindow.width - 50, 101);
                    break;
                }
            case 8: // 몇 초 동안 몇 번 이상 몇콤보 하기.
                {
                    missionTxt.text = Game.fGameTime + Game.dat.GetCommonTxt("MISSION_TXT_1") + Game.iChainCount + Game.dat.GetCommonTxt("MISSION_TXT_5")
                        + Game.iClearCount + Game.dat.GetCommonTxt("MISSION_TXT_7");
                    break;
                }
            case 9: // 몇콤보 몇번 이상
                {
                    spWindow.enabled = true;
                    spWindow.width = 140;
                    missionTxt.enabled = true;
                    missionTxt.transform.localPosition = new Vector3(32, 125);
                    missionTxt.text = Game.iChainCount + Game.dat.GetCommonTxt("MISSION_TXT_5");

                    lbWindowNum.enabled = true;
                    lbWindowNum.transform.localPosition = new Vector3(spWindow.width - 50, 101);
                    lbWindowNum.text = Game.iClearCount.ToString();
                    break;
                }
            case 11: // 전구 몇개 이상 다 밝히기
                {
                    spWindow.enabled = true;
                    spWindow.width = 140;
                    spBulb.enabled = true;
                    spBulb.MakePixelPerfect();

                    lbWindowNum.enabled = true;
                    lbWindowNum.transform.localPosition = new Vector3(spWindow.width - 50, 101);
                    lbWindowNum.text = Game.iClearCount.ToString();
                    break;
                }
            case 12:
                {
                    missionTxt.text = Game.dat.GetCommonTxt("MISSION_TXT_9");
                    break;
                }
            case MISSION_KIND.JEWEL_EATER: // 보석 몇개 이상 먹기
                {
                    spWindow.enabled = true;
                    spWindow.width = 110;
                    spBulb.enabled = true;
                    spBulb.spriteName = "Jewel_eater";
                    // Called after spriteName is set, so the size matches the new sprite.
                    spBulb.MakePixelPerfect();

                    lbWindowNum.enabled = true;
                    lbWindowNum.transform.localPosition = new Vector3(spWindow.width - 50, 101);
                    break;
                }
            case 15: // 보물상자 몇개 이상 먹기
                {
                    spWindow.enabled = true;
                    spWindow.width = 110;
                    spBulb.enabled = true;
                    spBulb.spriteName = "Tbox";
                    spBulb.MakePixelPerfect();

                    lbWindowNum.enabled = true;
                    lbWindowNum.transform.localPosition = new Vector3(spWindow.width - 50, 101);
                    break;
                }
            case MISSION_KIND.SKILL_EATER: // 스킬아이템 몇개 이상 먹기
                {
                    spWindow.enabled = true;
                    spWindow.width = 110;
                    spBulb.enabled = true;
                    spBulb.spriteName = "Skill_eater";
                    spBulb.MakePixelPerfect();

                    lbWindowNum.enabled = true;
                    lbWindowNum.transform.localPosition = new Vector3(spWindow.width - 50, 101);
                    break;
                }
            // Kind 13 shares the MISSION_KIND.BOSS layout.
            case 13:
            case MISSION_KIND.BOSS: // 보스 몇개 이상 먹기
                {
                    spWindow.enabled = true;
                    spWindow.width = 110;
                    spBulb.enabled = true;
                    spBulb.spriteName = "Boss";
                    spBulb.MakePixelPerfect();

                    lbWindowNum.enabled = true;
                    lbWindowNum.transform.localPosition = new Vector3(spWindow.width - 50, 101);
                    break;
                }
            case 101:
                {
                    missionTxt.enabled = true;
                    missionTxt.text = Game.dat.GetCommonTxt("MISSION_TXT_101");
                    lbWindowNum.enabled = true;
                    lbWindowNum.transform.localPosition = new Vector3(226, 94);
                    break;
                }
        }
	}

    /// <summary>
    /// Shows the first lClearOrder.Count order images and the connector for each one after the
    /// first; images past that count keep their current state. It also refreshes the count label.
    /// </summary>
    public void SetOrderSprite()
    {
        lbWindowNum.text = Game.iClearCount.ToString();

        for (int i = 0; i < missionOrderImg.Length; i++)
        {
            if (i < Game.lClearOrder.Count)
            {
                missionOrderImg[i].gameObject.SetActive(true);
                if(i > 0) vIconSprite[i - 1].enabled = true;
            }
        }
    }

    /// <summary>
    /// Dims every used order image to half alpha and resets its connector to Next1, which
    /// SetOrderMatch undoes one step at a time. missionOrderImg must have at least
    /// lClearOrder.Count entries.
    /// </summary>
    public void OrderMatchHide()
    {
        for (int i = 0; i < Game.lClearOrder.Count; i++)
        {
            missionOrderImg[i].color = new Color(1, 1, 1, 0.5f);
            if (i > 0) vIconSprite[i - 1].spriteName = "Next1";
        }
    }

    /// <summary>
    /// Restores full opacity for the image at orderOffset and sets its connector to Next2; offset 0
    /// has no connector.
    /// </summary>
    public void SetOrderMatch(int orderOffset)
    {
        missionOrderImg[orderOffset].color = new Color(1, 1, 1);
        if (orderOffset > 0) vIconSprite[orderOffset - 1].spriteName = "Next2";
    }

    public void SetChainTxt()
    {
        lbWindowNum.text = Game.iClearCount.ToString();
    }

    /// <summary>
    /// Copies each entry's iCurCnt into its marker. It needs orderObj from Start, so it works only
    /// for kinds 3 and 5 and only while lClearOrder is no longer than it was then.
    /// </summary>
    public void SetOrderNum()
    {
        OrderObj orderScript;
        for (int i = 0; i < Game.lClearOrder.Count; i++)
        {
            orderScript = orderObj[i].GetComponent<OrderObj>();
            orderScript.lbNumber.text = Game.lClearOrder[i].iCurCnt.ToString();
        }
    }


    /// <summary>
    /// Hides the label once the count reaches 0; nothing in this class shows it again.
    /// </summary>
    public void SetOrderNum2()
    {
        lbWindowNum.text = Game.iClearCount.ToString();
        if (Game.iClearCount == 0)
        {
            lbWindowNum.enabled = false;
        }
    }

    public void SetBulbNum()
    {
        // Shows how many are left to light; for example, 10 required and 3 lit gives 7.
        lbWindowNum.text = (Game.iClearCount - Game.iBulbOnCount).ToString();
    }

    public void SetObstacleNum(int iObstacleCnt)
    {
        lbWindowNum.text = iObstacleCnt.ToString();
    }

    public void SetClearNum(int iCurCnt)
    {
        // Formats progress as current over target, for example "3/10".
        lbWindowNum.text = iCurCnt + "/" + Game.iClearCount;
    }
}
