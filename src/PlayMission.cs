/*
 * Updates stage-clear progress after pieces are removed, picking a check by Game.iMissionKind and
 * setting pCtl.stageClear true with gameOver false once the goal is met. Both SetMission overloads
 * run the same dispatch and differ only in where checkPiece, the piece type that tile-count
 * missions lower, comes from. During pCtl.bonusTime no check runs, though checkPiece is still
 * stored. Each per-kind method reads a counter kept on pCtl or Game and refreshes the matching
 * mission UI before it tests its clear condition.
 */
using UnityEngine;

public class PlayMission{
	PlayControl pCtl;
	/// <summary>
	/// Piece type whose order counts SetMissionTileCnt lowers; it is set at the start of every
	/// SetMission call.
	/// </summary>
	int checkPiece;
	
	public PlayMission(){
		pCtl = Game.pCtl.GetComponent<PlayControl>();
		// Runs one check with a count of zero, so counter-based missions refresh their UI and
		// clear at once if their goal is already met.
		SetMission(0);
	}
	/// <summary>
	/// Sets the mission.
	/// </summary>
	/// <param name="pieceCnt">Piece count.</param>
	/// <param name="pieceType">Piece type.</param>
	public void SetMission(int pieceCnt, int pieceType){
		checkPiece = pieceType;
		if(pCtl.bonusTime) return;
		
		// Kinds 1 and 2 need no check here, and any kind not listed falls through to the boss
		// check.
		switch (Game.iMissionKind) {
		case 1:
		case 2:
			break;
		case 3:
		case 5:
			SetMissionTileCnt(pieceCnt);
			break;
		case 8:
		case 9:
			SetMissionChainCnt(pieceCnt);
			break;
		case 6:
		case 7:
			SetMissionIce();
			break;
		case 4:
		case 10:
			// These kinds clear only once Game.iClearCount is zero; nothing in this class lowers
			// it.
			if(Game.iClearCount == 0){
				pCtl.stageClear = true;
				pCtl.gameOver = false;
			}
			break;
		case 11:
			SetMissionBulb();
			break;
		case 12:
			SetMissionCake();
			break;
		case MISSION_KIND.JEWEL_EATER:
			SetMissionJewelEater();
			break;
		case 15:
			SetMissionTbox();
			break;
		case MISSION_KIND.SKILL_EATER:
			SetSkillEater();
			break;
		default:
			SetBoss();
			break;
		}
	}
	/// <summary>
	/// Sets the mission.
	/// </summary>
	/// <param name="pieceCnt">Piece count.</param>
	public void SetMission(int pieceCnt){
		checkPiece = Game.iPieceType;
		if(pCtl.bonusTime) return;
		
		switch (Game.iMissionKind) {
		case 1:
		case 2:
			break;
		case 3:
		case 5:
			SetMissionTileCnt(pieceCnt);
			break;
		case 8:
		case 9:
			SetMissionChainCnt(pieceCnt);
			break;
		case 6:
		case 7:
			SetMissionIce();
			break;
		case 4:
		case 10:
			if(Game.iClearCount == 0){
				pCtl.stageClear = true;
				pCtl.gameOver = false;
			}
			break;
		case 11:
			SetMissionBulb();
			break;
		case 12:
			SetMissionCake();
			break;
		case MISSION_KIND.JEWEL_EATER:
			SetMissionJewelEater();
			break;
		case 15:
			SetMissionTbox();
			break;
		case MISSION_KIND.SKILL_EATER:
			SetSkillEater();
			break;
		default:
			SetBoss();
			break;
		}
	}
	/// <summary>
	/// Sets the mission tile count.
	/// </summary>
	/// <param name="pieceCnt">Piece count.</param>
	void SetMissionTileCnt(int pieceCnt){
		int clearCount = 0;
		bool done = false;
		
		// Every order entry whose kind matches checkPiece is lowered, and entries at or below zero
		// are clamped and counted as cleared. Example: orders {kind 3: 5, kind 4: 0}, checkPiece
		// 3, pieceCnt 6 gives 5-6=-1, clamped to 0, so clearCount reaches 2 and the stage clears.
		// An empty order list also clears, since 0 equals Count.
		for(int i=0;i<Game.lClearOrder.Count;i++){
			if(Game.lClearOrder[i].iKind == checkPiece){
				Game.lClearOrder[i].iCurCnt -= pieceCnt;
				done = true;
			}
			
			if(Game.lClearOrder[i].iCurCnt <= 0){
				Game.lClearOrder[i].iCurCnt=0;
				clearCount ++;
			}
		}
		
		if(done) pCtl.topUi.missionUI.SetOrderNum();
		
		// While the CROSS_FIRE skill is active the counts still drop, but this call never clears
		// the stage.
		if(Game.skillType == SKILL_TYPE.CROSS_FIRE)
			return;

		if(Game.lClearOrder.Count == clearCount) {
			pCtl.stageClear = true;
			pCtl.gameOver = false;
		}
	}
	/// <summary>
	/// Sets the mission chain count.
	/// </summary>
	/// <param name="pieceCnt">Piece count.</param>
	void SetMissionChainCnt(int pieceCnt){
		// Only chains at least Game.iChainCount long count, and none while a skill is active; with
		// iChainCount 5, a chain of 4 is ignored. Each chain that qualifies lowers the remaining
		// count by one.
		if(pieceCnt < Game.iChainCount) return;
		if(Game.skillType != SKILL_TYPE.NOT_SKILL) return;
		Game.iClearCount--;
		pCtl.topUi.missionUI.SetChainTxt();
		if(Game.iClearCount > 0) return;
		
		pCtl.stageClear = true;
		pCtl.gameOver = false;
	}
	/// <summary>
	/// Sets the mission ice.
	/// </summary>
	void SetMissionIce(){
		Tile curTile;
		int IceCnt = 0;
		
		for(int i=0;i<pCtl.htPiece.Count;i++){
			curTile = pCtl.tileArr[i];
			
			if(curTile == null) continue;
			
			// Ice is weighted by level, so one BLOCK_ICE_3 tile plus one BLOCK_ICE_1 tile gives 4.
			if(curTile.blockType == BlockType.BLOCK_ICE_1) IceCnt ++;
			if(curTile.blockType == BlockType.BLOCK_ICE_2) IceCnt +=2;
			if(curTile.blockType == BlockType.BLOCK_ICE_3) IceCnt +=3;
			
		}
		pCtl.topUi.missionUI.SetObstacleNum(IceCnt);
		if(IceCnt > 0)
			return;
		
		pCtl.stageClear = true;
		pCtl.gameOver = false;
	}
	/// <summary>
	/// Sets the mission bulb.
	/// </summary>
	void SetMissionBulb(){
		pCtl.topUi.missionUI.SetBulbNum();
		// Clears once the number of lit bulbs reaches the target held in Game.iClearCount.
		if(Game.iClearCount <= Game.iBulbOnCount){
			pCtl.stageClear = true;
			pCtl.gameOver = false;
			
		}
	
	}

