/*
 * Steps an Animator forward or back when the up or down arrow key is pressed.
 */
using UnityEngine;

public class Test3D : MonoBehaviour {
	public Camera cam3D;
	public Animator anim;
	private AnimatorStateInfo currentState;
	private AnimatorStateInfo previousState;
	
	// Use this for initialization
	void Start () {
		currentState = anim.GetCurrentAnimatorStateInfo(0);
		previousState = currentState;
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown("up")) {
			anim.SetBool("Next", true);
		}
		if (Input.GetKeyDown("down")) {
			anim.SetBool("Back", true);
		}
		// Each flag stays set until the layer-0 state differs from the last recorded one; then it
		// is cleared and the new state is recorded, so one key press causes one state change.
		if (anim.GetBool("Next")) {
			currentState = anim.GetCurrentAnimatorStateInfo(0);
			if (previousState.nameHash != currentState.nameHash) {
				anim.SetBool("Next", false);
				previousState = currentState;
			}
		}
		if (anim.GetBool("Back")) {
			currentState = anim.GetCurrentAnimatorStateInfo(0);
			if (previousState.nameHash != currentState.nameHash) {
				anim.SetBool("Back", false);
				previousState = currentState;
			}
		}

	}
}
