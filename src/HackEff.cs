/*
 * Moves an effect in a straight line from its start position to the fixed point (-245, 500) at 300
 * units per second and destroys it on arrival. Start works out the unit direction and which side
 * of the target each axis starts on. Update steps along that direction each frame and pins each
 * axis once it passes the target.
 */
using UnityEngine;

public class HackEff : MonoBehaviour {

    private bool bMoveLeft = false;
    private bool bMoveRight = false;
    private bool bMoveTop = false;
    private bool bMoveBottom = false;

    private bool bMoveWidth = false;
    private bool bMoveHeight = false;

    /// <summary>
    /// Start reads these as the starting point, so they must be set before Start runs.
    /// </summary>
    public float fCurPosX = 0;
    public float fCurPosY = 0;

    private float fMovePosX = -245;
    private float fMovePosY = 500;

    private float fAngleX = 0;
    private float fAngleY = 0;

    private Transform effTransform;

	void Start () {
        float fAng = 0;

        effTransform = transform;
        effTransform.localPosition = new Vector3(fCurPosX, fCurPosY);

        float fWidth = fMovePosX - fCurPosX;
        float fHeight = fMovePosY - fCurPosY;

        // An axis that already equals the target sets neither flag and counts as arrived; if both
        // axes do, the first Update destroys the object.
        if (fMovePosX > fCurPosX)
        {
            bMoveRight = true;
            bMoveWidth = true;
        }
        if (fMovePosX < fCurPosX)
        {
            bMoveLeft = true;
            bMoveWidth = true;
        }

        if (fMovePosY > fCurPosY)
        {
            bMoveTop = true;
            bMoveHeight = true;
        }
        if (fMovePosY < fCurPosY)
        {
            bMoveBottom = true;
            bMoveHeight = true;
        }

        // Cosine and sine of the angle give a unit step direction. From (0, 0) the path is about
        // 556.8 units long, so the trip takes roughly 1.86 seconds.
        fAng = Mathf.Atan2(fHeight, fWidth);
        fAngleX = Mathf.Cos(fAng);
        fAngleY = Mathf.Sin(fAng);
	}
	
	void Update () {
        float fDeltaSpeed = Time.deltaTime * 300;

        float fStepX = fAngleX * fDeltaSpeed;
        float fStepY = fAngleY * fDeltaSpeed;

        fCurPosX += fStepX;
        fCurPosY += fStepY;

        // The side flags stay set after arrival, so the clamp re-pins this axis every frame until
        // both are done.
        if (bMoveRight)
        {
            if (fMovePosX < fCurPosX)
            {
                fCurPosX = fMovePosX;
                bMoveWidth = false;
            }
        }
        if (bMoveLeft)
        {
            if (fMovePosX > fCurPosX)
            {
                fCurPosX = fMovePosX;
                bMoveWidth = false;
            }
        }

        if (bMoveBottom)
        {
            if (fMovePosY > fCurPosY)
            {
                fCurPosY = fMovePosY;
                bMoveHeight = false;
            }
        }
        if (bMoveTop)
        {
            if (fMovePosY < fCurPosY)
            {
                fCurPosY = fMovePosY;
                bMoveHeight = false;
            }
        }

        effTransform.localPosition = new Vector3(fCurPosX, fCurPosY);

        if (bMoveHeight == false && bMoveWidth == false)
        {
            Destroy(gameObject);
            return;
        }
	}

    private void EndHackEff()
    {
        Destroy(gameObject);
    }
}
