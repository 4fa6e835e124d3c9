/*
 * A world map planet icon. SetStar with index 0 adds a planet prefab, turns on button scaling and
 * starts a spaceship orbiting the planet. Any other index loads a texture named after the index,
 * sizes the UITexture to it and shows the lock sprite. StarClk switches to the STAGE state only
 * for the object named "Star1", which AreaManager gives to index 0.
 */
using UnityEngine;
using System.Collections;

public class AreaIcon : MonoBehaviour {
	
	public UILabel label_Name;
	public UITexture StarImage;
	public UISprite LockSprite;
	public UIButtonScale nowScale;
	
	public Transform ShipTrans;
	Transform Ship;
	
	Vector3 TempPos = Vector3.zero;
	Vector3 TempSpin = Vector3.zero;
	float Spinspeed = 2;
	
	// Use this for initialization
	public void SetStar(int _idx){
		// Every index gets the same name text.
		label_Name.text = "Jupiter";
		
		if(_idx == 0){
			NGUITools.AddChild(gameObject, Resources.Load("pjcR/Worldmap/WM_Planet00") as GameObject);
			nowScale.enabled = true;
			
			Ship = NGUITools.AddChild(gameObject, Resources.Load("pjcR/Worldmap/Spaceship") as GameObject).transform;
			Ship.parent = ShipTrans;
			
			TempSpin.z = -1;
			StartCoroutine("ShipMoveAni");
		}
		else
		{
			Texture starTex = Resources.Load("pjcR/image/Stars/Worldmap_planet0"+_idx) as Texture;
			StarImage.mainTexture = starTex;
			StarImage.width = starTex.width;
			StarImage.height = starTex.height;
			LockSprite.enabled = true;
		}
	}
	
	IEnumerator ShipMoveAni(){
		// The loop runs 720 steps; i / 2 is integer division, so each angle passed to Game.Sin and
		// Game.Cos repeats for two steps, on a radius of 260. The coroutine then restarts itself.
		for(int i=0; i< 360*Spinspeed; i++){
			TempPos.x = Game.Sin( i /2 ) * 260;
			TempPos.y = Game.Cos( i /2 ) * 260;
			ShipTrans.localPosition = TempPos;
			// TempSpin.z of -1 divided by Spinspeed 2 turns the ship -0.5 on z at each step.
			ShipTrans.Rotate(TempSpin / Spinspeed);
			yield return new WaitForFixedUpdate();
		}
		StartCoroutine("ShipMoveAni");
	}
	
	public void StarClk(){
		if( transform.name == "Star1"){
			Game.gameState = GameState.STAGE;
			Game.bStateChange = true;
		}
	}
	
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
