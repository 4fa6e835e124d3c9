/*
 * Drives a light sprite that drifts at a fixed speed, fades out and grows over 1.2 seconds, then
 * hides itself.
 */
using UnityEngine;

public class LightEff : MonoBehaviour {

    private float fLifeTime = 1.2f;
    private float fMinScale = 0.5f;
    private float fMakeTime = 0;
    public SpriteRenderer sprLight;


    public float fCurPosX = 0;
    public float fCurPosY = 0;
    public float fSpeedX;
    public float fSpeedY;

    private Transform effTransform;

    private float fDivision = 0;

    /// <summary>
    /// Must run before the first Update, which reads the start time and the cached transform set
    /// here.
    /// </summary>
    public void SetStart()
    {
        fMakeTime = Time.time;

        effTransform = transform;
        effTransform.localPosition = new Vector3(fCurPosX, fCurPosY);
        effTransform.localScale = new Vector3(fMinScale, fMinScale);

        fDivision = 1/fLifeTime;
    }

    void Update () {
        float fCurTime = Time.time - fMakeTime;

        // Past its lifetime the object is only deactivated, not destroyed.
        if (fCurTime > fLifeTime)
        {
            gameObject.SetActive(false);
            return;
        }

        // Alpha runs from 1.2 at spawn down to 0 at 1.2 seconds, so it stays at or above 1 for the
        // first 0.2 seconds.
        float fAlpha = fLifeTime - fCurTime;
        float fDecScale = fCurTime * fDivision;

        sprLight.color = new Color(1, 1, 1, fAlpha);

        fCurPosX += Time.deltaTime * fSpeedX;
        fCurPosY += Time.deltaTime * fSpeedY;

        // Held at 0.5 scale until the linear scale reaches it (0.6 seconds); 1.0 at 1.2 seconds.
        if (fDecScale < fMinScale)
        {
            effTransform.localScale = new Vector3(fMinScale, fMinScale);
        }
        else
        {
            effTransform.localScale = new Vector3(fDecScale, fDecScale);
        }

        effTransform.localPosition = new Vector3(fCurPosX, fCurPosY);
	}
}
