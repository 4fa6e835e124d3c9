/*
 * A message row: PresentClick replays its animation and disables the present button until
 * PresentEnd re-enables it.
 */
using UnityEngine;

public class MessageItem : MonoBehaviour {
	public UILabel lbMsg1;
	public UILabel lbMsg2;
	public UILabel lbMsg3;
	public UILabel lbTime;
	public Animator messssageItemAnim;
	public BoxCollider buttonPre;
	
	
	void PresentClick()
	{
		print("MessagePopAll");
		messssageItemAnim.enabled = true;
		messssageItemAnim.Play("PresentClick" , -1 , 0);
		buttonPre.enabled = false;
	}
	
	void PresentEnd()
	{
		print("PresentEnd");
		buttonPre.enabled = true;
	}
}
