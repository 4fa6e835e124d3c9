/*
 * A loading indicator shared as a singleton. Show activates the panel and replays Loading2_Ani
 * from its start, Hide stops the animator and deactivates the panel, and Test switches between the
 * two.
 */
using UnityEngine;
using System.Collections;

public class GooglePlayIndicators : MonoBehaviourSingleton<GooglePlayIndicators> {

	[SerializeField] private GameObject panel;
	[SerializeField] private Animator anim;

	private bool test;

	void Start()
	{
		StartCoroutine("Warmingup");
	}

	public void Show()
	{
		panel.SetActive(true);
		anim.enabled = true;
		anim.Play("Loading2_Ani",0,0);
	}

	public void Hide()
	{
		anim.enabled = false;
		panel.SetActive(false);
		
	}

	public void Test()
	{
		test = !test;
		
		if(test)Show();
		else Hide();
	}
	
	IEnumerator Warmingup()
	{
		yield return new WaitForSeconds(1);
		transform.localScale = Vector3.one;
		Hide();
	}

}
