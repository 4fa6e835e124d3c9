/*
 * Places the Annie model and its shadow at one screen point, and replays Annie_Waiting_1 whenever
 * more than 10 seconds pass without a new animation.
 */
using UnityEngine;

public class Annie : MonoBehaviour{
	public Animator anim;
	public float fAniTime;
	
	public GameObject shodowObj;
	
	private int iWaitingCnt = 0;
	
	public void SetAnnie(float posX, float posY){
		
		
		// Screen X is (Game.fWidth2 + posX) scaled by Game.fWidthRate, and Y likewise; that point
		// at depth 10 goes through camera3D for the model and through cameraBack for the shadow.
		float posWidth = (Game.fWidth2 + posX) * Game.fWidthRate;
		float posHeight = (Game.fHeight2 + posY) * Game.fHeightRate;
		
		Vector3 pos = Game.camera3D.ScreenToWorldPoint(new Vector3(posWidth, posHeight, 10F)); 
		
		fAniTime = Time.time;
		anim.transform.localPosition = pos;
		
		anim.transform.LookAt(Game.camera3D.transform);
		
		shodowObj.transform.localPosition = Game.cameraBack.ScreenToWorldPoint(new Vector3(posWidth, posHeight, 10F));
		
		
	}
	
	void Update (){
		if(Time.time - fAniTime > 10)
			PlayAni("Annie_Waiting_1");
			
	}
	
	public void PlayAni(string strPlayAni){
		fAniTime = Time.time;
		anim.Play(strPlayAni, -1, 0);
	}
	
	public void PlayAniNotWaiting(string strPlayAni){
		fAniTime = Time.time;
		anim.Play(strPlayAni, -1, 0);
		iWaitingCnt = 0;
	}
}
