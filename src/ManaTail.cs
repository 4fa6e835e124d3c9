using UnityEngine;

/// <summary>
/// Tail puff that drifts for 1.5 seconds while fading and shrinking together, then destroys itself.
/// </summary>
public class ManaTail : MonoBehaviour {

    public float fSpeedX = 0;
    public float fSpeedY = 0;
    public float fCurPosX = 0;
    public float fCurPosY = 0;
    public SpriteRenderer sprTail;

    private Transform TailTransform;

    private float fMakeTime;

	void Start () {
        fMakeTime = Time.time;
        TailTransform = transform;
        TailTransform.localPosition = new Vector3(fCurPosX, fCurPosY);
	}
	
	void Update () {
        float fCurTime = Time.time - fMakeTime;

        if (fCurTime > 1.5f)
        {
            Destroy(gameObject);
            return;
        }

        // Starts at 0.9 and falls linearly to 0 at 1.5 seconds; the same value drives the scale.
        float fAlpha = (1.5f - fCurTime) * 0.6f;

        sprTail.color = new Color(1, 1, 1, fAlpha);

        fCurPosX += Time.deltaTime * fSpeedX;
        fCurPosY += Time.deltaTime * fSpeedY;
        TailTransform.localScale = new Vector3(fAlpha, fAlpha);
        TailTransform.localPosition = new Vector3(fCurPosX, fCurPosY);
	}
}
