/*
 * Logs a single line when UFOClick is called and changes no state.
 */
using UnityEngine;

public class UFOIcon : MonoBehaviour {

    public void UFOClick()
    {
        Debug.Log("Hit UFO!!");
    }
}
