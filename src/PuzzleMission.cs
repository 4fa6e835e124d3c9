using UnityEngine;

/// <summary>
/// Each check sets stageClear and clears gameOver together once its goal is met; otherwise it
/// returns without changing them.
/// </summary>
public class PuzzleMission {
	int checkPiece = 0;
	PuzzleControl pCtl;
    //=================================================
    /// <summary>
    /// 특정 어려움 단계에서의 목표를 설정하는 함수.
    /// </summary>
	public PuzzleMission() {
		pCtl = Game.puzCtl;
	}

    /// <summary>
    /// 어려움 단계에 따른 목표 체크
    /// </summary>
	public void SetPuzzleMission() {
		// No mission progress is checked during bonus time.
		if(pCtl.bonusTime) {
			return;
		}
		switch(Game.iMissionKind) {
		case MISSION_KIND.JEWEL_EATER:
			SetJewelEater();
			break;
		case MISSION_KIND.ROCK:
			SetRock();
			break;
		case MISSION_KIND.SKILL_EATER:
			SetSkillEater();
			break;
		case MISSION_KIND.BOSS:
			SetBoss();
			break;
		case MISSION_KIND.CLUE:
			SetClue();
			break;
		case MISSION_KIND.FISH:
			SetFish();
			break;
		case MISSION_KIND.MONSTER:
			SetMonster();
			break;
		}
	}
	//=================================================
	/// <summary>
	/// 일반모드의 스테이지 클리어 조건을 체크하는 함수.
	/// </summary>
	/// <param name="pieceCnt">지워진 조각 개수.</param>
	void SetMissionTileCnt(int pieceCnt) {
		// checkPiece stays 0 here, so only orders whose iKind is 0 are reduced.
		int count = 0;
		bool bClear = false;
       for (int i = 0; i < Game.lClearOrder.Count; i++)
       {
			if(Game.lClearOrder[i].iKind == checkPiece) {
				Game.lClearOrder[i].iCurCnt -= pieceCnt;
				bClear = true;
			}
			// Counts orders already at or below zero and clamps them at 0, so the clear test needs
			// every order done.
			if (Game.lClearOrder[i].iCurCnt <= 0)
           {
               Game.lClearOrder[i].iCurCnt = 0;
               count++;
           }
       }
		
       // The crossfire skill can lower counts but never clears the stage here.
       if(Game.skillType == SKILL_TYPE.CROSS_FIRE) {
			return;
		}
       if (Game.lClearOrder.Count == count) {
			pCtl.stageClear = true;
			pCtl.gameOver = false;
       }
	}
	//=================================================
	/// <summary>
	/// 스킬연쇄 모드의 스테이지 클리어 조건을 체크하는 함수.
	/// </summary>
	/// <param name="pieceCnt">지워진 조각 개수.</param>
	void SetMissionChainCnt(int pieceCnt) {
		// Only a chain of at least iChainCount pieces with no skill active uses up one of
		// iClearCount.
		if(pieceCnt < Game.iChainCount) {
			return;
		}
		if(Game.skillType != SKILL_TYPE.NONE) {
			return;
		}
		Game.iClearCount--;
		if(Game.iClearCount > 0) {
			return;
		}
		pCtl.stageClear = true;
		pCtl.gameOver = false;
	}
	//=================================================
	/// <summary>
	/// 스테이지 11 빙하모드의 스테이지 클리어 조건을 체크하는 함수.
	/// </summary>
	void SetMissionIce() {
		PuzzleTile tile;
		int iceCnt = 0;
		// Loops over htPiece.Count but indexes puzzleTileArr, so both must be at least that long.
		for(int i = 0; i < pCtl.htPiece.Count; i++) {
			tile = pCtl.puzzleTileArr[i];
			if(tile == null) {
				continue;
			}
			// layer4 keeps the tile type in its tens digit, e.g. 23 / 10 gives type 2.
			if(tile.layer4 / 10 == (int)TILE_TYPES.ICE_1) {
				iceCnt++;
			}
		}
		if(iceCnt > 0) {
			return;
		}
		pCtl.stageClear = true;
		pCtl.gameOver = false;
	}
	//=================================================
	/// <summary>
	/// 스테이지 18 밝혀라 모드의 스테이지 클리어 조건을 체크하는 함수.
	/// </summary>
	void SetMissionBulb() {
		// Clears once the lit bulbs reach iClearCount.
		if(Game.iClearCount > Game.iBulbOnCount) {
			return;
		}
		pCtl.stageClear = true;
		pCtl.gameOver = false;
	}
	//=================================================
	/// <summary>
	/// 스테이지 14 보석몬스터 모드의 스테이지 클리어 조건을 체크하는 함수.
	/// </summary>
	void SetJewelEater() {
		pCtl.puzzleTop.SetMission(false);
		if(Game.iJewelEaterCount > 0) {
			return;
		}
		pCtl.stageClear = true;
		pCtl.gameOver = false;
	}
	//=================================================
	/// <summary>
	/// 스테이지 타입상자 모드의 스테이지 클리어 조건을 체크하는 함수.
	/// </summary>
	void SetMissionTbox() {
	}
	//=================================================
	/// <summary>
	/// 스테이지 16 잼잡아 모드의 스테이지 클리어 조건을 체크하는 함수.
	/// </summary>
	void SetSkillEater() {
		pCtl.puzzleTop.SetMission(false);
		if(Game.iSkillEaterCount > 0) {
			return;
		}
		pCtl.stageClear = true;
		pCtl.gameOver = false;
	}
	//=================================================
	/// <summary>
	/// 보스몬스터 모드의 스테이지 클리어 조건을 체크하는 함수.
	/// </summary>
	void SetBoss() {
		if(!pCtl.bBossDie) {
			return;
		}
		pCtl.stageClear = true;
		pCtl.gameOver = false;
	}
	//=================================================
	/// <summary>
	/// 스테이지 15 돌무더기 모드의 스테이지 클리어 조건을 체크하는 함수.
	/// </summary>
	void SetRock() {
		pCtl.puzzleTop.SetMission(false);
		if(Game.iRockCount > 0) {
			return;
		}
		pCtl.stageClear = true;
		pCtl.gameOver = false;
	}
    //=================================================
    /// <summary>
    /// 스테이지 101 단서찾기 모드의 스테이지 클리어 조건을 체크하는 함수.
    /// </summary>
    void SetClue() {
		pCtl.puzzleTop.SetMission(false);
		// Clues, like fish below, count up to iClearCount; other counters count down to zero.
		if(Game.iClueCount < Game.iClearCount) {
			return;
		}
		pCtl.stageClear = true;
		pCtl.gameOver = false;
	}
    //=================================================
    /// <summary>
    /// 스테이지 103 괴물사냥 모드의 스테이지 클리어 조건을 체크하는 함수.
    /// </summary>
    void SetMonster() {
		pCtl.puzzleTop.SetMission(false);
		if(Game.iMonsterCount > 0) {
			return;
		}
		pCtl.stageClear = true;
		pCtl.gameOver = false;
	}
    //=================================================
    /// <summary>
    /// 스테이지 102 물고기잡기 모드의 스테이지 클리어 조건을 체크하는 함수.
    /// </summary>
    void SetFish() {
		pCtl.puzzleTop.SetMission(false);
		if(Game.iFishCount < Game.iClearCount) {
			return;
		}
		pCtl.stageClear = true;
		pCtl.gameOver = false;
	}
}
