/*
 * Positions the Holmes model and its shadow from a screen offset and, while idle, cycles through
 * base and waiting clips every 12 seconds.
 */
using UnityEngine;

public class Holmes : MonoBehaviour{
	public Animator anim;
	public float fAniTime;
	
	public GameObject shodowObj;
	
	private int iWaitingCnt = 0;
	
	public void SetHolmes(float posX, float posY){
		
		
		float posWidth = (Game.fWidth2 + posX) * Game.fWidthRate;
		float posHeight = (Game.fHeight2 + posY) * Game.fHeightRate;
		
		Vector3 pos = Game.camera3D.ScreenToWorldPoint(new Vector3(posWidth, posHeight, 10F)); 
		
		fAniTime = Time.time;
		anim.transform.localPosition = pos;
		
		anim.transform.LookAt(Game.camera3D.transform);
		
		shodowObj.transform.localPosition = Game.cameraBack.ScreenToWorldPoint(new Vector3(posWidth, posHeight, 10F));
		
		
	}
	
	void Update (){
		if(Time.time - fAniTime > 12){
			// Each idle step plays one clip and advances iWaitingCnt: counts 0, 2 and 4 give
			// Base_0, counts 1 and 3 give Waiting_1, and 5 plays Waiting_2 and restarts at 0, so
			// the loop is six clips 12 seconds apart.
			switch(iWaitingCnt){
				case 0:
				case 2:	
				case 4:	
						PlayAni("Holmes_Base_0");
						break;
				case 1:
				case 3:	
						PlayAni("Holmes_Waiting_1");
						break;
				default:
						PlayAni("Holmes_Waiting_2");
						iWaitingCnt = 0;
						return;
			}
			iWaitingCnt++;
		}
			
	}
	
	private void PlayAni(string strPlayAni){
		fAniTime = Time.time;
		anim.Play(strPlayAni, -1, 0);
	}
	
	public void PlayAniNotWaiting(string strPlayAni){
		fAniTime = Time.time;
		anim.Play(strPlayAni, -1, 0);
		// Restarts the idle cycle from Base_0.
		iWaitingCnt = 0;
	}
}
