/*
 * Declares nine sub-item pick modes, numbered from zero with Disabled first.
 */
using UnityEngine;

public enum AudioPickSubItemMode
{
	Disabled,
	Random,
	RandomNotSameTwice,
	Sequence,
	SequenceWithRandomStart,
	AllSimultaneously,
	TwoSimultaneously,
	
	StartLoopSequenceWithFirst,
	RandomNotSameTwiceOddsEvens,
}
