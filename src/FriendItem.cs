using UnityEngine;

/// <summary>
/// Row component created from FaceBook/FriendItem by FriendPop; it carries its NumberMgr.
/// </summary>
public class FriendItem : MonoBehaviour {
	public NumberMgr numMgr;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
