/*
 * Runs a magnifier through four stages once SetStart puts it at curPos with zero scale. It waits
 * out fDelayTime, grows to 1.5 scale, and glides toward the selected piece. It then shrinks to
 * nothing and deactivates itself.
 */
using UnityEngine;

public class PuzzleMagnifier : MonoBehaviour {
	public Animator anim;
	[System.NonSerialized] public float fDelayTime = 0;
	[System.NonSerialized] public Vector3 curPos;
	[System.NonSerialized] public Vector3 movePos;
	[System.NonSerialized] public PuzzlePiece selPiece;
	private MAGNIFIER_ANIMATION magAni;
	private enum MAGNIFIER_ANIMATION {
		WAIT,
		SCALE,
		MOVE,
		FINISH
	};
	private float fMoveTime;
	private float fScale = 0f;
	
	public void SetStart() {
		fMoveTime = 0;
		fScale = 0f;
		magAni = MAGNIFIER_ANIMATION.WAIT;
		gameObject.transform.localPosition = curPos;
		gameObject.transform.localScale = new Vector3(fScale, fScale);
		
	}
	//-----------------------------------------------------------------------
	void Update() {
		switch(magAni) {
		case MAGNIFIER_ANIMATION.WAIT:
			fDelayTime -= Time.deltaTime;
			if(fDelayTime < 0f) {
				magAni = MAGNIFIER_ANIMATION.SCALE;
				fMoveTime = 0;
			}
			break;
		case MAGNIFIER_ANIMATION.SCALE:
			fMoveTime += Time.deltaTime;
			// Scale grows three units per second and reaches the 1.5 cap after 0.5 s; for example,
			// 0.3 s gives 0.9.
			fScale = fMoveTime * 3f;
			if(fScale > 1.5f) {
				fScale = 1.5f;
			}
			if(fMoveTime > 0.5f) {
				magAni = MAGNIFIER_ANIMATION.MOVE;
				fMoveTime = 0;
			}
			gameObject.transform.localScale = new Vector3(fScale, fScale);
			break;
		case MAGNIFIER_ANIMATION.MOVE:
			// The doubled step makes the move take half a second.
			fMoveTime += Time.deltaTime * 2f;
			if(fMoveTime > 1.0f) {
				fMoveTime = 1.0f;
				magAni = MAGNIFIER_ANIMATION.FINISH;
			}
			if(selPiece != null) {
				// Reading the piece each frame keeps the target current if the piece moves; if
				// selPiece is null, the last movePos is used.
				movePos = selPiece.transform.localPosition;
			}
			gameObject.transform.localPosition = Vector3.Lerp(curPos, movePos, fMoveTime);
			break;
		case MAGNIFIER_ANIMATION.FINISH:
			// FINISH begins with fMoveTime at 1, so scale falls from 1.5 to 0 over half a second
			// before deactivation.
			fMoveTime -= Time.deltaTime * 2f;
			if(fMoveTime < 0f) {
				fMoveTime = 0f;
				gameObject.SetActive(false);
			}
			fScale = fMoveTime * 1.5f;
			gameObject.transform.localScale = new Vector3(fScale, fScale);
			break;
		}
		
	}
}
