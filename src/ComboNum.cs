using UnityEngine;

/// <summary>
/// 타일 위에 콤보 (맞은 횟수) 숫자를 보여준다
/// </summary>
public class ComboNum : MonoBehaviour {
	public SpriteRenderer[] sprCipher;	// 숫자 스프라이트들 (1의 자리부터)

	public void SetNumber(int iNumber)
	{
		// 가장 높은 자리까지만 보이고 나머지는 끈다. 0 은 "0" 하나
		for (int i = 0; i < sprCipher.Length; i++)
		{
			bool bShow = (i == 0 || iNumber > 0);
			sprCipher[i].gameObject.SetActive(bShow);
			if (bShow)
			{
				sprCipher[i].sprite = Resources.Load<Sprite>("Play/Number/game_ui_number_02_0" + (iNumber % 10));
			}
			iNumber = iNumber / 10;
		}
	}
}
