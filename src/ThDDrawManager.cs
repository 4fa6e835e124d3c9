/*
 * Places the animated object once at the screen point offset -500 in y from the half-size point,
 * scaled by the screen rates and 10 units in front of the 3D camera, turns it to face the camera,
 * and records the start time.
 */
using UnityEngine;

public class ThDDrawManager : MonoBehaviour
{
	public Animator anim;
    public float fAniTime;
	
    private float posX;
    private float posY = -500;

    void Start()
    {
        float screenX = (Game.fWidth2 + posX)*Game.fWidthRate;
        float screenY = (Game.fHeight2 + posY)*Game.fHeightRate;

        fAniTime = Time.time;

        Vector3 screenPos = Game.camera3D.ScreenToWorldPoint(new Vector3(screenX, screenY, 10));
        anim.transform.localPosition = screenPos;

        anim.transform.LookAt(Game.camera3D.transform);


    }
	
	// Update is called once per frame
	void Update ()
	{
	}
}
