using UnityEngine;

public class EpisodeAnimation : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
		
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Animation event targets: AnimationEnd calls the parent's EpisodeManager, and AnimationEnd2
	/// calls the grandparent's.
	/// </summary>
	void AnimationEnd(){
		transform.parent.GetComponent<EpisodeManager>().AniEnd();
	}
	
	void AnimationEnd2(){
		transform.parent.parent.GetComponent<EpisodeManager>().AniEnd();
	}
}
