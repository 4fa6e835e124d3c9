/*
 * Flies a mana sprite straight from its start to a target at 500 units per second while it spins,
 * pulses its alpha and leaves ManaTail particles. On arrival it tells Game.pCtl and destroys
 * itself. Start turns the start and target fields into a unit direction and side flags. Update
 * steps along that direction, clamps each axis that passes the target and ends once both axes are
 * done.
 */
using UnityEngine;

public class ManaEff : MonoBehaviour {

    private bool bMoveLeft = false;
    private bool bMoveRight = false;
    private bool bMoveTop = false;
    private bool bMoveBottom = false;

    private bool bMoveWidth = false;
    private bool bMoveHeight = false;

    public SpriteRenderer sprMana;

    /// <summary>
    /// Start reads the target and start points, so they must be set before the first frame.
    /// </summary>
    public float fMovePosX = 0;
    public float fMovePosY = 0;
    public float fCurPosX = 0;
    public float fCurPosY = 0;

    private float fAlpha = 0.5f;
    private bool addAlpha = true;

    public float fMakeEff = 0;

    private float fAngleX = 0;
    private float fAngleY = 0;

    private Transform effTransform;

	void Start () {
        float fAng = 0;

        fMakeEff = Time.time;

        effTransform = transform;
        effTransform.localPosition = new Vector3(fCurPosX, fCurPosY);

        float fWidth = fMovePosX - fCurPosX;
        float fHeight = fMovePosY - fCurPosY;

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

        fAng = Mathf.Atan2(fHeight, fWidth);
        fAngleX = Mathf.Cos(fAng);
        fAngleY = Mathf.Sin(fAng);

        sprMana.color = new Color(1, 1, 1, fAlpha);
	}
	
	void Update () {
        float fDeltaSpeed = Time.deltaTime * 500;

        float fStepX = fAngleX * fDeltaSpeed;
        float fStepY = fAngleY * fDeltaSpeed;

        fCurPosX += fStepX;
        fCurPosY += fStepY;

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

        // ManaEffEnd is sent before Destroy, and Destroy only takes effect at the end of the
        // frame.
        if (bMoveHeight == false && bMoveWidth == false)
        {
            Game.pCtl.SendMessage("ManaEffEnd");
            Destroy(gameObject);
            return;
        }
        else
        {
            // Spins a full turn per second while in flight.
            transform.Rotate(0, 0, Time.deltaTime * 360);

            // 1/5초에 한번씩 이펙트 생성
            if (Time.time - fMakeEff > 0.2f)
            {
                // fMakeEff advances by exactly 0.2 instead of jumping to the current time, which
                // keeps a steady cadence. A frame longer than 0.2 seconds still spawns only one
                // tail, and the backlog is then worked off one tail per frame.
                ManaTail manaTail = ((GameObject)Instantiate(Resources.Load("Play/Effect/Mana/ManaTail"))).GetComponent<ManaTail>();
                manaTail.fCurPosX = effTransform.localPosition.x;
                manaTail.fCurPosY = effTransform.localPosition.y;
                // The integer overload of Random.Range excludes its maximum, so speeds are whole
                // numbers from -50 to 49 and from 50 to 149.
                manaTail.fSpeedX = Random.Range(-50, 50);
                manaTail.fSpeedY = Random.Range(50, 150);

                fMakeEff += 0.2f;
            }

            // Alpha bounces between 0.5 and 1 at one unit per second, so one full pulse lasts a
            // second.
            if (addAlpha)
            {
                fAlpha += Time.deltaTime;
                if (fAlpha > 1)
                {
                    fAlpha = 1;
                    addAlpha = false;
                }
            }
            else
            {
                fAlpha -= Time.deltaTime;
                if (fAlpha < 0.5f)
                {
                    fAlpha = 0.5f;
                    addAlpha = true;
                }
            }
            sprMana.color = new Color(1, 1, 1, fAlpha);
        }

       
	}
}
