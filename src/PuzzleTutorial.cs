/*
 * Shows one tutorial step: Start spawns the prefab and text for explaneNum 1 to 7, and the button,
 * once shown, sends TutorialOk to the controller and removes the whole step.
 */
using UnityEngine;

public class PuzzleTutorial : MonoBehaviour{
	
	public int explaneNum = 0;
	private GameObject tutoObj;
	public GameObject buttonObj;
	
	public UILabel lbTxt;
	// Use this for initialization
	void Start (){
		if(explaneNum > 0 && explaneNum < 8){
			tutoObj = (GameObject)Instantiate(Game.GetResourceList("Tutorial/Tuto_" + explaneNum));
			tutoObj.transform.parent = this.transform;
			tutoObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			tutoObj.GetComponent<AnimationFunc>().targetObj = gameObject;
			
			lbTxt.text = (string)Game.dat.htTutorial[explaneNum];
		}
	}
	void TutorialButtonOn(){
		this.buttonObj.SetActive(true);
	}
	
	public void OnButtonClick(){
		Game.pCtl.SendMessage("TutorialOk");
		Destroy(this.gameObject);
	}
}
