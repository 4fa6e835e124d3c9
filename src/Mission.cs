/*
 * Holds one stage's mission row filled by DataLoad.LoadMission; lTileType lists its positive
 * tile-type values.
 */
using UnityEngine;
using System.Collections.Generic;

public class Mission
{
	public int iKind;
	public int iTurnNTime;
	public int iClear1;
	public int iClear2;
	public int iClear3;
	public int iClear4;
	public int iClear5;
	public int iClear6;
	public int iStarScore;	// 별 획득 시 점수

	public List<int> lTileType = null;
}