	/// <summary>
	/// Sets the mission cake.
	/// </summary>
	void SetMissionCake(){
		if(pCtl.cakeCnt <= 0){
			pCtl.stageClear = true;
			pCtl.gameOver = false;
		}
	}
	/// <summary>
	/// The jewel-eater, treasure-box, skill-eater and boss checks share one pattern: show the
	/// remaining count from pCtl, then clear when it is zero or less.
	/// </summary>
	void SetMissionJewelEater(){
		pCtl.topUi.missionUI.SetObstacleNum(pCtl.iStageJewelEater);
		if(pCtl.iStageJewelEater <= 0){
			
			pCtl.stageClear = true;
			pCtl.gameOver = false;
		}
	}
	void SetMissionTbox(){
		pCtl.topUi.missionUI.SetObstacleNum(pCtl.iTboxCnt);
		if(pCtl.iTboxCnt <= 0){
			pCtl.stageClear = true;
			pCtl.gameOver = false;
		}
	}
	void SetSkillEater(){
		pCtl.topUi.missionUI.SetObstacleNum(pCtl.iSkillEater);
		if(pCtl.iSkillEater <= 0){
			pCtl.stageClear = true;
			pCtl.gameOver = false;
		}
	}
	void SetBoss(){
		pCtl.topUi.missionUI.SetObstacleNum(pCtl.monsterCnt);
		if(pCtl.monsterCnt <= 0){
			pCtl.stageClear = true;
			pCtl.gameOver = false;
		}
	}
	
}
