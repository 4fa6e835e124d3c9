/*
 * Shows only the loading tip at one-based index iType, hiding all others.
 */
using UnityEngine;

// 로딩화면 제어
public class LoadingControl : MonoBehaviour 
{
	public GameObject[] Tip;
	
	public void SetLoadingControl(int iType)
	{
		for (int i = 0; i < Tip.Length; i++)
		{
			Tip[i].SetActive(false);
		}
		
		Tip [iType - 1].SetActive(true);
	}
}
