/*
 * Drives one pooled effect object: while bMoveAni is set, Update slides it from StartPos to EndPos
 * over half a second, ClueMake starts that slide and awards 2500 points, and the end handlers hide
 * the object, with ClueEnd also notifying Game.pCtl.
 */
using UnityEngine;

public class PuzzleEffect : MonoBehaviour {
	public Animator anim;
	public SpriteRenderer[] sprRander;

	private float fAnimation = 0.0f;
	private bool bMoveAni = false;
	public Vector3 StartPos;
	public Vector3 EndPos;

	void Update(){
		if(bMoveAni){
			fAnimation += Time.deltaTime;
			// Clamping to 0.5 makes the final Lerp factor exactly 1, so 0.48 plus a 0.05 frame
			// lands on EndPos and the flag stops further moves.
			if(fAnimation > 0.5f){
				bMoveAni = false;
				fAnimation = 0.5f;
			}
			gameObject.transform.localPosition = Vector3.Lerp(StartPos, EndPos, fAnimation * 2.0f);
		}
	}

	void PuzzleEffEnd(){
		gameObject.SetActive(false);
	}

	void ClueMake(){
		bMoveAni = true;
		fAnimation = 0.0f;
		gameObject.GetComponent<Animator>().Play("Clue_effe_reduce", -1, 0);

		StartPos = gameObject.transform.localPosition;
		EndPos = Game.puzCtl.puzzleTop.missionObj.transform.position;
		Game.puzEffMaker.MakeScoreEffect(StartPos, 2500, 0, false);
	}

	//  클루 이펙트가 끝났을시 파이스들을 삭제
	void ClueEnd(){
		Game.pCtl.SendMessage("ClueEnd");
		gameObject.SetActive(false);
	}
}
