/*
 * Moves a skill star in a straight line each frame, drops trail effects every 0.1 s and
 * deactivates the star once it leaves the screen bounds. SetStart must be called on each launch to
 * reset the timers, restart the animation and take the starting position.
 */
using UnityEngine;

public class SkillStar : MonoBehaviour{
	Vector3 vecPos;
	public float fSpeedX;
	public float fSpeedY;
	
	private float fStarTime = 0;
	private float fStarTailMake = 0.5f;
	
	private float fEffTime = 0;
	private float fEffMake = 0.1f;
	
	private float tailSpeed;
	
	public Animator anim;
	
	public void SetStart(){
		fStarTime = 0;
		fEffTime = 0;
		anim.Play("SkillstarAni", -1, 0);
		vecPos = transform.localPosition;
	}
	
	void Update () {
		fStarTime += Time.deltaTime;
		fEffTime += Time.deltaTime;
		
		vecPos.x += fSpeedX * Time.deltaTime;
		vecPos.y += fSpeedY * Time.deltaTime;
		
		transform.localPosition = vecPos;
		
		if(fEffTime > fEffMake){
			fEffTime -= fEffMake;
			
			float xPos,yPos;
			
			// The tail moves along the star's axis at a tenth of its speed, with a random sideways
			// drift up to that size; speed 800 gives 80 and a drift in [-80, 80].
			if(fSpeedX != 0){
				xPos = fSpeedX/10;
				tailSpeed = Game.ABS(xPos);
				yPos = Random. Range(-tailSpeed,tailSpeed);
			}else{
				yPos = fSpeedY/10;
				tailSpeed = Game.ABS(yPos);
				xPos = Random. Range(-tailSpeed,tailSpeed);
			}
			Game.puzEffMaker.MakeSkillTail(transform.position, xPos, yPos);
		}
		
		if((vecPos.x > Game.fWidth2) || (vecPos.x < -Game.fWidth2) || (vecPos.y > Game.fHeight2) || (vecPos.y < -Game.fHeight2)) gameObject.SetActive(false);
		
	}
}
