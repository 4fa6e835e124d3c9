/*
 * Fills one ranking row from Game.userData.NowStageRank at a given index. The rank label is set
 * only for index 3 and above, shown 1-based, so index 3 shows 4. The row shows the name and the
 * score with thousands separators. The row whose USERINFO_IDX matches the current user gets a
 * highlight tint. An index past the list leaves the row unchanged.
 */
using UnityEngine;

public class Train_rankingObj : MonoBehaviour {

    public SpriteRenderer rankingImg;
    public UILabel ranking;
    public UIDragLabel userName;
    public UILabel userScore;
    public UITexture picture;

    public void Setting(int idx_)
    {
        if (Game.userData.NowStageRank.Count <= idx_)
            return;
        if (idx_ > 2)
        {
            ranking.text = (idx_ + 1).ToString();
        }
        userName.text = Game.userData.NowStageRank[idx_].USERNAME;
        userScore.text = Game.userData.NowStageRank[idx_].SCORE.ToString("n0");       
        int myIdx = Game.userData.NowStageRank.FindIndex(x => x.USERINFO_IDX == Game.userData.userInfo.USERINFO_IDX);
        if (myIdx == idx_)
        {
            // 동일 한 사람,,,
            // 마이 넘버 색 체인지
            userName.transform.parent.GetComponent<SpriteRenderer>().color =  new Color(255f/255f , 220f/255f , 128f/255f);
        }
    }

    // Use this for initialization
	void Start () {
	
	}

    // Update is called once per frame
    void Update()
    {
	
	}
}
