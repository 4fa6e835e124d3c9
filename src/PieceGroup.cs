/*
 * Records one group of puzzle pieces as a list of distinct piece indices plus colour, size, skill
 * and counter fields, with AddPieceIdx checking CheckMemberIdx first so an index already in the
 * list is never added twice.
 */
using UnityEngine;
using System.Collections.Generic;

public class PieceGroup {
    public int pieceColor;
    public int changeIdx;
    public PIECE_SKILL groupSkill;
    public int groupSizeX;
    public int groupSizeY;
    public List<int> pieceIdx;
    public int addCnt;

    public PieceGroup(){
        pieceIdx = new List<int>();
        groupSizeX = 1;
        groupSizeY = 1;
        changeIdx = -1;
        addCnt = 1;
        groupSkill = PIECE_SKILL.SKILL_NOT;
    }

    public void AddPieceIdx(int idx){
        if(CheckMemberIdx(idx))
            return;
        pieceIdx.Add(idx);
    }

    /// <summary>
    /// Linear scan over the list, so membership cost grows with the group's size.
    /// </summary>
    public bool CheckMemberIdx(int idx){
        for(int i=0;i<pieceIdx.Count;i++){
            if(idx==pieceIdx[i])
                return true;
        }
        return false;
    }
}
