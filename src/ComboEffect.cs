using UnityEngine;

/// <summary>
/// 콤보 연출. 만든 직후에 iComboCnt 를 넣으면 Start 에서 보여주고 fLifeTime 뒤에 사라진다
/// </summary>
public class ComboEffect : MonoBehaviour {
	public int iComboCnt;
	public ComboNum comboNum;
	public float fLifeTime = 1.0f;

	void Start()
	{
		comboNum.SetNumber(iComboCnt);
		Destroy(gameObject, fLifeTime);
	}
}
