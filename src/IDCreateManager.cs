/*
 * Rocks SpinTransForm back and forth about z in a coroutine that restarts itself, and ToAreaScene
 * switches the game to the area state.
 */
using UnityEngine;
using System.Collections;

public class IDCreateManager : MonoBehaviour
{
    const int ANIMAXFRAME = 60;
    const float SPINDEGREE = 10f;
    const int WAITFRAME = 5;
    
    public UILabel IDLabel;
    public Transform SpinTransForm;

    private Vector3 TempV;
  
    void Control_Destroy()
    {
        Destroy(this.gameObject);
    }

    public void EnterClk()
    {        
    }

    public void Login()
    {               
    }

    public void GetChapterInfo()
    {
        ToAreaScene();
    }

    public void ToAreaScene()
    {
        Game.gameState = GameState.AREA;
        Game.bStateChange = true;
    }


    /// <summary>
    /// Tilts from 0 up to 9.83 degrees over 60 fixed steps (i × 10 / 60), waits 5, tilts back from
    /// 10 to 0.17, waits 5, then restarts by name, which StopCoroutine("SpinBase") can end.
    /// </summary>
    IEnumerator SpinBase()
    {
        for (int i = 0; i < ANIMAXFRAME; i++)
        {
            TempV.z = i * SPINDEGREE / ANIMAXFRAME;
            SpinTransForm.localEulerAngles = TempV;
            yield return new WaitForFixedUpdate();
        }

        for (int i = 0; i < WAITFRAME; i++)
            yield return new WaitForFixedUpdate();

        for (int i = 0; i < ANIMAXFRAME; i++)
        {
            TempV.z = SPINDEGREE - i * SPINDEGREE / ANIMAXFRAME;
            SpinTransForm.localEulerAngles = TempV;
            yield return new WaitForFixedUpdate();
        }
        for (int i = 0; i < WAITFRAME; i++)
            yield return new WaitForFixedUpdate();

        StartCoroutine("SpinBase");
    }

    // Use this for initialization
	void Start () 
    {   
        // TempV's x and y stay zero, so only the z rotation changes.
        TempV = Vector3.zero;     

        StartCoroutine("SpinBase");
        

    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
