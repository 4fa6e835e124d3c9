/*
 * Plays a chapter cutscene as numbered steps, each a child object with its own Animator inside an
 * instantiated episode prefab. Start picks the chapter from INTRO_FLAG, and Setting loads the
 * prefab and begins a fade-in. Update drives bFadeIn, bFadeOut and bAniEndDelay: a finished
 * fade-in plays the step, AniEnd holds and then fades out, and a finished fade-out calls NextStep.
 * Past the chapter's step count, Finish stops updates and ToAreaScene changes the game state and
 * bumps INTRO_FLAG.
 */
using UnityEngine;
using System;

public class EpisodeManager : MonoBehaviour
{
    public SpriteRenderer Cover;
    public SpriteRenderer Bottom;
    public SpriteRenderer Top;
    
    
    /// <summary>
    /// Hold in seconds at full black or full clear after a fade; FadeIn and FadeOut reset it to
    /// 0.5.
    /// </summary>
    private float fade_delay = 0.5f;
    
    
    private float aniEnd_delay = 1.0f;
    
    private Animator animator;
    private GameObject episode;    
    private bool bEpsodeAniStart;    
    
    public GameObject SkipBtn;
    
    private int step;
    private int chapter;   

    private bool bFadeIn;
    private bool bFadeOut;
    private bool bAniEndDelay;
    
    /// <summary>
    /// Set by Finish; once true, Update and OnTab return at once, so no further fades or steps run.
    /// </summary>
    private bool ChapterAniEnd;
    
    private float alpha;    
    
    /// <summary>
    /// Child object names under the episode prefab, indexed [chapter, step]; FadeIn hides the
    /// previous step's child and shows the current one by these names.
    /// </summary>
    private string[,] episodeName = new string[,] {
    {"Episode_1_1","Episode_1_2","Episode_scene3", string.Empty, string.Empty},
    {"Episode_1_end_1","Episode_1_end_2","Episode_2_1","Episode_2_2","Episode_scene3"},
    {"Episode_2_end_1","Episode_2_end_2","Episode_3_1","Episode_3_2","Episode_scene3"},
    {"Episode_3_end_1","Episode_3_end_2","Episode_4_1","Episode_4_2","Episode_scene3"},
    {"Episode_4_end_1","Episode_4_end_2","Episode_5_1","Episode_5_2","Episode_scene3"},
    {"Episode_5_end_1","Episode_5_end_2", string.Empty, string.Empty, string.Empty},
    {   null   ,   null   ,  null  ,   null   ,   null   }
	};

    /// <summary>
    /// Animator state names in the same [chapter, step] layout as episodeName, passed to
    /// Animator.Play when a step starts.
    /// </summary>
    private string[,] episodeAniName = new string[,] {
    {"Episode_1_1","Episode_1_2","Episode_scene3", string.Empty, string.Empty},
    {"Episode_1_end_1","Episode_1_end_2","Episode_2_1","Episode_2_2","Episode_scene3"},
    {"Episode_2_ending","Episode_2_end_2","Episode_3_1","Episode_3_2","Episode_scene3"},
    {"Episode_4_End_1","Episode_4_End_2","Episode_4_1","Episode_4_2","Episode_scene3"},
    {"Episode_4_end_1","Episode_4_end_2","Episode_5_1","Episode_5_2","Episode_scene3"},
    {"Episode_5_end_1","Episode_5_end_2", string.Empty, string.Empty, string.Empty},
    {   null   ,   null   ,  null  ,   null   ,   null   }
	};

    /// <summary>
    /// Number of steps per chapter; for chapter 0 (count 3) steps 0, 1 and 2 play, and the third
    /// NextStep raises step to 3 and finishes the chapter.
    /// </summary>
    private int[] chapterAniNum = new int[] {
        3,
        5,
        5,
        5,
        5,
        2,
        0
        };

    private void Start()
    {
        Game.PlayBGM("Bgm_Chapter_000");

        // INTRO_FLAG values 0 to 5 select the same chapter index, and any other value plays
        // chapter 5; every chapter starts at step 0.
        if (Game.userData.userInfo.INTRO_FLAG == 0)
        {
            Setting(0,0);
        }
        else if (Game.userData.userInfo.INTRO_FLAG == 1)
        {
            Setting(1, 0);
        }
        else if (Game.userData.userInfo.INTRO_FLAG == 2)
        {
            Setting(2, 0);
        }
        else if (Game.userData.userInfo.INTRO_FLAG == 3)
        {
            Setting(3, 0);
        }
        else if (Game.userData.userInfo.INTRO_FLAG == 4)
        {
            Setting(4, 0);
        }
        else if (Game.userData.userInfo.INTRO_FLAG == 5)
        {
            Setting(5, 0);
        }       
        else
        {
            //인트로 다 끝남
            Setting(5, 0);
        }
    }

