/*
 * Builds one board cell from a packed integer: MakeTile splits blockData into layer digits, and
 * SetTile turns them into child objects, sprites and the move, remove and select flags. Bulbs and
 * skill eaters keep their spawned object in obstacleObj, and a finished skill eater is rebuilt
 * through SetTile. Counters on Game track rocks, skill eaters and running animations.
 */
using UnityEngine;
using System;

public class PuzzleTile : MonoBehaviour{
	public SpriteRenderer sprBack;
	public SpriteRenderer sprLayer3;
	public GameObject coverObj;
	public GameObject borderObj;

	public Animator anim;

	private PuzzleFish fishObj;
	
	[NonSerialized]
	public GameObject obstacleObj;
	
	[NonSerialized]
	public int myIndex = 0;

	public ComboNum comboNum;
	
	[NonSerialized]
	public int blockData;
	[NonSerialized]
	public int layer1;
	[NonSerialized]
	public int layer2;
	[NonSerialized]
	public int layer3;
	[NonSerialized]
	public int layer4;
	[NonSerialized]
	public int layer5;
	
	[NonSerialized]
	public bool bTileSpace = true;
	[NonSerialized]
	public bool bTileMove = false;
	[NonSerialized]
	public bool bPieceRemove = false;
	[NonSerialized]
	public bool bPrison = false;
	[NonSerialized]
	public bool bRock = false;
	[NonSerialized]
	public bool bBulb = false;
	[NonSerialized]
	public bool bCheckSelect = false;
	[NonSerialized]
	public bool bSkillEater = false;
	
	private bool bAnimation = false;
	public void MakeTile(int makeIdx){
		myIndex = makeIdx;
		
	    // Decimal digits are peeled off from the right and blockData is consumed: 123021 gives
	    // layer1 1, layer2 2, layer3 0, layer4 23 (two digits) and layer5 1.
	    layer1 = blockData % 10;
		blockData = blockData / 10;
	    layer2 = blockData % 10;
		blockData = blockData / 10;
	    layer3 = blockData % 10;
		blockData = blockData / 10;
	    layer4 = blockData % 100;
		blockData = blockData / 100;
	    layer5 = blockData; 

		SetTile();
	}
	public void SetTile(){
		bAnimation = false;
		bTileSpace = true;
		bTileMove = true;
		bPieceRemove = true;
		bPrison = false;
		bCheckSelect = true;
		bSkillEater = false;
		bRock = false;
		// A zero in layer1 means no cell, so every flag is cleared and the object is hidden.
		if(layer1 == 0){
			bTileSpace = false;
			bTileMove = false;
			bPieceRemove = false;
			bCheckSelect = false;
			
			gameObject.SetActive(false);
		
			return;
		}
		// A fish is spawned only once, for layer2 values 1 to 8, and is reused on later SetTile
		// calls.
		if(layer2 > 0 && layer2 < 9 && fishObj == null){
			fishObj = ((GameObject)Instantiate(Game.GetResourceList("Play/FishObj"))).GetComponent<PuzzleFish>();
			fishObj.transform.parent = transform;
			fishObj.transform.localPosition = new Vector3(0, 0, 0);
			fishObj.SetFishObj(layer2);
		}
		if(layer3 > 0) MakeClearBlock();
		else sprLayer3.gameObject.SetActive(false);
		if(layer4 > 0) MakeObstacle();
		else coverObj.SetActive(false);
	}
	
