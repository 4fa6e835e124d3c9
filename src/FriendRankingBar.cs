/*
 * Fills one row of the friend ranking list from a FriendData and its 1-based rank.
 */
using UnityEngine;

public class FriendRankingBar : MonoBehaviour {
    public UITexture picture;
    public UILabel ranking;
    public UILabel userName;
    public UILabel chapterName;
    public UILabel stage;
    public UILabel starNum;
    public GameObject box;

    public GameObject[] topRanker;
    public GameObject[] topRankerBox;

    public void Setting(FriendData _data, int _ranking)
    {
        picture.mainTexture = _data.Picture;

        // Ranks 1 to 3 show the medal objects at index rank − 1 (rank 2 uses topRanker[1]) and
        // hide the number label and box; lower ranks show the rank as text.
        if(_ranking<4)
        {
            topRanker[_ranking - 1].SetActive(true);
            topRankerBox[_ranking - 1].gameObject.SetActive(true);
            ranking.gameObject.SetActive(false);
            box.gameObject.SetActive(false);
        }
        else
            ranking.text = _ranking.ToString();
        
        userName.text = _data.FacebookName;
        // CurrentChapter is 1-based; a posted new player's score (chapter 0) shows chapter 1.
        chapterName.text = Game.dat.StarNames[Mathf.Max(1, _data.CurrentChapter)-1];
        stage.text = _data.CurrentStage.ToString();
        // Score is shown as the star count; FriendRankingPopup fills it with a star total.
        starNum.text = _data.Score.ToString();
        
    }

	// Use this for initialization
	void Start () {	
	
	}
	
	// Update is called once per frame
	void Update () {	
	
	}
}
