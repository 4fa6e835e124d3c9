/*
 * Shows a number as digit sprites that float up and fade out, then destroys itself after 0.5
 * seconds.
 */
using UnityEngine;

public class NumberObj : MonoBehaviour {

    private float fMakeTime = 0; // 생성될 때 시간
    public SpriteRenderer[] sprCipher; // 숫자 스프라이트들
    private int iMaxUp = 20; // 얼만큼 올라가는지 값
    private int iWidth = 0; // 총 길이
    private int iCipher = 0; // 숫자 자릿수

    /// <summary>
    /// Start consumes this digit by digit, so it no longer holds the original value afterwards.
    /// </summary>
    public int iNumber; // 표현할 숫자

	// Use this for initialization
	void Start () {
        bool bShowCipher = true;

        fMakeTime = Time.time;

        // Digits fill from the least significant into sprCipher[0] upward: for 305, entries 0 to 2
        // get 5, 0 and 3, and the rest are hidden. The zero check comes after drawing, so 0 still
        // shows one digit.
        for (int i = 0; i < sprCipher.Length; i++)
        {
            if (bShowCipher)
            {
                sprCipher[i].sprite = Resources.Load<Sprite>("Play/Number/game_ui_number_02_0" + (iNumber % 10));
                iWidth += (int)(sprCipher[i].sprite.rect.width);
                iCipher++;
            }
            else
            {
                sprCipher[i].gameObject.SetActive(false);
            }
            iNumber = iNumber / 10;
            if (iNumber == 0)
            {
                bShowCipher = false;
            }
        }

        int iX = -iWidth / 2;
        // Lays the digits out left to right from the highest filled index, starting half the total
        // width left of centre.
        for (int i = iCipher - 1; i > -1; i--)
        {
            sprCipher[i].transform.localPosition = new Vector3(iX, 0);
            iX += (int)(sprCipher[i].sprite.rect.width);
        }

	}
	
	// Update is called once per frame
	void Update () {

        float fTime = Time.time - fMakeTime;

        // 0.5초가 지나면 사라지도록. 위로 올라가며 흐려지게!
        if (fTime > 0.5f)
        {
            Destroy(gameObject);
        }
        else if (fTime > 0.1f)
        {
            // Alpha falls linearly from 1 at 0.1 seconds to 0 at 0.5 seconds.
            float fPer = 1 - ((fTime - 0.1f) * 2.5f);
            for (int i = 0; i < iCipher; i++)
            {
                sprCipher[i].color = new Color(1, 1, 1, fPer);
            }
        }

        for (int i = 0; i < iCipher; i++)
        {
            // Digits rise 40 units per second and reach iMaxUp at 0.5 seconds.
            sprCipher[i].transform.localPosition = new Vector3(sprCipher[i].transform.localPosition.x, iMaxUp * fTime * 2);
        }
	}
}
