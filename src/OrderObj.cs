/*
 * Holds one order marker's sprite and the number label that MissionUi writes.
 */
using UnityEngine;

public class OrderObj : MonoBehaviour {

    public SpriteRenderer jewelImg;
    public UILabel lbNumber;
}
