/*
 * Shows an integer as a row of digit sprites centred on the object's origin, and plays "ScoreAni"
 * each time it starts. NumberEnd hides the digits and the object.
 */
using UnityEngine;

public class PuzzleNumber : MonoBehaviour {
	public SpriteRenderer[] sprImage;
	public GameObject numberObj;
	public int iNumColor = 0;
	public int iNumber = 0;
	public int iWidth;
	private int iCipher = 0;
	public Vector3 myVec;
	public Animator anim;
	//-----------------------------------------------------------------------
	public void SetStart() {
		bool bNumber = true;
		iCipher = 0;
		iWidth = 0;
		anim.Play("ScoreAni", -1, 0f);
		// Digits fill sprImage from index 0, least significant first. A value of 0 still shows one
		// "0" digit, and any digits beyond the array length are dropped.
		for(int i=0; i<sprImage.Length; i++) {
			if(bNumber) {
				sprImage[i].gameObject.SetActive(true);
				sprImage[i].sprite = GetScoreNumSprite(iNumber % 10);
				iWidth += (int)sprImage[i].sprite.rect.width;
				iCipher++;
			} else {
				sprImage[i].gameObject.SetActive(false);
			}
			// iNumber is used up here, so it must be set again before the next SetStart.
			iNumber /= 10;
			if(iNumber == 0) {
				bNumber = false;
			}
		}
		// Adds one pixel for each gap between digits.
		iWidth += iCipher - 1;
		// Placement starts from the most significant digit at the left. For two 10-pixel digits,
		// iWidth is 21 and ePos starts at -10/… integer maths gives -10+5 = -5, then moves 10 to
		// land the second digit at 5.
		int ePos = (-iWidth / 2) + (int)(sprImage[iCipher - 1].sprite.rect.width / 2);
		for(int i = iCipher - 1; i > -1; i--) {
			sprImage[i].transform.localPosition = new Vector3(ePos, 0f);
			if(i == 0) {
				break;
			}
			ePos += (int)(sprImage[i].sprite.rect.width / 2 + sprImage[i - 1].sprite.rect.width / 2);
		}
		transform.localPosition = myVec;
	}
	//-----------------------------------------------------------------------
	Sprite GetScoreNumSprite(int number) {
		// iNumColor values 1 to 7 pick a prefix, and any other value falls back to White_. The
		// prefix plus the digit forms the key looked up in Game.htScoreSprite.
		string color = "White_";
		switch(iNumColor) {
		case 1:
			color = "Blue_";
			break;
		case 2:
			color = "darkblue_";
			break;
		case 3:
			color = "Green_";
			break;
		case 4:
			color = "orange_";
			break;
		case 5:
			color = "Red_";
			break;
		case 6:
			color = "Violet_";
			break;
		case 7:
			color = "Yellow_";
			break;
		}
		color += number.ToString();
		return (Sprite)Game.htScoreSprite[color];
	}
	//-----------------------------------------------------------------------
	void NumberEnd() {
		for(int i=0; i<sprImage.Length; i++) {
			sprImage[i].gameObject.SetActive(false);
		}
		gameObject.SetActive(false);
	}
}
