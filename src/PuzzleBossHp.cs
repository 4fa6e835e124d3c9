using UnityEngine;

/// <summary>
/// 두번째 보드의 보스 체력 (PuzzlePiece 가 만든다)
/// </summary>
public class PuzzleBossHp : MonoBehaviour {
	public int iBossCurHp;
	public int iBossMaxHp;
}