    public void Setting(int chapter_, int step_)
    {
        step = step_;
        chapter = chapter_;
       
        
        // Chapters 0 to 2 take the Animator on the prefab root, and 3 to 5 take it from the
        // starting step's child; FadeIn below reassigns it from the step child in every case.
        switch (chapter)
        {
            case 0:
                episode = Instantiate(Resources.Load("pjcR/Episode/Episode_1")) as GameObject;
                animator = episode.GetComponent<Animator>();
                break;
            case 1:
                episode = Instantiate(Resources.Load("pjcR/Episode/Episode_2")) as GameObject;
                animator = episode.GetComponent<Animator>();
                break;
            case 2:
                episode = Instantiate(Resources.Load("pjcR/Episode/Episode_3")) as GameObject;
                animator = episode.GetComponent<Animator>();
                break;
            case 3:
                episode = Instantiate(Resources.Load("pjcR/Episode/Episode_4")) as GameObject;
                animator = episode.transform.FindChild(episodeName[chapter, step]).GetComponent<Animator>();
                break;
            case 4:
                episode = Instantiate(Resources.Load("pjcR/Episode/Episode_5")) as GameObject;
                animator = episode.transform.FindChild(episodeName[chapter, step]).GetComponent<Animator>();
                break;
            case 5:
                episode = Instantiate(Resources.Load("pjcR/Episode/Episode_6")) as GameObject;
                animator = episode.transform.FindChild(episodeName[chapter, step]).GetComponent<Animator>();
                break;
        }
        episode.transform.parent = transform;
            
            
        Cover.material.color = new Color(0f, 0f, 0f, 1f);
        FadeIn();   
        SetCoverPos();     
    }

    /// <summary>
    /// Sizes the episode, cover, bars and skip button from the screen aspect; scale is 1.5 × width
    /// / height, so on 720×1280 it is 0.84375, heightRatio is 0.7906, and the bars sit at y = ±(435
    /// × 0.84375 + 399) ≈ ±766.
    /// </summary>
    private void SetCoverPos()
    {
        float width = Screen.width;
        float height = Screen.height;
        float scale = 1.5f / (height / width);
        float heightRatio = scale * 0.937f;   

        episode.transform.localScale = new Vector3(heightRatio, heightRatio, heightRatio);

        Cover.transform.localScale = new Vector3(200, 116f * heightRatio, 1f);
        
        Bottom.transform.localPosition = new Vector3(0, -(435f * scale + 399f), -5f);
        Top.transform.localPosition = new Vector3(0, 435f * scale + 399f, -5f);
        float onePx = width / 720.0f;
        SkipBtn.transform.localScale = new Vector3(onePx, onePx, 1);
        SkipBtn.transform.position = new Vector3(width - 100, -height, -6);
        
         
    }   

    /// <summary>
    /// Called when a fade-out completes; once step reaches chapterAniNum it finishes instead of
    /// fading in, so FadeIn never looks up a step past the chapter's count.
    /// </summary>
    public void NextStep()
    {
        if (++step >= chapterAniNum[chapter])
        {
            Finish();
            return;
        }
        
        FadeIn();
    }

    void EpisodeStepPlay()
    {
        bFadeIn = false;
        bFadeOut = false;
        animator.speed = 1f;
        animator.Play(episodeAniName[chapter, step]);
    }

    void Finish()
    {        
        Debug.Log("Finish");        
        ChapterAniEnd = true;
        EpisodeEnd();
    }


    void EpisodeEnd()
    {
        print("EpisodeEnd ");
        ToAreaScene();
    }

