/*
 * Draws one board cell according to its BlockType. SetCoverObj, run from Start, hides empty cells,
 * puts a Resources sprite on the cover for brick, ice, bulb and cake types, and creates an
 * animated obstacle child for T-box and skill-eater types. ChangeTBoxAnimation and
 * ChangeEaterAnimation play the next lower level. TboxChange and SkillEaterChange, marked as
 * animation-invoked, then lower blockType and report myIndex to Game.pCtl with SendMessage.
 * bStartAni keeps those two from acting during the initial level animation. SetCombo and
 * ResetCombo drive the combo border and number.
 */
using UnityEngine;

public class Tile : MonoBehaviour
{
	public SpriteRenderer sprBack;
	public GameObject coverObj = null;
	public GameObject bulbObj = null;
	public GameObject borderObj = null;
	public Animator anim;

	public BlockType blockType;
	
	public GameObject obstacleObj = null;
	/// <summary>
	/// The tile's board index, sent with the TboxChangeEnd and SkillEaterChangeEnd messages.
	/// </summary>
	public int myIndex;
	/// <summary>
	/// Set by the first ChangeEaterAnimation and cleared by SkillEaterChange. While it is set, a
	/// further hit lowers the level at once.
	/// </summary>
	public bool bSkillEaterAni = false;
	public ComboNum comboNum = null;
	public int iComboNum = 0;
	
	/// <summary>
	/// True from the setup animation until a change animation starts. While true, TboxChange and
	/// SkillEaterChange return without acting.
	/// </summary>
	bool bStartAni = true;
	
	void Start()
	{
		iComboNum = 0;
		SetCoverObj();
	}	

	void MakeTbox()
	{
		obstacleObj = Instantiate(Game.GetResourceList("Play/Obstacle/Obstacle_Tbox")) as GameObject;		
		obstacleObj.transform.parent = transform;
		obstacleObj.transform.localPosition = new Vector3(0,0);		
		// Points the obstacle's AnimationFunc back at this tile.
		obstacleObj.GetComponent<AnimationFunc>().targetObj = gameObject;
		SetTboxAnimation();
	}

	void MakeSkillEater()
	{
		obstacleObj = Instantiate(Game.GetResourceList("Play/Obstacle/Obstacle_Skill_Eater")) as GameObject;		
		obstacleObj.transform.parent = transform;
		obstacleObj.transform.localPosition = new Vector3(0,0);		
		obstacleObj.GetComponent<AnimationFunc>().targetObj = gameObject;
		anim = obstacleObj.GetComponent<Animator>();
		SetSkillEaterAnimation();
	}
	
	public void SetCoverObj()
	{
		string obstacleName = "";
		
		switch(blockType)
		{
		case BlockType.BLOCK_EMPTY:
			// An empty cell deactivates the whole tile as well as its cover.
			gameObject.SetActive(false);
			coverObj.SetActive(false);
			break;
			
		case BlockType.BLOCK_BRICKS_1:
			obstacleName = "Play/NewImage/Obstacle_Brick_1";
			break;
			
		case BlockType.BLOCK_BRICKS_2:
			obstacleName = "Play/NewImage/Obstacle_Brick_2";
			break;
			
		case BlockType.BLOCK_BRICKS_3:
			obstacleName = "Play/NewImage/Obstacle_Brick_3";
			break;
			
		case BlockType.BLOCK_ICE_1:
			obstacleName = "Play/NewImage/Obstacle_Ice_1";
			break;
			
		case BlockType.BLOCK_ICE_2:
			obstacleName = "Play/NewImage/Obstacle_Ice_2";
			break;
			
		case BlockType.BLOCK_ICE_3:
			obstacleName = "Play/NewImage/Obstacle_Ice_3";
			break;
			
		case BlockType.BLOCK_BULB_ON:
			// A lit bulb shows the bulb object instead of a cover sprite.
			coverObj.SetActive(false);
			bulbObj.SetActive(true);
			break;

		case BlockType.BLOCK_BULB_OFF:
			bulbObj.SetActive(false);
			obstacleName = "Play/NewImage/Obstacle_Bulb_0";
			break;
		case BlockType.BLOCK_CAKE:
			obstacleName = "Play/NewImage/Obstacle_Cake_Base_0";
			break;
		case BlockType.BLOCK_TBOX_1:
		case BlockType.BLOCK_TBOX_2:
		case BlockType.BLOCK_TBOX_3:
			MakeTbox();
			break;
		case BlockType.BLOCK_SKILL_EATER_1:
		case BlockType.BLOCK_SKILL_EATER_2:
		case BlockType.BLOCK_SKILL_EATER_3:
			MakeSkillEater();
			break;
		default:
			coverObj.SetActive(false);
			break;
		}
		
		// Only types that set a sprite path turn the cover on. T-box and skill-eater cases leave
		// coverObj as it was.
		if( obstacleName != "" )
		{
			coverObj.SetActive(true);
			SpriteRenderer sprite = coverObj.GetComponent<SpriteRenderer>();
			sprite.sprite = Resources.Load<Sprite>(obstacleName);
		}						
	}
	
