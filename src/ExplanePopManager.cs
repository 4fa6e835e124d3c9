/*
 * Mission briefing popup: ExplanePopSetting fills the text and icon for the current mission and
 * starts mission music, and Update closes the popup by itself two seconds after its opening
 * animation ends. Start and OnDestroy maintain the shared Game.popUpCount, which never drops below
 * zero.
 */
using UnityEngine;

public class ExplanePopManager : MonoBehaviour
{
    
	private const int ScaleFrame = 10;
	private const float startScale = 0.6f;

	public UIPlayAnimation ClosePlay;
	public Animation PopAni;
	private GameObject _NowChar;

    private Vector3 TempPos;
  
	private Mission nowMission;
	private Transform thisTrans;
	
	public UILabel label;  
    public UISprite sprite;
    public UITexture BackTexture;

	private float lifeTime = 2.0f;
   

    void Start()
    {
        Game.popUpCount++;            
        
        // The backdrop texture is hidden on the title and in-game screens.
        if (Game.gameState == GameState.TITLE || Game.gameState == GameState.GAME)
        {            
            BackTexture.enabled = false;
        }        
    }

    void OnDestroy()
    {
        // Clamped at zero, so an extra destroy cannot make the count negative.
        int popCnt = Game.popUpCount - 1;
        Game.popUpCount = popCnt;
        if (popCnt < 0)
            Game.popUpCount = 0;
    }




   public void ClosePop()
	{	
        Game.bMissionPop = false;
        AudioController.StopMusic();
        DestroyObject(this.gameObject);
    }


   public void ExplanePopSetting()
    {

        Game.bMissionPop = true;
        if (thisTrans == null)
            thisTrans = transform;
        TempPos = Vector3.zero;


        nowMission = Game.dat.GetMission();
        Game.PlayBGM("Bgm_mission");
        label.text = (string)Game.dat.htPopStageExplane[Game.dat.GetMission().iKind];


        // Mission kinds without a case keep the sprite name set in the prefab; kinds 13 and 18
        // share the BOSS icon.
        switch (Game.dat.GetMission().iKind)
        {
            case MISSION_KIND.JEWEL_EATER: //mission potal
                sprite.spriteName = "icon_Mission_b";
                break;
            case MISSION_KIND.ROCK: // mission copy
                sprite.spriteName = "icon_Mission_c";
                break;
            case MISSION_KIND.SKILL_EATER: // mission collect
                sprite.spriteName = "icon_Mission_d";
                break;
            case 13: // mission target
            case MISSION_KIND.BOSS: // mission spawn
            case 18: //ON time
                sprite.spriteName = "icon_Mission_g";
                break;
            case MISSION_KIND.CLUE: //square change
                sprite.spriteName = "icon_Mission_e";
                break;
            case MISSION_KIND.FISH: // destroy block
                sprite.spriteName = "icon_Mission_f";
                break;
            case MISSION_KIND.MONSTER: // step
                sprite.spriteName = "icon_Mission_a";
                break;
        }
        sprite.MakePixelPerfect();
        sprite.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
    }

    /// <summary>
    /// Ignored while the opening animation plays, so a tap cannot close the popup mid-animation.
    /// </summary>
    public void OnClick()
    {
        if (!PopAni.isPlaying)
        {
            ClosePlay.Play(true);
        }
    }

    void Update()
    {         

        // Enables ClosePlay only after the opening animation has stopped.
        if (ClosePlay.enabled == false)
        {   
            if (!PopAni.isPlaying)
                ClosePlay.enabled = true;   
        }

        // lifeTime counts down only after the opening animation ends; once it reaches zero,
        // ClosePlay.Play runs on every later frame until the object is gone.
        if (!PopAni.isPlaying)
        {
            lifeTime -= Time.deltaTime;
            if (lifeTime <= 0)
            {                                
                ClosePlay.Play(true);
            }
        }
        
    }


}