	private void MakeClearBlock(){
		sprLayer3.gameObject.SetActive(true);
		sprLayer3.sprite = Game.GetObstacleSprite("clear_block_" + layer3 % 10);
	}
	private void MakeObstacle(){
		string strSprite = string.Empty;

		bTileMove = false;
		bPieceRemove = false;
		bCheckSelect = false;
		// The tens digit selects the obstacle kind and the units digit its stage, so 41 is a rock
		// at stage 1; bulb and skill eater return early without using coverObj.
		switch(layer4 / 10){
			case 1: strSprite += "Obstacle_Ice_" + layer4 % 10; break;
			case 2: 
				strSprite += "Block" + layer4 % 10;
				bTileSpace = false;
				break;
			case 3: 
				MakeBulb(); 
				bPieceRemove = true;
				return;
			case 4: 
				strSprite += "rock" + layer4 % 10; 
				bTileSpace = false;
				bRock = true;
				Game.iRockCount++;
				break;
			case 5: MakeSkillEater(); return;
			case 6: 
				strSprite += "prison"; 
				bPrison = true;
				bPieceRemove = true;
				break;
		}
		coverObj.SetActive(true);
		SpriteRenderer sprRender = coverObj.GetComponent<SpriteRenderer>();
		sprRender.sprite = Game.GetObstacleSprite(strSprite);
	}
	public void SetBulb(){
		// A bulb at stage 0 shows only its light1 sprite, stops animating and cannot be selected;
		// any other stage animates and can be selected.
		if(layer4 % 10 == 0){
			SpriteRenderer[] allRenderers = obstacleObj.GetComponentsInChildren<SpriteRenderer>();
			for(int i = 0 ; i < allRenderers.Length ; i++){
				if(allRenderers[i].name == "light1") allRenderers[i].enabled = true;
				else allRenderers[i].enabled = false;
			}
			obstacleObj.GetComponent<Animator>().enabled = false;
			bCheckSelect = false;
		}
		else{
			obstacleObj.GetComponent<Animator>().enabled = true;
			bCheckSelect = true;
		}
	}
	private void MakeBulb(){
		if(obstacleObj == null){
			obstacleObj = (GameObject)Instantiate(Game.GetResourceList("Play/BulbObj"));
			obstacleObj.transform.parent = transform;
			obstacleObj.transform.localPosition = new Vector3(0, 0, 0);

		}
		SetBulb();
		bPieceRemove = true;
		bTileMove = true;
		bBulb = true;
	}
	private void MakeSkillEater(){
		if(obstacleObj == null){
			obstacleObj = (GameObject)Instantiate(Game.GetResourceList("Play/Obstacle/Obstacle_Skill_Eater"));
			obstacleObj.transform.parent = transform;
			obstacleObj.transform.localPosition = new Vector3(0, 0, 0);
			// The spawned eater reports to this tile, and anim is swapped to the eater's Animator
			// so SetSkillEaterAnimation drives it.
			obstacleObj.GetComponent<AnimationFunc>().targetObj = gameObject;
			anim = obstacleObj.GetComponent<Animator>();
		}
		SetSkillEaterAnimation();
		bTileMove = false;
		bPieceRemove = false;
		bTileSpace = false;
		bSkillEater = true;
		Game.iSkillEaterCount++;
	}
	public void SetSkillEaterAnimation(){
		// bAnimation stops a replay while a clip runs, so Game.iSkillEaterAni is raised once per
		// clip and matches the single decrement in SkillEaterAniEnd.
		if(bAnimation)return;
		bAnimation = true;
		anim.Play("Obstacle_Skill_Eater_" + layer4 % 10, -1, 0f);
		Game.iSkillEaterAni++;
	}
	private void SkillEaterAniEnd(){
		Game.iSkillEaterAni--;
		bAnimation = false;
		// Stage 0 means the eater is finished: layer4 is cleared so SetTile rebuilds a plain cell,
		// and the controller is told which index opened.
		if(layer4 % 10 == 0){
			layer4 = 0;
			Destroy(obstacleObj);
			SetTile();
			Game.iSkillEaterCount--;
			
			Game.pCtl.SendMessage("SkillEaterAniEnd", myIndex);
		}
	}
	
	public void MakeFishEffect(){
		// Needs a fish made by SetTile; reparenting it to the controller lets it move on its own,
		// apart from this tile.
		fishObj.transform.parent = Game.pCtl.transform;
		fishObj.SetMoveFishObj();
		Game.iFishAni++;
	}
}
