using UnityEngine;

/// <summary>
/// Progress of one clear goal: the target count and how many have been cleared so far.
/// </summary>
public class ClearOrder
{
	public int	iKind;
	public int	iMaxCnt;		// 지워야하는 수
	public int	iCurCnt;		// 현재 지운 수
}
