/*
 * A friend-list popup. On start it fills the grid with 13 rows from the FaceBook/FriendItem
 * resource, lays them out and adds one to Game.popUpCount; OnDestroy takes that one back and never
 * lets the count go below 0. Close, All and Send each replay their animation and disable their
 * button collider until the matching End method re-enables it. CloseEnd also destroys the popup.
 */
using UnityEngine;

public class FriendPop : MonoBehaviour {

	public UIGrid FriendList;
	public UIScrollView scrollView;
	public Animator friendPopAnim;
	public BoxCollider buttonXCol,buttonSendCol,buttonAllCol;
	
	void Start () {
		InitItem();
	}
	public void InitItem()
	{
		friendPopAnim.enabled = false;
		{
			int len = 13;
			
			for (int i = 0; i < len; i++)
			{
				Object itemObj;
				FriendItem item;
				itemObj= Instantiate(Resources.Load ("FaceBook/FriendItem"),new Vector3(0,0,0) , Quaternion.identity);
				item = (itemObj as GameObject).GetComponent<FriendItem>();
				// Reparenting keeps the world scale, so localScale is reset to 1 under the grid.
				item.transform.parent = FriendList.transform;
				item.transform.localScale = new Vector3(1,1,1);
			}
		}		
		
		FriendList.repositionNow = true;
		FriendList.Reposition();
		scrollView.ResetPosition();
		Game.popUpCount++;
	}
	
	public void CloseClick()
	{
		print("CloseClick");
		friendPopAnim.enabled = true;
		// Layer -1 with time 0 restarts the first state of that name from its beginning.
		friendPopAnim.Play("CloseClick" , -1 , 0);
		buttonXCol.enabled = false;
	}
	
	void CloseEnd()
	{
		friendPopAnim.enabled = false;
		buttonXCol.enabled = true;
		Destroy(this.gameObject);
	}
	
	void OnDestroy()
	{
		Game.popUpCount--;
		if (Game.popUpCount < 0) // 혹시몰라 방어적으로 붙여둠
		{
			Game.popUpCount = 0;
		}
	}
	
	public void AllClick()
	{
		print("AllClick");
		friendPopAnim.enabled = true;
		friendPopAnim.Play("AllClick" , -1 , 0);
		buttonAllCol.enabled = false;
	}
	
	void AllEnd()
	{
		friendPopAnim.enabled = false;
		buttonAllCol.enabled = true;
		print("AllEnd");
	}
	
	public void SendClick()
	{
		print("SendClick");
		friendPopAnim.enabled = true;
		friendPopAnim.Play("SendClick" , -1 , 0);
		buttonSendCol.enabled = false;
	}
	
	void SendEnd()
	{
		friendPopAnim.enabled = false;
		buttonSendCol.enabled = true;
		print("AllEnd");
	}
}
