/*
 * A message popup. On start it fills the grid with 13 rows from the FaceBook/MessageItem resource,
 * lays them out and adds one to Game.popUpCount; OnDestroy takes that one back and never lets the
 * count go below 0. CloseClick and AllClick replay their animation and disable their button until
 * the matching End method re-enables it. CloseEnd also destroys the popup.
 */
using UnityEngine;

public class MessagePop : MonoBehaviour {

	public UIGrid MessageList;
	public UIScrollView scrollView;
	public Animator messagePopAnim;
	public BoxCollider buttonXCol,buttonAllCol;
	
	void Start () {
		InitItem();
	}
	public void InitItem()
	{
		messagePopAnim.enabled = false;
		{
			int len = 13;
			
			for (int i = 0; i < len; i++)
			{
				Object itemObj;
				MessageItem item;
				itemObj= Instantiate(Resources.Load ("FaceBook/MessageItem"),new Vector3(0,0,0) , Quaternion.identity);
				item = (itemObj as GameObject).GetComponent<MessageItem>();
				item.transform.parent = MessageList.transform;
				item.transform.localScale = new Vector3(1,1,1);
			}
		}		
		
		MessageList.repositionNow = true;
		MessageList.Reposition();
		scrollView.ResetPosition();
		// TopUI's popup openers do nothing while this count is above 0.
		Game.popUpCount++;
	}
	
	public void CloseClick()
	{
		print("CloseClick");
		messagePopAnim.enabled = true;
		messagePopAnim.Play("CloseClick" , -1 , 0);
		buttonXCol.enabled = false;
	}
	
	void CloseEnd()
	{
		messagePopAnim.enabled = false;
		buttonXCol.enabled = true;
		Destroy(this.gameObject);
		print("CloseEnd");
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
		messagePopAnim.enabled = true;
		messagePopAnim.Play("AllClick" , -1 , 0);
		buttonAllCol.enabled = false;
	}
	
	void AllEnd()
	{
		messagePopAnim.enabled = false;
		buttonAllCol.enabled = true;
		print("AllEnd");
	}
}
