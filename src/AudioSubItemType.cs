/*
 * Marks a sub-item as either a clip or an item; Clip is zero.
 */
using UnityEngine;

public enum AudioSubItemType
{
	Clip, Item
}
