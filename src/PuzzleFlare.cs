/*
 * Shows a flare that starts at curPos, waits out fDelayTime if set, then plays "FlareMove" and
 * slides toward its puzzle piece over one second. It destroys itself once the piece reference is
 * null.
 */
using UnityEngine;

public class PuzzleFlare : MonoBehaviour {
	public Animator anim;
	[System.NonSerialized] public float fDelayTime = 0;
	[System.NonSerialized] public Vector3 curPos;
	[System.NonSerialized] public PuzzlePiece puzzlePiece;
	private float fMoveTime;
	
	public void SetStart() {
		float fScale = Random.Range(1.2f, 1.8f);
		fMoveTime = 0;
		gameObject.transform.localPosition = curPos;
		gameObject.transform.localScale = new Vector3(fScale, fScale);
		// With no delay the animation starts at once; a positive delay hands the start to Update's
		// countdown.
		if(fDelayTime == 0) {
			anim.Play("FlareMove", -1, 0f);
		}
	}
	//-----------------------------------------------------------------------
	void Update() {
		if(puzzlePiece == null) {
			Destroy(gameObject);
			return;
		}
		if(fDelayTime > 0) {
			fDelayTime -= Time.deltaTime;
			if(fDelayTime <= 0) {
				anim.Play("FlareMove", -1, 0f);
			}
			return;
		}
		fMoveTime += Time.deltaTime;
		// The clamp makes the flare settle on the piece after one second, while it keeps following
		// the piece's current position each frame.
		if(fMoveTime > 1.0f) fMoveTime = 1.0f;
		
		gameObject.transform.localPosition = Vector3.Lerp(curPos, puzzlePiece.transform.localPosition, fMoveTime);
	}
	//-----------------------------------------------------------------------
	void FlareAnimationEnd() {
		gameObject.SetActive(false);
	}
}
