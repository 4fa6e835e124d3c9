/*
 * Moves a tail sprite at a constant velocity while it fades and shrinks, then deactivates it once
 * it is fully transparent.
 */
using UnityEngine;

public class PuzzleSkillTail : MonoBehaviour{
	public SpriteRenderer sprTail;
	public float fSpeedX = 0;
	public float fSpeedY = 0;
	
	private float fStarTime = 0;
	private float fEffTime = 0;
	private Vector3 vecPos;
	
	public void SetStart(){
		fStarTime = 0;
		fEffTime = 0;
		sprTail.color = new Color(1,1,1);
		// Alpha restarts at 1, and the current local position becomes the point that Update
		// advances.
		vecPos = transform.localPosition;
	}
	
	void Update (){
		fStarTime += Time.deltaTime;
		fEffTime += Time.deltaTime;
		
		vecPos.x += fSpeedX * Time.deltaTime;
		vecPos.y += fSpeedY * Time.deltaTime;
		
		transform.localPosition = vecPos;

		Color TailColor = sprTail.color;
		
		fStarTime += Time.deltaTime;
		// Alpha falls by one per second, so a tail lasts about one second, and its scale follows
		// alpha down to nothing.
		TailColor.a -= Time.deltaTime;
		transform.localScale = new Vector3(TailColor.a, TailColor.a, 1);
		sprTail.color = TailColor;
		if(TailColor.a < 0){
			gameObject.SetActive(false);
		}
	}
}
