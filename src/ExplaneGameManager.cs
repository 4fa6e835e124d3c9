/*
 * Shows a tutorial image loaded from Resources by index and, once its pop-in Animation stops,
 * enables the close animation; CloseSet plays a sound, sends OptionClose to Game.pCtl and destroys
 * the popup.
 */
using UnityEngine;

public class ExplaneGameManager : MonoBehaviour
{
    
    public SpriteRenderer BaseSprite;
    
    public Animation PopAni;
    public UIPlayAnimation CloseAni;
    
    
    private bool b_AniEnd;


    public void SetPop(int _idx)
    {
        b_AniEnd = true;
        string target = "Tutorial/" + _idx;
        BaseSprite.sprite = Resources.Load(target, typeof(Sprite)) as Sprite;

    }
    
    
    // Use this for initialization
    void Start()
    {
    }
  
    public void CloseSet()
    {        
        Game.PlaySE("Eff_Ingame_001");        
        Game.pCtl.SendMessage("OptionClose");
        DestroyObject(this.gameObject);
    }


    // Update is called once per frame
    void Update()
    {
        // Runs once per SetPop, because the flag clears after CloseAni is enabled.
        if (b_AniEnd)
        {
            if (!PopAni.isPlaying)
            {
                CloseAni.enabled = true;
                b_AniEnd = false;
            }
        }

    }
}
