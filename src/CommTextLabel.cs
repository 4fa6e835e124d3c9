/*
 * On start, sets this object's UILabel to the common text for key, unless key is empty.
 */
using UnityEngine;

public class CommTextLabel : MonoBehaviour {
	public string key = string.Empty;
	
	// Use this for initialization
	void Start () {
		if(key != string.Empty){
			GetComponent<UILabel>().text = Game.dat.GetCommonTxt(key);
		}
	}
}