	// 템상자 변경
	void SetTboxAnimation()
	{
		bStartAni = true;
		switch(blockType)
		{
		case BlockType.BLOCK_TBOX_1:
			// Play with layer -1 and time 0 restarts the state from its beginning. Level n plays
			// Tbox_n.
			obstacleObj.GetComponent<Animator>().Play ("Obstacle_Tbox_1", -1, 0);
			break;
		case BlockType.BLOCK_TBOX_2:
			obstacleObj.GetComponent<Animator>().Play ("Obstacle_Tbox_2", -1, 0);
			break;
		case BlockType.BLOCK_TBOX_3:
			obstacleObj.GetComponent<Animator>().Play ("Obstacle_Tbox_3", -1, 0);
			break;
		}
	}
	
	/// <summary>
	/// Plays the animation one level lower, so TBOX_2 plays Tbox_1. blockType is unchanged until
	/// TboxChange runs, and a chain effect is spawned at the tile's position.
	/// </summary>
	public void ChangeTBoxAnimation()
	{
		bStartAni = false;
		switch(blockType)
		{
		case BlockType.BLOCK_TBOX_1:
			obstacleObj.GetComponent<Animator>().Play ("Obstacle_Tbox_0", -1, 0);			
			break;
		case BlockType.BLOCK_TBOX_2:
			obstacleObj.GetComponent<Animator>().Play ("Obstacle_Tbox_1", -1, 0);
			break;
		case BlockType.BLOCK_TBOX_3:
			obstacleObj.GetComponent<Animator>().Play ("Obstacle_Tbox_2", -1, 0);
			break;
		}

        GameObject chainObj = Instantiate(Game.GetResourceList("Play/NewEffect/Obstacle_Tbox_Chain")) as GameObject;
        chainObj.transform.localPosition = transform.localPosition;
    }

	void SetSkillEaterAnimation()
	{
		bStartAni = true;
		switch(blockType)
		{
		case BlockType.BLOCK_SKILL_EATER_1:
			anim.Play ("Obstacle_Skill_Eater_1", -1, 0);
			break;
		case BlockType.BLOCK_SKILL_EATER_2:
			anim.Play ("Obstacle_Skill_Eater_2", -1, 0);
			break;
		case BlockType.BLOCK_SKILL_EATER_3:
			anim.Play ("Obstacle_Skill_Eater_3", -1, 0);
			break;
		}
	}
	
	public void ChangeEaterAnimation()
	{
		bStartAni = false;
		// A hit while an earlier eater change is still pending lowers the type first. For example,
		// EATER_3 hit twice plays Eater_2 and then Eater_1. Level 1 returns without playing
		// anything.
		if( bSkillEaterAni == true )
		{
			switch(blockType)
			{
			case BlockType.BLOCK_SKILL_EATER_1:
				return;
			case BlockType.BLOCK_SKILL_EATER_2:
				blockType = BlockType.BLOCK_SKILL_EATER_1;
				break;
			case BlockType.BLOCK_SKILL_EATER_3:
				blockType = BlockType.BLOCK_SKILL_EATER_2;
				break;
			}
		}
		bSkillEaterAni = true;
		switch(blockType)
		{
		case BlockType.BLOCK_SKILL_EATER_1:
			anim.Play ("Obstacle_Skill_Eater_0", -1, 0);
			break;
		case BlockType.BLOCK_SKILL_EATER_2:
			anim.Play ("Obstacle_Skill_Eater_1", -1, 0);
			break;
		case BlockType.BLOCK_SKILL_EATER_3:
			anim.Play ("Obstacle_Skill_Eater_2", -1, 0);
			break;
		}
	}
	
	// 애니매이션 호출
	void TboxChange()
	{	
		if( bStartAni == true )
			return;
		
		switch(blockType)
		{
		case BlockType.BLOCK_TBOX_1:
			// The last level turns the cell into BLOCK_BASE and removes the obstacle. Higher
			// levels drop by one.
			blockType = BlockType.BLOCK_BASE;
			Destroy(obstacleObj);
			break;
		case BlockType.BLOCK_TBOX_2:
			blockType = BlockType.BLOCK_TBOX_1;
			break;
		case BlockType.BLOCK_TBOX_3:
			blockType = BlockType.BLOCK_TBOX_2;
			break;
		}
		Game.pCtl.SendMessage("TboxChangeEnd", myIndex);
	}
	
	void SkillEaterChange()
	{
		
		if( bStartAni == true )
			return;
		
		switch(blockType)
		{
		case BlockType.BLOCK_SKILL_EATER_1:
			blockType = BlockType.BLOCK_BASE;
			Destroy(obstacleObj);
			break;
		case BlockType.BLOCK_SKILL_EATER_2:
			blockType = BlockType.BLOCK_SKILL_EATER_1;
			break;
		case BlockType.BLOCK_SKILL_EATER_3:
			blockType = BlockType.BLOCK_SKILL_EATER_2;
			break;
		}
		Game.pCtl.SendMessage("SkillEaterChangeEnd", myIndex);
		// Lets the next hit start from the current level again.
		bSkillEaterAni = false;
	}
	
	public void SetCombo()
	{
		// 엣지 및 숫자를 보여줄것
		iComboNum ++;
		borderObj.SetActive(true);
		comboNum.SetNumber(iComboNum);
	}
	
	public void ResetCombo()
	{
		// 엣지 및 숫자를 안보여줄것
		iComboNum = 0;
		borderObj.SetActive(false);

	}
}
