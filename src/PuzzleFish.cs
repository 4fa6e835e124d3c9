/*
 * Shows one fish: SetFishObj offsets and orients it by type and picks its move animation, and
 * SetMoveFishObj swaps the base object for the effect object and plays that animation. FishMove
 * starts a half-second slide to the mission object and awards 3000 points, and FishEnd notifies
 * Game.pCtl and destroys the fish. SetFishObj must run before SetMoveFishObj, because strMoveAni
 * starts empty.
 */
using System;
using UnityEngine;

public class PuzzleFish : MonoBehaviour {
    public GameObject baseObj;
    public GameObject effectObj;
    public SpriteRenderer sprFish;
    public Animator anim;
    private string strMoveAni = string.Empty;
    private bool bFishMove;
    private float fAnimation;
    public Vector3 StartPos;
    public Vector3 EndPos;

    void Start()
    {
        bFishMove = false;
    }

    void Update(){
        if (bFishMove)
        {
            this.fAnimation += Time.deltaTime;
            if (this.fAnimation > 0.5f)
            {
                this.bFishMove = false;
                this.fAnimation = 0.5f;
            }
            // Time is doubled so the slide spans 0.5 seconds; at 0.25 seconds the fish is halfway.
            gameObject.transform.localPosition = Vector3.Lerp(this.StartPos, this.EndPos, this.fAnimation * 2);
        }
    }

    public void SetFishObj(int fishType)
    {
        this.bFishMove = false;
        // Types 1 to 6 each set an offset and an animation name, and 1 and 4 also turn and mirror
        // the sprite; any other type keeps the current position and name but still sets the
        // sprite.
        switch (fishType)
        {
            case 1:
                transform.localPosition = new Vector3(42.5f, 0f, 0f);
                // Rotate adds to the current rotation, so a second call with type 1 or 4 turns the
                // sprite a further 90 degrees.
                this.sprFish.transform.Rotate(0f, 0f, 90f);
                this.sprFish.transform.localScale = new Vector3(-1f, 1f, 1f);
                this.strMoveAni = "Fish_2_1";
                break;
            case 2:
                transform.localPosition = new Vector3(0f, -42.5f, 0f);
                this.strMoveAni = "Fish_1_2";
                break;
            case 3:
                transform.localPosition = new Vector3(42.5f, -42.5f, 0f);
                this.strMoveAni = "Fish_2_2";
                break;
            case 4:
                transform.localPosition = new Vector3(90f, 0f, 0f);
                this.sprFish.transform.Rotate(0f, 0f, 90f);
                this.sprFish.transform.localScale = new Vector3(-1f, 1f, 1f);
                this.strMoveAni = "Fish_3_1";
                break;
            case 5:
                transform.localPosition = new Vector3(0f, -90f, 0f);
                this.strMoveAni = "Fish_1_3";
                break;
            case 6:
                transform.localPosition = new Vector3(90f, -90f, 0f);
                this.strMoveAni = "Fish_3_3";
                break;
        }
        this.sprFish.sprite = Game.GetFishSprite(fishType);
    }

    public void SetMoveFishObj()
    {
        this.baseObj.SetActive(false);
        this.effectObj.SetActive(true);
        this.anim.enabled = true;
        // An empty strMoveAni here means SetFishObj was not called or got a type outside 1 to 6.
        this.anim.Play(this.strMoveAni, -1, 0f);
    }

    private void FishEnd()
    {
        Game.pCtl.SendMessage("FishEnd");
        // The fish is destroyed rather than deactivated like the pooled effects.
        Destroy(gameObject);
    }

    //  보물상자로 이동하기
    private void FishMove()
    {
        this.fAnimation = 0f;
        this.StartPos = gameObject.transform.localPosition;
        // The target's world position is taken into the parent's space, where Update moves the fish.
        this.EndPos = gameObject.transform.parent.InverseTransformPoint(Game.puzCtl.puzzleTop.missionObj.transform.position);
        this.bFishMove = true;
    	Game.puzEffMaker.MakeScoreEffect(this.StartPos, 3000, 0, false);

    }
}