    public void ToAreaScene()
    {
        if (Game.userData.userInfo.INTRO_FLAG == 0 || Game.userData.userInfo.INTRO_FLAG == 6)
        {        
            Game.gameState = GameState.STAGE;
            Game.bStateChange = true;
        }
        else
        {
            // In the player's furthest chapter, the target is the stage after FINAL_STAGE's index,
            // capped at MapData.Count: index 12 of 30 gives 13, and 30 of 30 stays 30. Other
            // chapters start at stage 1.
            if (Game.iGameChapter == Game.userData.userInfo.FINAL_CHAPTER)
            {
                if (Game.GetStageIdx(Game.userData.userInfo.FINAL_STAGE) == Game.dat.MapData.Count)
                {
                    Game.iGameStage = Game.GetStageIdx(Game.userData.userInfo.FINAL_STAGE);
                }
                else
                {
                    Game.iGameStage = Game.GetStageIdx(Game.userData.userInfo.FINAL_STAGE) + 1;
                }
            }
            else
            {
                Game.iGameStage = 1;
            }
            Game.gameState = GameState.AREA;
            Game.bStateChange = true;
        } 
        // Incremented after either branch and then saved, so the next Start plays the following
        // chapter; flag 2 plays chapter 2 and leaves 3.
        Game.userData.userInfo.INTRO_FLAG++;
        Game.userData.SaveData();     
        
        
        
    }

    /// <summary>
    /// Swaps in the current step's child and freezes its Animator at speed 0, so it holds still
    /// under the black cover until Update starts it; step must be within the chapter's count.
    /// </summary>
    public void FadeIn()
    {
        alpha = 1f;
        Cover.color = new Color(0f, 0f, 0f, alpha);
        bFadeIn = true;
        bFadeOut = false;
        
        if (step > 0)
        {
            episode.transform.FindChild(episodeName[chapter, step - 1]).gameObject.SetActive(false);
        }
        episode.transform.FindChild(episodeName[chapter, step]).gameObject.SetActive(true);
        animator = episode.transform.FindChild(episodeName[chapter, step]).GetComponent<Animator>();
        animator.speed = 0;        
        fade_delay = 0.5f;
    }

    public void FadeOut()
    {
        alpha = 0f;
        Cover.color = new Color(0f, 0f, 0f, alpha);
        bFadeIn = false;
        bFadeOut = true;
        fade_delay = 0.5f;
    }

    public void AniEnd()
    {
        aniEnd_delay = 2.0f;
        bAniEndDelay = true;
    }

    /// <summary>
    /// Shortens whatever phase is running: a fade jumps to its end with no hold, an end hold
    /// expires on the next Update, and a playing step is frozen and faded out.
    /// </summary>
    public void OnTab()
    {
        if (ChapterAniEnd)
            return;
        
        if (bFadeIn)
        {
            alpha = 0;
            fade_delay = 0;
        }
        else if (bFadeOut)
        {
            alpha = 1;
            fade_delay = 0;
        }
        else if (bAniEndDelay)  
        {
            aniEnd_delay = 0;
        }
        else
        {
            animator.speed = 0;
            FadeOut();
        }            
    }

    /// <summary>
    /// Setting step to the chapter count makes the NextStep after this fade-out exceed it and call
    /// Finish, skipping the remaining steps.
    /// </summary>
    public void Skip()
    {
        step = chapterAniNum[chapter];
        animator.speed = 0;
        FadeOut();
        Debug.Log("Skip");
    }

    // Update is called once per frame
    void Update()
    {
        // Alpha moves by a fixed 0.02 per frame, so a full fade takes 50 frames whatever the frame
        // time, followed by fade_delay seconds of held colour.
        if (ChapterAniEnd)
            return;
        
        if (bFadeIn)
        {
            alpha -= 0.02f;

            if (alpha <= 0)
            {
                alpha = 0;
                fade_delay -= Time.deltaTime;
                if(fade_delay <=0)
                {
                    bFadeIn = false;
                    bFadeOut = false;
                    EpisodeStepPlay();
                }
            }
            Cover.color = new Color(0f, 0f, 0f, alpha);
        }
        else if (bFadeOut)
        {
            alpha += 0.02f;
            if (alpha >= 1)
            {
                alpha = 1;
                fade_delay -= Time.deltaTime;
                if (fade_delay <= 0)
                {
                    bFadeIn = false;
                    bFadeOut = false;
                    NextStep();
                }
            }           
            Cover.color = new Color(0f, 0f, 0f, alpha);
        }
        else if (bAniEndDelay)
        {
            aniEnd_delay -= Time.deltaTime;
            if(aniEnd_delay <= 0)
            {
                FadeOut();
                aniEnd_delay = 1;
                bAniEndDelay = false;
            }
            
        }
    }

    void Control_Destroy()
    {
        Destroy(this.gameObject);
    }
}
