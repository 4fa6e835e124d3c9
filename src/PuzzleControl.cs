using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 두번째 퍼즐 보드 (PuzzlePiece, PuzzleTile) 의 controller.
/// 스킬 (PuzzleSkillRuntime), 미션 (PuzzleMission), 연출 (PuzzleEffectMaker) 이 이 값을 읽고 쓴다
/// </summary>
public class PuzzleControl : MonoBehaviour {
	public Hashtable htPiece = new Hashtable();					/// 칸 번호 -> PuzzlePiece
	public PuzzleTile[] puzzleTileArr;							/// 칸 번호 -> PuzzleTile
	public PuzzleTopUi puzzleTop;
	public List<PuzzlePiece> comboList = new List<PuzzlePiece>();	/// 터질 스킬 피스
	public PuzzlePiece bossPiece;
	public int score;
	public bool bBossDie;
	public bool bonusTime;
	public bool gameOver;
	public bool stageClear;
	public int iRuntimeSkillCnt;								/// 진행 중인 스킬 수
	public bool waitSortLine;									/// 스킬이 끝나야 줄 정리

	void Awake()
	{
		Game.puzCtl = this;
	}

	/// <summary>
	/// 칸의 피스 색 (selectColor). 피스가 없으면 -1, bCheckMove 면 움직이는 피스도 -1
	/// </summary>
	public int GetPieceColor(int index, bool bCheckMove)
	{
		PuzzlePiece piece = (PuzzlePiece)htPiece[index];
		if (piece == null || (bCheckMove && piece.moveCheck))
		{
			return -1;
		}
		return piece.selectColor;
	}

	/// <summary>
	/// fDelay 뒤에 칸의 장애물을 한 단계 깬다 (layer4 의 일의 자리가 단계)
	/// </summary>
	public void SkillObstacle(int index, float fDelay)
	{
		StartCoroutine(HitObstacle(index, fDelay));
	}

	IEnumerator HitObstacle(int index, float fDelay)
	{
		yield return new WaitForSeconds(fDelay);
		PuzzleTile tile = puzzleTileArr[index];
		if (tile == null || tile.layer4 == 0)
		{
			yield break;
		}
		tile.layer4--;
		if (tile.layer4 % 10 == 0)
		{
			tile.layer4 = 0;
		}
		tile.SetTile();
	}

	/// <summary>
	/// fDelay 뒤에 칸의 피스를 터뜨리고 보드에서 뺀다
	/// </summary>
	public void UsePieceAdd(int index, float fDelay)
	{
		StartCoroutine(RemovePiece(index, fDelay));
	}

	IEnumerator RemovePiece(int index, float fDelay)
	{
		yield return new WaitForSeconds(fDelay);
		PuzzlePiece piece = (PuzzlePiece)htPiece[index];
		if (piece == null)
		{
			yield break;
		}
		piece.PieceCrush();
		htPiece[index] = null;
	}
}
