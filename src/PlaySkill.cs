/*
 * Plays out a skill piece's effect as a timed sequence of piece removals. SetSkill records the
 * firing piece, builds lists of board indices to hit for its PIECE_SKILL and sets iRemoveCnt to
 * the number of targets. ComboUpdate, called repeatedly, removes the firing piece on its first
 * step and then pops targets on later steps until iRemoveCnt is zero, when it starts pCtl's
 * RemoveEnd coroutine. RemovePiece_Combo decides for each piece whether to damage a boss, poke an
 * obstacle, queue another skill piece for a chain reaction, or clear it and report progress to the
 * mission. Board indices are x + y * Game.iBoxSizeX.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlaySkill {
	PlayControl pCtl;
	
	/// <summary>
	/// Target queues consumed from the front; line and cross skills fill them outward from the
	/// firing piece, one list per direction, so each step removes one piece in every direction.
	/// </summary>
	List<int> skillPosition1;
	List<int> skillPosition2;
	List<int> skillPosition3;
	List<int> skillPosition4;
	
	int iSkillPiece;
	
	PIECE_SKILL pieceSkill;
	
	/// <summary>
	/// fDelayTime accumulates frame time, and a removal step runs each time it passes fRemoveTime,
	/// which SetSkill resets to fRemoveDefault and then adjusts per skill.
	/// </summary>
	float fDelayTime=0f;
	float fRemoveTime = 0.05f;
	float fRemoveDefault = 0.1f;

	/// <summary>
	/// bStartCheck marks that the firing piece has not been removed yet; bComboEnd stops
	/// ComboUpdate and starts true, so nothing runs before the first SetSkill.
	/// </summary>
	bool bStartCheck;
	bool bComboTxt = true;
	bool bComboEnd = true;
	
	/// <summary>
	/// Targets still to remove; the sequence ends when this reaches zero.
	/// </summary>
	int iRemoveCnt;
	
	int starSpeed = 800;
	
	
	public PlaySkill(){
		pCtl = Game.pCtl.GetComponent<PlayControl>();
		
		skillPosition1 = new List<int>();
		skillPosition2 = new List<int>();
		skillPosition3 = new List<int>();
		skillPosition4 = new List<int>();
	}
	/// <summary>
	/// Sets the skill.
	/// </summary>
	/// <param name="removePiece">Remove piece.</param>
	/// <param name="bRemainSkill">If set to <c>true</c> b remain skill.</param>
	public void SetSkill(Piece removePiece, bool bRemainSkill){
		// Skills left over from an earlier combo skip the combo text effect.
		bComboTxt = !bRemainSkill;
		
		fDelayTime = 0;
		bStartCheck = true;
		iRemoveCnt = 0;
		
		pieceSkill = removePiece.pieceSkill;
		skillPosition1.Clear();
		skillPosition2.Clear();
		skillPosition3.Clear();
		skillPosition4.Clear();
		iSkillPiece = removePiece.myIndex;
		
		// Area skills wait 0.3 s before their single all-at-once removal, while the whole-board
		// skill steps every 0.04 s because it removes one piece per step.
		fRemoveTime = fRemoveDefault;
		
		switch (pieceSkill) {
		case PIECE_SKILL.SKILL_LINE_WIDTH:
			Skill_LineWidth();
			break;
		case PIECE_SKILL.SKILL_LINE_HEIGHT:
			Skill_LineHeight();
			break;
		case PIECE_SKILL.SKILL_9PIECE:
		case PIECE_SKILL.SKILL_9PIECE_DOUBLE:
			Skill_9piece();
			fRemoveTime = 0.3f;
			break;
		case PIECE_SKILL.SKILL_CROSS:
			Skill_Cross();
			break;
		case PIECE_SKILL.SKILL_COLOR:
			Skill_Color();
			break;
		case PIECE_SKILL.SKILL_25PIECE:
			Skill_25piece();
			fRemoveTime = 0.3f;
			break;
		case PIECE_SKILL.SKILL_ALL:
			Skill_All();
			fRemoveTime = 0.04f;
			break;
		}
		pCtl.aroundList.Clear();
		for(int i=0;i<pCtl.sortLine.Length;i++){
			pCtl.sortLine[i] = false;
		}
		
		// Arms ComboUpdate, which until now returned at once.
		bComboEnd = false;
	}
	void Skill_LineWidth(){
		// Example on a 9-wide board at index 20: x 2, y 2; list 1 gets 21 to 26 going right and
		// list 2 gets 19 then 18 going left, for 8 targets.
		int clickX = iSkillPiece % Game.iBoxSizeX;
		int clickY = iSkillPiece / Game.iBoxSizeX;
		
		for(int i = clickX+1;i<Game.iBoxSizeX;i++){
			skillPosition1.Add(i+(clickY*Game.iBoxSizeX));
			iRemoveCnt++;
		}
		for(int i=clickX;i>0;i--){
			skillPosition2.Add(i-1+(clickY*Game.iBoxSizeX));
			iRemoveCnt++;
		}
	}
	void Skill_LineHeight(){
		int clickX = iSkillPiece % Game.iBoxSizeX;
		int clickY = iSkillPiece / Game.iBoxSizeX;
		
		for(int i = clickY+1;i<Game.iBoxSizeY;i++){
			skillPosition1.Add(clickX+(i*Game.iBoxSizeX));
			iRemoveCnt++;
		}
		for(int i=clickY;i>0;i--){
			skillPosition2.Add(clickX+((i-1)*Game.iBoxSizeX));
			iRemoveCnt++;
		}
	}
	void Skill_9piece(){
		// clickX and clickY are the top-left cell of the 3x3 block; off-board cells and the firing
		// piece are skipped, so a corner piece at index 0 hits only 3 neighbours.
		int clickX = (iSkillPiece % Game.iBoxSizeX)-1;
		int clickY = (iSkillPiece / Game.iBoxSizeX)-1;
		int skillIndex =0;
		
		for(int i=0;i<3;i++){
			for(int j=0;j<3;j++){
				skillIndex = (clickX+j)+((clickY+i)*Game.iBoxSizeX);
				if(clickX+j < 0)continue;
				if(clickY+i < 0)continue;
				if(clickX+j > Game.iBoxSizeX-1)continue;
				if(clickY+i > Game.iBoxSizeY-1)continue;
				if(skillIndex == iSkillPiece)continue;
				skillPosition1.Add(skillIndex);
				iRemoveCnt++;
				
			}
		}
	}

	void Skill_25piece(){
		// Same as Skill_9piece over a 5x5 block centred on the piece, giving up to 24 targets.
		int clickX = (iSkillPiece % Game.iBoxSizeX)-2;
		int clickY = (iSkillPiece / Game.iBoxSizeX)-2;
		int skillIndex =0;
		
		for(int i=0;i<5;i++){
			for(int j=0;j<5;j++){
				skillIndex = (clickX+j)+((clickY+i)*Game.iBoxSizeX);
				if(clickX+j < 0)continue;
				if(clickY+i < 0)continue;
				if(clickX+j > Game.iBoxSizeX-1)continue;
				if(clickY+i > Game.iBoxSizeY-1)continue;
				if(skillIndex == iSkillPiece)continue;
				skillPosition1.Add(skillIndex);
				iRemoveCnt++;
				
			}
		}
	}
	void Skill_Cross(){
		int clickX = iSkillPiece % Game.iBoxSizeX;
		int clickY = iSkillPiece / Game.iBoxSizeX;
		
		for(int i = clickX+1;i<Game.iBoxSizeX;i++){
			skillPosition1.Add(i+(clickY*Game.iBoxSizeX));
			iRemoveCnt++;
		}
		for(int i=clickX;i>0;i--){
			skillPosition2.Add(i-1+(clickY*Game.iBoxSizeX));
			iRemoveCnt++;
		}
		
		for(int i = clickY+1;i<Game.iBoxSizeY;i++){
			skillPosition3.Add(clickX+(i*Game.iBoxSizeX));
			iRemoveCnt++;
		}
		for(int i=clickY;i>0;i--){
			skillPosition4.Add(clickX+((i-1)*Game.iBoxSizeX));
			iRemoveCnt++;
		}
	}
	void Skill_Color(){
		// When no piece type is set, one is picked at random from the first Game.iPieceCnt tile
		// types of the mission and stored in the global Game.iPieceType.
		if(Game.iPieceType == 0)
			Game.iPieceType = Game.dat.GetMission().lTileType[Random.Range(0, Game.iPieceCnt)];
		
		for(int i=0;i<pCtl.htPiece.Count;i++){
			Piece curPiece = (Piece)pCtl.htPiece[i];
			if(curPiece.pieceType == Game.iPieceType){
				
				skillPosition1.Add(i);
				iRemoveCnt++;
				
			}
		}
	}
	void Skill_All(){
		// Collects every index except the firing piece, then moves them one at a time at random
		// into list 1, which gives a random removal order.
		for(int i=0;i<pCtl.htPiece.Count;i++){
			if(i == iSkillPiece)continue;
			skillPosition2.Add(i);
		}
		int position = 0;
		while(true){
			position = skillPosition2[Random.Range(0, skillPosition2.Count)];
			skillPosition1.Add(position);
			skillPosition2.Remove(position);
			iRemoveCnt++;
			if(skillPosition2.Count == 0) break;
		}
	}
	void MakeComboEffect(){
		// Spawns the combo effect above the board, under pCtl, and hands it the current combo
		// count.
		GameObject removesparkObj =Object.Instantiate(Game.GetResourceList("Play/NewEffect/Combo")) as GameObject;
		removesparkObj.transform.parent = pCtl.transform;
		removesparkObj.transform.localPosition = new Vector3(0,200,-10);
		removesparkObj.GetComponent<ComboEffect>().iComboCnt = pCtl.iComboCnt;
	}
	/// <summary>
	/// Combos the update.
	/// </summary>
	public void ComboUpdate(){
		// Meant to be called every frame. At most one step runs per call, and subtracting
		// fRemoveTime keeps any leftover time so the pace holds across uneven frames.
		if(bComboEnd) return;
		fDelayTime += Time.deltaTime;

		if(fRemoveTime < fDelayTime){
			fDelayTime -= fRemoveTime;
			
			if(bStartCheck){
				if(bComboTxt)
					MakeComboEffect();
					
				MakeStarEffect();
				RemovePiece_Combo(iSkillPiece, true);
				bStartCheck = false;
			}else{
				switch (pieceSkill) {
				case PIECE_SKILL.SKILL_LINE_WIDTH:
				case PIECE_SKILL.SKILL_LINE_HEIGHT:
					if(skillPosition1.Count > 0){
						RemovePiece_Combo(skillPosition1[0],false);
						skillPosition1.RemoveRange(0, 1);
						iRemoveCnt--;
					}
					if(skillPosition2.Count > 0){
						RemovePiece_Combo(skillPosition2[0],false);
						skillPosition2.RemoveRange(0, 1);
						iRemoveCnt--;
					}
					break;
				case PIECE_SKILL.SKILL_9PIECE:
				case PIECE_SKILL.SKILL_9PIECE_DOUBLE:
				case PIECE_SKILL.SKILL_25PIECE:
					// Area skills remove every target in one step, so the count drops straight to
					// zero and the sequence ends on this step.
					iRemoveCnt = 0;
					for(int i=0; i<skillPosition1.Count; i++){
						RemovePiece_Combo(skillPosition1[i],false);
					}
					break;
				case PIECE_SKILL.SKILL_CROSS:
					if(skillPosition1.Count > 0){
						RemovePiece_Combo(skillPosition1[0],false);
						skillPosition1.RemoveRange(0, 1);
						iRemoveCnt--;
					}
					if(skillPosition2.Count > 0){
						RemovePiece_Combo(skillPosition2[0],false);
						skillPosition2.RemoveRange(0, 1);
						iRemoveCnt--;
					}
					if(skillPosition3.Count > 0){
						RemovePiece_Combo(skillPosition3[0],false);
						skillPosition3.RemoveRange(0, 1);
						iRemoveCnt--;
					}
					if(skillPosition4.Count > 0){
						RemovePiece_Combo(skillPosition4[0],false);
						skillPosition4.RemoveRange(0, 1);
						iRemoveCnt--;
					}
					break;
				case PIECE_SKILL.SKILL_ALL:
				case PIECE_SKILL.SKILL_COLOR:
					if(skillPosition1.Count > 0){
						RemovePiece_Combo(skillPosition1[0],false);
						skillPosition1.RemoveRange(0, 1);
						iRemoveCnt--;
					}
					break;
				case PIECE_SKILL.SKILL_3LINE_CROSS:
					break;
				}
				
			}
			
			pCtl.topUi.SetScore(pCtl.score);
			
			// This is also checked after the first step, so a skill with no targets, such as
			// SKILL_3LINE_CROSS or a line skill on a one-cell line, ends right after the firing
			// piece goes.
			if(iRemoveCnt == 0){
				bComboEnd = true;
				pCtl.StartCoroutine("RemoveEnd", 0.2f);
				return;
			}
		}
	}
	
	void ComboListAdd(Piece addPiece){
		// Adds a piece to pCtl.comboList at most once, compared by reference, and calls
		// SelectPiece(false) only when it is newly added.
		for(int i=0;i<pCtl.comboList.Count;i++){
			if(pCtl.comboList[i] == addPiece)
				return;
		}
		pCtl.comboList.Add(addPiece);
		addPiece.SelectPiece(false);
	}
	void RemovePiece_Combo(int pieceIndex, bool bMy){
		Piece pieceDat = (Piece)pCtl.htPiece[pieceIndex];
		if(pieceDat == null) return;
		
		// A monster piece takes 10 damage. The flag passed is bBossDmg's value before this hit and
		// is set true afterwards, so within one sequence only the first hit can see false.
		if(pieceDat.pieceMonster){
			pCtl.bossPiece = pieceDat;
			pCtl.bossPiece.BossDamage(10, pCtl.bBossDmg);
			pCtl.bBossDmg = true;
			pCtl.bBossAni = true;
			return;
		}
		// Obstacles are never cleared here; jewel eaters only play their skill-hit animation.
		if(pieceDat.bObstacle){
			switch(pieceDat.pieceType){
			case (int)BlockType.BLOCK_JEWEL_EATER_0:
			case (int)BlockType.BLOCK_JEWEL_EATER_1:
				pieceDat.SetObstacleTrigger("tSkillAttack");
				break;
			}
			return;
		}

		// An unused skill piece caught by another skill is queued in comboList to fire later
		// instead of being cleared now; the firing piece itself (bMy) falls through.
		if(pieceDat.pieceSkill != PIECE_SKILL.SKILL_NOT && !bMy && !pieceDat.useSkill){
			ComboListAdd(pieceDat);
			pCtl.tileArr[pieceIndex].SetCombo();
			return;
		}
		
		// Only bulb and plain base tiles go on to count toward the mission; skill-eater and other
		// block tiles are handed to pCtl and return early.
		switch (pCtl.tileArr[pieceIndex].blockType) {
		case BlockType.BLOCK_BULB_OFF:
		case BlockType.BLOCK_BULB_ON:
			pCtl.BulbOnOff(pieceIndex);
			break;
		case BlockType.BLOCK_BASE:
			break;
		case BlockType.BLOCK_SKILL_EATER_1:
		case BlockType.BLOCK_SKILL_EATER_2:
		case BlockType.BLOCK_SKILL_EATER_3:
			pCtl.SkillEaterAttack(pieceIndex);
			return;
		default:
			pCtl.ChangeBlock(pieceIndex  );
			return;
		}
		

		pCtl.pMission.SetMission(1, pieceDat.pieceType);

		// A double 9-piece that fires is downgraded to a plain 9-piece, takes the last decimal
		// digit of pieceImage as its type (23 gives 3) and is put at the front of comboList to
		// fire again, with iComboCnt lowered by one.
		if(bMy && pieceDat.pieceSkill == PIECE_SKILL.SKILL_9PIECE_DOUBLE){
			pieceDat.pieceType = pieceDat.pieceImage%10;
			pieceDat.ChangeSkillPiece(PIECE_SKILL.SKILL_9PIECE);
			pCtl.comboList.Insert(0, pieceDat);
			pieceDat.SelectPiece(true);
			pCtl.iComboCnt--;
		}else{
			// Other pieces play their combo animation and are marked used, so a later hit will not
			// queue them again.
			pieceDat.PlayPieceAni("Combo");
			pieceDat.useSkill = true;
			pCtl.tileArr[pieceIndex].SetCombo();
		}
	}
	void MakeStarEffect(){
		// Skills without a case here (double 9-piece, 25-piece, colour) fire with no star effect
		// or sound.
		Piece myPiece = (Piece)pCtl.htPiece[iSkillPiece];
		switch (pieceSkill) {
		case PIECE_SKILL.SKILL_LINE_WIDTH:
			Game.puzEffMaker.MakeSkillStar(myPiece.transform.localPosition, starSpeed,0);
			Game.puzEffMaker.MakeSkillStar(myPiece.transform.localPosition, -starSpeed,0);
			Game.PlaySE("Eff_Ingame_016");
			break;
		case PIECE_SKILL.SKILL_LINE_HEIGHT:
			Game.puzEffMaker.MakeSkillStar(myPiece.transform.localPosition, 0, starSpeed);
			Game.puzEffMaker.MakeSkillStar(myPiece.transform.localPosition, 0, -starSpeed);
			Game.PlaySE("Eff_Ingame_016");
			break;
		case PIECE_SKILL.SKILL_CROSS:
			Game.puzEffMaker.MakeSkillStar(myPiece.transform.localPosition, starSpeed,0);
			Game.puzEffMaker.MakeSkillStar(myPiece.transform.localPosition, -starSpeed,0);
			Game.puzEffMaker.MakeSkillStar(myPiece.transform.localPosition, 0, starSpeed);
			Game.puzEffMaker.MakeSkillStar(myPiece.transform.localPosition, 0, -starSpeed);
			Game.PlaySE("Eff_Ingame_019");
			break;
		case PIECE_SKILL.SKILL_ALL:
			Game.puzEffMaker.MakeRainbow();
			Game.PlaySE("Eff_Ingame_020");
			break;
		case PIECE_SKILL.SKILL_9PIECE:
			Game.puzEffMaker.MakeSkill9Piece(myPiece.transform.localPosition);
			Game.PlaySE("Eff_Ingame_018");
			break;
		}
	}
}
