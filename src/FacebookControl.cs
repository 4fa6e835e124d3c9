/*
 * Connects the game to Facebook through the Facebook Unity SDK. Start registers the component in
 * Game.FacebookCtl and runs FB.Init once. A successful login, which runs by itself after init when
 * a session already exists, saves the user id, posts the player's progress as a score, and
 * requests the friend list, the player's picture and the player's name. The friend list is parsed
 * into FriendData entries, and their pictures then download one at a time, chained through
 * requestFriendImageCount. FacebookScoreSave and MyFriendsList share one score layout: chapter
 * digit, two stage digits, then stars. Heart requests, heart sends and invites open FB.AppRequest
 * dialogs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;

/// <summary>
/// One friend's entry, built by MyFriendsList from the friends response. Picture stays null until
/// RequestImageFriend loads it.
/// </summary>
public class FriendData
{
    public string FacebookId { get; set; }
    public string FacebookName { get; set; }
    public Texture Picture { get; set; }
    /// <summary>
    /// Holds the stage after the friend's last posted one, because MyFriendsList adds one to the
    /// decoded stage.
    /// </summary>
    public int CurrentStage { get; set; }
    public int CurrentChapter { get; set; }
    /// <summary>
    /// Holds the digits after the first three of the posted score, which FacebookScoreSave fills
    /// with the player's total stars.
    /// </summary>
    public int Score { get; set; }

    public int compare(int x,int y)
    {
         return x.CompareTo( y );
    }
}

public class FacebookControl:MonoBehaviour
{
    /// <summary>
    /// Records which action started a login. ClickLogin stores it in loginStatus.
    /// </summary>
    public enum LOGIN_STATUS
    { 
        INIT=0,
        STAGE,
        OPTION,
        MOONREQUEST,
        MOONSEND,
        FRIEND_RANKING,
        NONE
    
    }
    public Texture myPicture = null;
    /// <summary>
    /// Replaced wholesale by each FriendsCallback. Pictures are then filled in by index as
    /// downloads finish.
    /// </summary>
    public List<FriendData> friendsData = new List<FriendData>();
    public string myName = string.Empty;

    LOGIN_STATUS loginStatus;
    /// <summary>
    /// Keeps FB.Init to one call per component, however often CallFBInit runs.
    /// </summary>
    bool initFlag = false;
    /// <summary>
    /// Index of the friend whose picture is downloading. It only counts up until it reaches
    /// friendsData.Count.
    /// </summary>
    int requestFriendImageCount = 0;




    void Start()
    {
        friendsData = new List<FriendData>();
        // Publishes this instance so other game code can reach it through Game.FacebookCtl.
        Game.FacebookCtl = this;
        CallFBInit();
    }

    public void CallFBInit()
    {
        if (initFlag == false)
        {
            FB.Init(OnInitComplete, OnHideUnity, null);
            initFlag = true;
        }
    }


    void OnInitComplete()
    {
        Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
        // An existing session goes through the full login flow, tagged INIT, so names, friends and
        // pictures load without a click.
        if (FB.IsLoggedIn)
        {
            ClickLogin(LOGIN_STATUS.INIT);
        }
    }

    void OnHideUnity(bool isGameShown)
    {
        Debug.Log("Is game showing? " + isGameShown);
    }

    public void ClickLogin(LOGIN_STATUS st)
    {
        loginStatus = st;
        // LoginCallback receives the outcome, whether error, cancel or success.
        FB.Login("public_profile,user_friends,publish_actions", LoginCallback);
    }

    public void ClickLogout()
    {
        FB.Logout();
        Debug.Log("ClickLogout");
        // Clears the saved id and the cached friend data and picture. On the stage screen, the
        // train picture is then refreshed so it no longer shows the old photo.
        PlayerPrefs.SetString("FB_UserID", string.Empty);
        friendsData.Clear();
        myPicture = null;
        if( Game.gameState == GameState.STAGE)
        {
            GameObject.Find("Stages(Clone)").GetComponent<StageManager>().SetMyTrainPicture();
        }

    }

    void LoginCallback(FBResult result)
    {		
        if (result.Error != null)
        {
            Debug.Log("Error Response:" + result.Error);
        }
        else if (!FB.IsLoggedIn)
        {
            Debug.Log("Login cancelled by Player");
        }
        else
        {
            // On success the id is saved to PlayerPrefs. The four requests below go out back to
            // back without waiting on each other, and each callback handles only its own response.
            Debug.Log("Login was successful! : " + FB.UserId);
            PlayerPrefs.SetString("FB_UserID", FB.UserId);

            RequestFriendsData();
            FacebookScoreSave();
            // Asks for the player's 90x90 picture URL. MyPictureUrlCallback then downloads the
            // image.
            FB.API(RequestFacebookPictureUrl(FB.UserId, 90, 90), Facebook.HttpMethod.GET , MyPictureUrlCallback);
            FB.API("me?fields=id,name", Facebook.HttpMethod.GET, MyDataCallback);
        }
    }

    public void MyDataCallback(FBResult result )
    {
        if (result.Error != null)
            return;
        var dict = Json.Deserialize(result.Text) as Dictionary<string, object>;
        // Reads the "name" field of the me?fields=id,name response.
        myName = dict["name"].ToString();

    }
    void CallFBLogout()
    {
        FB.Logout();
    }

    public void RequestHeart()
    {
        if (FB.IsLoggedIn)
        {
            List<object> filters = new List<object>();
            filters.Add("app_users");
            // The app_users filter limits the dialog to friends who already use the app. Without a
            // session, the method only starts a login tagged MOONREQUEST.
            FB.AppRequest("Request Heart!", filters: filters, callback:RequestHeartCallback , title: "하트 요청하기");
        }
        else
        {
            ClickLogin(LOGIN_STATUS.MOONREQUEST);
        }

    }

    void RequestHeartCallback(FBResult result)
    {
        Debug.Log("RequestHeartCallback : " + result.Text);
        if (result.Error != null)
            return;

        // Recipient ids come from the response's "to" list, which is empty when the key is absent.
        List<object> toIDs = DeserializeIDs(result.Text);

        // A cancelled dialog sends to no one.
        if (toIDs.Count > 0)
            Game.PopUpSetting(PopUpManager.POPMESSAGE.REQUESTMOON, PopUpManager.POPTYPE.OK);
    }

    void SendToHeart(string[] to)
    {
        // A null or empty recipient array sends nothing.
        if (to != null && to.Length > 0)
        {

            FB.AppRequest("하트보내기!", to, null, null, null, "", "하트받아라", SendToHeartCallback);
        }
    }

    void SendToHeartCallback(FBResult result)
    {
        Debug.Log("SendToHeartCallback" + result.Text);
        List<object> toIDs = DeserializeIDs(result.Text);
    }

    public void ClickInvite()
    {
        List<object> filters = new List<object>();
        // The app_non_users filter offers only friends who do not use the app yet.
        filters.Add("app_non_users");
        FB.AppRequest("", filters: filters, callback: InviteCallback, title: "");

    }

    void InviteCallback(FBResult result)
    {
        Debug.Log("InviteCallback : " + result.Text);
    }

    public void RequestFriendsData()
    {
        if (FB.IsLoggedIn == false)
        {
            return;
        }

        // One Graph call returns each friend's id, name and scores. FriendsCallback parses the
        // result.
        FB.API("/me?fields=friends.fields(id,name,scores)", Facebook.HttpMethod.GET, FriendsCallback);

    }

    public void FriendsCallback(FBResult result)
    {

        Debug.Log("FriendsCallback : " + result.Text);
        if (result.Error != null)
            return;

        // Pictures load one friend at a time. Each finished download requests the next, indexed by
        // requestFriendImageCount, so this reset must come with the new list. A failed download
        // ends the chain.
        friendsData = MyFriendsList(result.Text);

        requestFriendImageCount = 0;

        if (friendsData.Count > 0)
        {
            // Starts the chain with friend 0 at 80x80. FriendPictureUrlCallback and
            // RequestImageFriend carry it on to the next friend.
            FB.API(RequestFacebookPictureUrl(friendsData[0].FacebookId, 80, 80), Facebook.HttpMethod.GET, FriendPictureUrlCallback);
        }


    }


    /// <summary>
    /// Builds FriendData from friends.data. A friend with no scores, or a score of three characters
    /// or fewer, gets chapter 1, stage 1, score 0.
    /// </summary>
    public static List<FriendData> MyFriendsList(string response)
    {
        List<object> friends = DeserializeDataList(response, "friends");

        List<FriendData> returnList = new List<FriendData>();
        for (int i = 0; i < friends.Count; i++)
        {
            FriendData friend = new FriendData();
            Dictionary<string, object> dict = (Dictionary<string, object>)friends[i];

            friend.FacebookId = dict["id"].ToString();
            friend.FacebookName = dict["name"].ToString();
            if (dict.ContainsKey("scores"))
            {

                object scoresH;
                List<object> scores = new List<object>();
                if (dict.TryGetValue("scores", out scoresH))
                {
                    // Graph nests the score entries under scores.data.
                    scores = (List<object>)((Dictionary<string, object>)scoresH)["data"];
                }

                // Only the first entry in the friend's score list is read; an empty list counts as
                // no score.
                string score = scores.Count > 0 ? ((Dictionary<string, object>)scores[0])["score"].ToString() : string.Empty;
                // Decodes the layout written by FacebookScoreSave, which assumes a one-digit
                // chapter and a two-digit stage. For example, "31245" gives chapter 3, stage 12
                // and score 45, and the stage then becomes 13.
                if (score.Length > 3)
                {
                    friend.CurrentChapter = int.Parse(score.Substring(0, 1));
                    friend.CurrentStage = int.Parse(score.Substring(1, 2));
                    friend.Score = int.Parse(score.Substring(3, score.Length - 3));

                    // Moves to the next stage to play. "23010" gives stage 31, which wraps to
                    // chapter 3, stage 1. Past Game.LASTCHAPTER, the friend is held at the last
                    // chapter, stage 30.
                    if ((++friend.CurrentStage) > 30)
                    {
                        friend.CurrentStage = 1;
                        friend.CurrentChapter++;
                        if (friend.CurrentChapter > Game.LASTCHAPTER)
                        {
                            friend.CurrentChapter = Game.LASTCHAPTER;
                            friend.CurrentStage = 30;
                        }
                    }
                }
                else
                {
                    friend.CurrentChapter = 1;
                    friend.CurrentStage = 1;
                    friend.Score = 0;
                }
            }
            else
            {
                friend.CurrentChapter = 1;
                friend.CurrentStage = 1;
                friend.Score = 0;
            }

            returnList.Add(friend);
        }
        return returnList;
    }

    /// <summary>
    /// Returns the dialog's "to" list, or an empty list when no recipients were chosen.
    /// </summary>
    public static List<object> DeserializeIDs(string response)
    {
        var dict = Json.Deserialize(response) as Dictionary<string, object>;
        object idH;
        List<object> ids = new List<object>();
        if (dict.TryGetValue("to", out idH))
        {
            ids = (List<object>)idH;
        }
        return ids;
    }

    /// <summary>
    /// Returns response[key].data, or an empty list when the key is missing.
    /// </summary>
    public static List<object> DeserializeDataList(string response, string key)
    {
        var dict = Json.Deserialize(response) as Dictionary<string, object>;

        object idH;
        List<object> ids = new List<object>();
        if (dict.TryGetValue(key, out idH))
        {
            ids = (List<object>)((Dictionary<string, object>)idH)["data"];
        }

        return ids;
    }


    /// <summary>
    /// Builds a Graph picture path. For example, ("123", 80, 80) gives
    /// "/123/picture?g&amp;width=80&amp;height=80&amp;redirect=false". Because q always holds
    /// redirect=false, the query is always added. With redirect=false, Graph returns JSON with
    /// data.url instead of the image itself.
    /// </summary>
    public string RequestFacebookPictureUrl(string facebookID, int? width = null, int? height = null, string type = null)
    {
        string url = string.Format("/{0}/picture", facebookID);
        string q = width != null ? "&width=" + width.ToString() : string.Empty;
        q += height != null ? "&height=" + height.ToString() : string.Empty;
        q += type != null ? "&type=" + type : string.Empty;
        q += "&redirect=false";

        if (q != string.Empty)
        {
            url += "?g" + q;
        }

        return url;
    }

    void FriendPictureUrlCallback(FBResult result)
    {
        if (result.Error != null)
            return;
        string url = DeserializePictureURLString(result.Text);
        // Downloads the image from the returned URL on a coroutine.
        StartCoroutine(RequestImageFriend(url));
    }

    void MyPictureUrlCallback(FBResult result)
    {
        if (result.Error != null)
            return;
        string url = DeserializePictureURLString(result.Text);
        StartCoroutine(RequestImageMy(url));
    }

    public static string DeserializePictureURLString(string response)
    {
        // Reads data.url from the picture response, or returns null if url is absent.
        var dict = (Dictionary<string, object>)((Dictionary<string, object>)Json.Deserialize(response))["data"];
        object urlH = null;

        if (dict.TryGetValue("url", out urlH))
        {
            return (string)urlH;
        }

        return null;
    }

    /// <summary>
    /// Stores the downloaded texture in the friend at requestFriendImageCount and advances the
    /// index. It then either requests the next friend or, after the last friend, refreshes every
    /// StageIcon when the stage screen is showing.
    /// </summary>
    public IEnumerator RequestImageFriend(string url)
    {
        WWW www = new WWW(url);

        yield return www;

        if (www.error == null)
        {
            Debug.Log("Img Load" + url);
            FriendData friend = friendsData[requestFriendImageCount];
            friend.Picture = www.texture;
            friendsData.RemoveAt(requestFriendImageCount);
            friendsData.Insert(requestFriendImageCount,friend);
            requestFriendImageCount++;

            
            // Once every friend has a picture, the stage icons can show them.
            if (requestFriendImageCount >= friendsData.Count)
            {
                if (Game.gameState == GameState.STAGE)
                {
                    StageIcon[] icons = Game.pCtl.GetComponent<StageManager>().IconTrans.GetComponentsInChildren<StageIcon>();
                    foreach (StageIcon icon in icons)
                    {
                        icon.FriendImageSetting();
                    }
                }
                
            }
            else
            {
                FB.API(RequestFacebookPictureUrl(friendsData[requestFriendImageCount].FacebookId, 80, 80), Facebook.HttpMethod.GET, FriendPictureUrlCallback);
            }

        }
        else
        {
            Debug.Log("Img Load Fail : " + url);
        }

        // Releases the WWW's resources once the response has been read.
        www.Dispose();
        www = null;
    }

    public IEnumerator RequestImageMy(string url)
    {
        WWW www = new WWW(url);

        yield return www;

        if (www.error == null)
        {
            // Caches the player's picture and, on the stage screen, updates the train to show it.
            myPicture = www.texture;

            if (Game.gameState == GameState.STAGE)
            {
               GameObject.Find("Stages(Clone)").GetComponent<StageManager>().SetMyTrainPicture();
            }
            Debug.Log("Img Load" + url);
        }
        else
        {
            Debug.Log("Img Load Fail : " + url);
        }

        www.Dispose();
        www = null;
    }

    /// <summary>
    /// Downloads a URL and only logs whether it succeeded.
    /// </summary>
    public IEnumerator RequestImage(string url)
    {
        WWW www = new WWW(url);

        yield return www;

        if (www.error == null)
        {
            Debug.Log("Img Load" + url);
        }
        else
        {
            Debug.Log("Img Load Fail : " + url);
        }

        www.Dispose();
        www = null;
    }


    /// <summary>
    /// Posts progress as one number to /me/scores. For example, chapter 3, stage 7 and 45 stars
    /// give "3" + "07" + "45" = "30745".
    /// </summary>
    public void FacebookScoreSave()
    {
        if (FB.IsLoggedIn == false)
        {
            return;
        }
        var queryString = new Dictionary<string,string>();

        string chapterStr = Game.userData.userInfo.FINAL_CHAPTER.ToString();
        string stageStr = "0" + Game.userData.userInfo.FINAL_STAGE.ToString();
        // Pads the stage to two digits: "07" stays "07", and "012" becomes "12".
        stageStr = stageStr.Substring(stageStr.Length - 2, 2);

        queryString["score"] = chapterStr + stageStr + Game.userData.totalStar.ToString();

        FB.API("/me/scores", Facebook.HttpMethod.POST, delegate(FBResult result) { Debug.Log("Score submit result :" + result.Text); }, queryString);
    }

    void Update()
    {
        // The Space key re-posts the score and reloads friend data.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            FacebookScoreSave();
            RequestFriendsData();
        }
    }

}
