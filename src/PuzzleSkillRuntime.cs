/*
 * Runs the effects of special puzzle pieces as Unity coroutines on a grid whose cells are
 * addressed by a linear index, x + y * Game.iBoxSizeX. SetSkill raises the shared counter
 * pCtl.iRuntimeSkillCnt and starts the coroutine for the piece's skill; each coroutine lowers that
 * counter once, as its last step. A typical coroutine works out its target cells, waits until the
 * skill piece's bSkillMakeEff flag clears, clears pCtl.waitSortLine, plays MakeEffect and removes
 * the skill piece itself through PieceRemove with bMy set. It then removes or converts the targets
 * in timed steps, adding the points to a local score through ref, and shows that score at the
 * start position. PieceRemove can start further skills by calling SetSkill when it hits an unused
 * skill piece, and the magnifier skill records its targets in MagnifierList so that later
 * magnifiers choose other cells.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PuzzleSkillRuntime : MonoBehaviour
{
    /// <summary>
    /// Board controller, read once from Game.puzCtl when the object is constructed, so Game.puzCtl
    /// must already be set by then; every board array, counter and flag used below is reached
    /// through it.
    /// </summary>
    private PuzzleControl pCtl;
    /// <summary>
    /// Pieces already chosen by a magnifier. CheckMagnifierList compares against each piece's
    /// current myIndex, so an entry follows its piece when it moves; this class adds entries and
    /// never removes them.
    /// </summary>
    public List<PuzzlePiece> MagnifierList;

    /// <summary>
    /// Speed given to the star effects in MakeEffect; line skills pass it with a plus and a minus
    /// sign on one axis, so two stars leave in opposite directions.
    /// </summary>
    private int starSpeed = 800;

    /// <summary>
    /// Delays handed to PieceRemove and on to pCtl.UsePieceAdd and pCtl.SkillObstacle; the default
    /// value is also used for cells removed by colour and magnifier skills and for prison tiles hit
    /// by the colour conversions.
    /// </summary>
    private float fDefaultRemove = 0.2f;
    private float fLineRemove = 0.3f;
    private float fBoomRemove = 0.4f;
    private float fMagnifierRemove = 1.2f;

    /// <summary>
    /// A MonoBehaviour constructor, so the list and the controller reference are set before any
    /// Unity callback runs.
    /// </summary>
    public PuzzleSkillRuntime()
    {
        this.pCtl = Game.puzCtl;
        this.MagnifierList = new List<PuzzlePiece>();
    }

    public void SetSkill(PuzzlePiece removePiece)
    {
        // useSkill is set before the coroutine starts so that PieceRemove, which only triggers
        // skill pieces whose useSkill and changeSkill are both false, cannot start this piece a
        // second time when another skill reaches its cell.
        removePiece.useSkill = true;

        // 실행중인 스킬 카운트(스킬이 꼬이면 판정 플레이 안되는 현상)
        pCtl.iRuntimeSkillCnt++;

        // StartCoroutine runs the chosen coroutine at once up to its first yield, so part of the
        // skill may already have happened when SetSkill returns.
        switch(removePiece.pieceSkill)
        {
            case PIECE_SKILL.SKILL_LINE_WIDTH:
                StartCoroutine(SkillLineWidth(removePiece));
                break;
            case PIECE_SKILL.SKILL_LINE_HEIGHT:
                StartCoroutine(SkillLineHeight(removePiece));
                break;
            case PIECE_SKILL.SKILL_9PIECE:
            case PIECE_SKILL.SKILL_9PIECE_DOUBLE:
                StartCoroutine(Skill9Piece(removePiece));
                break;
            case PIECE_SKILL.SKILL_25PIECE:
            case PIECE_SKILL.SKILL_25PIECE_DOUBLE:
                StartCoroutine(Skill25Piece(removePiece));
                break;
            case PIECE_SKILL.SKILL_CROSS:
                StartCoroutine(SkillCross(removePiece));
                break;
            case PIECE_SKILL.SKILL_3LINE_CROSS:
                StartCoroutine(Skill3LineCross(removePiece));
                break;
            case PIECE_SKILL.SKILL_COLOR:
                StartCoroutine(SkillColor(removePiece));
                break;
            case PIECE_SKILL.SKILL_WIDTH_COLOR:
            case PIECE_SKILL.SKILL_HEIGHT_COLOR:
                StartCoroutine(SkillLineColor(removePiece));
                break;
            case PIECE_SKILL.SKILL_9PIECE_COLOR:
                StartCoroutine(Skill9PieceColor(removePiece));
                break;
            case PIECE_SKILL.SKILL_ALL:
                StartCoroutine(SkillAll(removePiece));
                break;
            case PIECE_SKILL.SKILL_MAGNIFIER:
                StartCoroutine(SkillMagnifier_One(removePiece));
                break;
            default:
                // No coroutine was started, so the count raised above is taken back here;
                // otherwise the counter would never fall back and the board would stay waiting on
                // a skill that never ends.
                pCtl.iRuntimeSkillCnt--;
                break;
        }   // switch
    }

    // 가로줄 효과
    private IEnumerator SkillLineWidth(PuzzlePiece removePiece)
    {
        // Horizontal line. The skill piece's cell is removed first, then the rest of its row in
        // pairs moving outward, one cell from each side every 0.1 seconds, and the total score is
        // shown at the piece's starting position.
        int score = 0;
        Vector3 scorePos = removePiece.transform.localPosition;

        int removeCnt = 0;
        List<int> removeL = new List<int>();
        List<int> removeR = new List<int>();

        // Worked example on a 9-wide board with myIndex 21: x = 3 and y = 2, removeR gets 22 to 26
        // (x 4 to 8) and removeL gets 20, 19, 18 (x 2 down to 0), nearest first in both lists, and
        // removeCnt is 8.
        int iStartX = removePiece.myIndex % Game.iBoxSizeX;
        int iStartY = removePiece.myIndex / Game.iBoxSizeX;

        // 우
        for(int i=iStartX+1; i<Game.iBoxSizeX; i++)
        {
            removeR.Add(i + iStartY*Game.iBoxSizeX);
            removeCnt++;
        }
        // 좌
        for(int i=iStartX; i>0; i--)
        {
            removeL.Add((i-1) + iStartY*Game.iBoxSizeX);
            removeCnt++;
        }

        // Unlike the other coroutines there is no end-of-frame wait before this loop, so if the
        // flag is already clear the setup, the effect and the removal of the skill piece all run
        // inside the SetSkill call.
        while (removePiece.bSkillMakeEff)
        {
            yield return new WaitForEndOfFrame();
        }

        // 라인 스킬 완료후 정렬
        pCtl.waitSortLine = false;
        
        MakeEffect(removePiece.pieceSkill, removePiece.transform.localPosition);
        // bMy is true, so PieceRemove lets the skill piece itself be crushed rather than treating
        // it as another skill piece to trigger.
        PieceRemove(removePiece.myIndex, true, ref score, fLineRemove);

        // removeCnt equals the combined size of both lists and each removal lowers it by one, so
        // the loop ends when both lists are empty; with the example above it runs five times, and
        // from the fourth pass only the right side still removes.
        while(removeCnt > 0)
        {
            yield return new WaitForSeconds(0.1f);
            
            // 왼
            if(removeL.Count > 0)
            {
                PieceRemove(removeL[0], false, ref score, fLineRemove);

                removeL.RemoveRange(0, 1);
                removeCnt--;
            }
            // 오
            if(removeR.Count > 0)
            {
                PieceRemove(removeR[0], false, ref score, fLineRemove);

                removeR.RemoveRange(0, 1);
                removeCnt--;
            }
        }   // while

        // MakeScoreEffect is called even when every cell was blocked and the score stayed 0; the
        // counter is lowered only after the last removal, so a chained skill started inside the
        // loop keeps its own count.
        Game.puzEffMaker.MakeScoreEffect(scorePos, score, removePiece.pieceColor, true);
        pCtl.iRuntimeSkillCnt--;
    }

    // 세로줄 효과
    private IEnumerator SkillLineHeight(PuzzlePiece removePiece)
    {
        // Vertical line. It works like the horizontal version on the piece's column, and it waits
        // 0.1 seconds after the piece's own removal and again after each pair.
        int score = 0;
        Vector3 scorePos = removePiece.transform.localPosition;

        int removeCnt = 0;
        List<int> removeT = new List<int>();
        List<int> removeB = new List<int>();

        int iStartX = removePiece.myIndex % Game.iBoxSizeX;
        int iStartY = removePiece.myIndex / Game.iBoxSizeX;

        // 하
        for(int i=iStartY+1; i<Game.iBoxSizeY; i++)
        {
            // removeB walks to larger row numbers (y + 1 to the last row) and removeT to smaller
            // ones (y - 1 down to 0), the cell nearest the piece first in each list; for example,
            // on a 9 by 9 board with myIndex 21 (x 3, y 2), removeT is 12, 3 and removeB is 30,
            // 39, and so on up to 75.
            removeB.Add(iStartX + i*Game.iBoxSizeX);
            removeCnt++;
        }
        // 상
        for(int i=iStartY; i>0; i--)
        {
            removeT.Add(iStartX + ((i-1)*Game.iBoxSizeX));
            removeCnt++;
        }

        // This end-of-frame wait means the coroutine always returns control to SetSkill before it
        // checks the effect flag.
        yield return new WaitForEndOfFrame();

        while (removePiece.bSkillMakeEff)
        {
            yield return new WaitForEndOfFrame();
        }

        // 라인 스킬 완료후 정렬
        pCtl.waitSortLine = false;

        MakeEffect(removePiece.pieceSkill, removePiece.transform.localPosition);
        PieceRemove(removePiece.myIndex, true, ref score, fLineRemove);
        
        yield return new WaitForSeconds(0.1f);
        
        while(removeCnt > 0)
        {
            // 상
            if(removeT.Count > 0)
            {
                PieceRemove(removeT[0], false, ref score, fLineRemove);

                removeT.RemoveRange(0, 1);
                removeCnt--;
            }
            // 하
            if(removeB.Count > 0)
            {
                PieceRemove(removeB[0], false, ref score, fLineRemove);

                removeB.RemoveRange(0, 1);
                removeCnt--;
            }
            
            yield return new WaitForSeconds(0.1f);
        }   // while
        
        Game.puzEffMaker.MakeScoreEffect(scorePos, score, removePiece.pieceColor, true);
        pCtl.iRuntimeSkillCnt--;
    }

    // 십자가 효과
    private IEnumerator SkillCross(PuzzlePiece removePiece)
    {
        // Cross: the full row and column through the piece, with all four arms growing outward
        // together, one cell per arm every 0.1 seconds.
        int score = 0;
        Vector3 scorePos = removePiece.transform.localPosition;

        int removeCnt = 0;
        List<int> removeL = new List<int>();
        List<int> removeR = new List<int>();
        List<int> removeT = new List<int>();
        List<int> removeB = new List<int>();
        
        // The arm lists are built just as in the line skills; on a 9 by 9 board with the piece in
        // the centre (index 40, x 4, y 4) each arm holds 4 cells, removeCnt is 16 and the loop
        // makes four passes.
        int iStartX = removePiece.myIndex % Game.iBoxSizeX;
        int iStartY = removePiece.myIndex / Game.iBoxSizeX;
        
        // 우
        for(int i=iStartX+1; i<Game.iBoxSizeX; i++)
        {
            removeR.Add(i + iStartY*Game.iBoxSizeX);
            removeCnt++;
        }
        // 좌
        for(int i=iStartX; i>0; i--)
        {
            removeL.Add((i-1) + iStartY*Game.iBoxSizeX);
            removeCnt++;
        }
        // 하
        for(int i=iStartY+1; i<Game.iBoxSizeY; i++)
        {
            removeB.Add(iStartX + i*Game.iBoxSizeX);
            removeCnt++;
        }
        // 상
        for(int i=iStartY; i>0; i--)
        {
            removeT.Add(iStartX + ((i-1)*Game.iBoxSizeX));
            removeCnt++;
        }

        yield return new WaitForEndOfFrame();

        while (removePiece.bSkillMakeEff)
        {
            yield return new WaitForEndOfFrame();
        }

        // 라인 스킬 완료후 정렬
        pCtl.waitSortLine = false;

        MakeEffect(removePiece.pieceSkill, removePiece.transform.localPosition);
        PieceRemove(removePiece.myIndex, true, ref score, fLineRemove);

        yield return new WaitForSeconds(0.1f);

        // The arms can differ in length; an arm that is already empty is skipped while the others
        // go on, so the number of passes equals the longest arm.
        while(removeCnt > 0)
        {
            // 왼
            if(removeL.Count > 0)
            {
                PieceRemove(removeL[0], false, ref score, fLineRemove);

                removeL.RemoveRange(0, 1);
                removeCnt--;
            }
            // 오
            if(removeR.Count > 0)
            {
                PieceRemove(removeR[0], false, ref score, fLineRemove);

                removeR.RemoveRange(0, 1);
                removeCnt--;
            }
            // 상
            if(removeT.Count > 0)
            {
                PieceRemove(removeT[0], false, ref score, fLineRemove);

                removeT.RemoveRange(0, 1);
                removeCnt--;
            }
            // 하
            if(removeB.Count > 0)
            {
                PieceRemove(removeB[0], false, ref score, fLineRemove);

                removeB.RemoveRange(0, 1);
                removeCnt--;
            }
            
            yield return new WaitForSeconds(0.1f);
        }   // while

        Game.puzEffMaker.MakeScoreEffect(scorePos, score, removePiece.pieceColor, true);
        pCtl.iRuntimeSkillCnt--;
    }

    // 삼각 십자가 효과
    private IEnumerator Skill3LineCross(PuzzlePiece removePiece)
    {
        // Three-line cross: the 3 by 3 block around the piece goes at once, then bands three cells
        // wide run outward along the row and the column to the board edges, with line effects
        // drawn on the three rows and three columns.
        int score = 0;
        Vector3 scorePos = removePiece.transform.localPosition;

        int removeCnt = 0;
        List<int> remove9 = new List<int>();
        List<int> removeL = new List<int>();
        List<int> removeR = new List<int>();
        List<int> removeT = new List<int>();
        List<int> removeB = new List<int>();
        
        // posX and posY are the corner of the 3 by 3 block and can be -1 when the piece is on the
        // first column or the first row.
        int posX = removePiece.myIndex%Game.iBoxSizeX - 1;
        int posY = removePiece.myIndex/Game.iBoxSizeX - 1;
        int checkPiece = 0;

        // 9개 타일 저장
        for(int y=0; y<3; y++)
        { 
            for(int x=0; x<3; x++)
            {
                checkPiece = (posX+x) + ((posY+y)*Game.iBoxSizeX);

                // The x checks matter because the linear index alone would wrap around: on a
                // 9-wide board, x = -1, y = 1 gives index 8, the last cell of the row above.
                if((posX+x) < 0) continue;
                if((posY+y) < 0) continue;

                if((posX+x) > Game.iBoxSizeX-1) continue;
                if((posY+y) > Game.iBoxSizeY-1) continue;

                if(checkPiece == removePiece.myIndex) continue;

                remove9.Add(checkPiece);
                removeCnt++;
            }   // for x
        }   // for y
        
        
        // The four flags tell whether a neighbouring row or column exists; they decide both how
        // many cells each band step holds and how wide the band is.
        int iStartX = removePiece.myIndex % Game.iBoxSizeX;
        int iStartY = removePiece.myIndex / Game.iBoxSizeX;

        bool bTop = false;
        bool bBottom = false;
        bool bLeft = false;
        bool bRight = false;

        if(iStartY > 0) bTop = true;
        else bTop = false;

        if(iStartY < Game.iBoxSizeY-1) bBottom = true;
        else bBottom = false;

        if(iStartX > 0) bLeft = true;
        else bLeft = false;

        if(iStartX < Game.iBoxSizeX-1) bRight = true;
        else bRight = false;

        // 우
        for(int i=iStartX+2; i<Game.iBoxSizeX; i++)
        {
            // The right band starts at x + 2 because x + 1 was already in the 3 by 3 block; for
            // each column the entries are added as the centre row, then the row above, then the
            // row below, so each column forms a group of height entries.
            removeR.Add(i + iStartY*Game.iBoxSizeX);
            removeCnt++;

            if(bTop)
            {
                removeR.Add(i + ((iStartY-1)*Game.iBoxSizeX));
                removeCnt++;
            }
            if(bBottom)
            {
                removeR.Add(i + ((iStartY+1)*Game.iBoxSizeX));
                removeCnt++;
            }
        }
        // 좌
        for(int i=iStartX-1; i>0; i--)
        {
            // The loop variable starts at x - 1 and the entry uses i - 1, so the left band covers
            // x - 2 down to 0, again clear of the 3 by 3 block.
            removeL.Add((i-1) + iStartY*Game.iBoxSizeX);
            removeCnt++;

            if(bTop)
            {
                removeL.Add((i-1) + ((iStartY-1)*Game.iBoxSizeX));
                removeCnt++;
            }
            if(bBottom)
            {
                removeL.Add((i-1) + ((iStartY+1)*Game.iBoxSizeX));
                removeCnt++;
            }
        }
        // 하
        for(int i=iStartY+2; i<Game.iBoxSizeY; i++)
        {
            // Vertical bands are grouped per row: the centre column, then the left and right
            // neighbour columns when they exist, giving groups of width entries.
            removeB.Add(iStartX + i*Game.iBoxSizeX);
            removeCnt++;

            if(bLeft)
            {
                removeB.Add((iStartX-1) + i*Game.iBoxSizeX);
                removeCnt++;
            }
            if(bRight)
            {
                removeB.Add((iStartX+1) + i*Game.iBoxSizeX);
                removeCnt++;
            }
        }
        // 상
        for(int i=iStartY-1; i>0; i--)
        {
            // Covers rows y - 2 down to 0, the nearest row first.
            removeT.Add(iStartX + ((i-1)*Game.iBoxSizeX));
            removeCnt++;

            if(bLeft)
            {
                removeT.Add((iStartX-1) + ((i-1)*Game.iBoxSizeX));
                removeCnt++;
            }
            if(bRight)
            {
                removeT.Add((iStartX+1) + ((i-1)*Game.iBoxSizeX));
                removeCnt++;
            }
        }

        yield return new WaitForEndOfFrame();

        while (removePiece.bSkillMakeEff)
        {
            yield return new WaitForEndOfFrame();
        }

        // 특수 스킬 완료후 정렬
        pCtl.waitSortLine = false;

        MakeEffect(removePiece.pieceSkill, removePiece.transform.localPosition);
        // The skill piece and its block use the bomb delay, while the bands further down use the
        // line delay.
        PieceRemove(removePiece.myIndex, true, ref score, fBoomRemove);
        
        // removeCnt counted the block cells too, so they are subtracted here to leave only the
        // band cells for the loop below.
        for(int i=0; i<remove9.Count; i++)
        {
            PieceRemove(remove9[i], false, ref score, fBoomRemove);

            removeCnt--;
        }

        yield return new WaitForSeconds(0.3f);

        // width and height are 1 plus the number of neighbouring columns or rows that exist; they
        // match the group sizes the band loops used. Example, piece at index 0 on a 9 by 9 board:
        // height = 2 and width = 2, the right and bottom bands hold 14 cells each, the block holds
        // 3, removeCnt starts at 31 and falls to 28 here.
        int width = 1;
        int height = 1;
        
        if(bLeft) width++;
        if(bRight) width++;
        if(bTop) height++;
        if(bBottom) height++;
        
        // The first pair steps along the piece's row from column x - 1 to x + 1, for vertical line
        // effects; the second steps down column x from row y - 1 to y + 1, for horizontal line
        // effects.
        int posX1 = posX;
        int posY1 = posY+1;
        int posX2 = posX+1;
        int posY2 = posY;

        // Only one coordinate of each pair is checked because the other stays on the piece's own
        // row or column, which is always on the board.
        for(int i=0; i<3; i++)
        {
            if((posX1 > -1) && (posX1 < Game.iBoxSizeX))
            {
                MakeEffect(PIECE_SKILL.SKILL_LINE_HEIGHT, pCtl.puzzleTileArr[posX1 + posY1*Game.iBoxSizeX].transform.localPosition);
            }
            if((posY2 > -1) && (posY2 < Game.iBoxSizeY))
            {
                MakeEffect(PIECE_SKILL.SKILL_LINE_WIDTH, pCtl.puzzleTileArr[posX2 + posY2*Game.iBoxSizeX].transform.localPosition);
            }

            posX1++;
            posY2++;
        }

        // 십자가
        while(removeCnt > 0)
        {
            // 왼
            if(removeL.Count > 0)
            {
                // Each pass removes one whole group, all the cells of the band across one column
                // or row, so the band moves forward one step at a time; with the index 0 example
                // the loop makes 7 passes.
                for(int i=0; i<height; i++)
                {
                    PieceRemove(removeL[i], false, ref score, fLineRemove);
                }
                
                // Removing exactly one group keeps the next group at the front of the list;
                // removeCnt falls by the same amount, so it reaches 0 when every band is empty.
                removeL.RemoveRange(0, height);
                removeCnt -= height;
            }
            // 오
            if(removeR.Count > 0)
            {
                for(int i=0; i<height; i++)
                {
                    PieceRemove(removeR[i], false, ref score, fLineRemove);
                }
                
                removeR.RemoveRange(0, height);
                removeCnt -= height;
            }
            // 상
            if(removeT.Count > 0)
            {
                for(int i=0; i<width; i++)
                {
                    PieceRemove(removeT[i], false, ref score, fLineRemove);
                }
                
                removeT.RemoveRange(0, width);
                removeCnt -= width;
            }
            // 하
            if(removeB.Count > 0)
            {
                for(int i=0; i<width; i++)
                {
                    PieceRemove(removeB[i], false, ref score, fLineRemove);
                }
                
                removeB.RemoveRange(0, width);
                removeCnt -= width;
            }
            
            yield return new WaitForSeconds(0.1f);
        }   // while

        Game.puzEffMaker.MakeScoreEffect(scorePos, score, removePiece.pieceColor, true);
        pCtl.iRuntimeSkillCnt--;
    }

    // 특수피스 가로3 세로3 스킬 효과
    private IEnumerator Skill9Piece(PuzzlePiece removePiece)
    {
        // Removes the piece and its 3 by 3 neighbourhood: the piece first, then the up to eight
        // neighbours together after 0.2 seconds.
        int score = 0;
        Vector3 scorePos = removePiece.transform.localPosition;

        List<int> remove9 = new List<int>();
        
        int posX = removePiece.myIndex%Game.iBoxSizeX - 1;
        int posY = removePiece.myIndex/Game.iBoxSizeX - 1;
        int checkPiece = 0;

        // 9개 타일 저장
        for(int y=0; y<3; y++)
        { 
            for(int x=0; x<3; x++)
            {
                // The index is computed before the checks but used only after they pass. Example,
                // myIndex 9 on a 9-wide board (x 0, y 1): column -1 is skipped, leaving 5
                // neighbours, indices 0, 1, 10, 18 and 19.
                checkPiece = (posX+x) + ((posY+y)*Game.iBoxSizeX);

                if((posX+x) < 0) continue;
                if((posY+y) < 0) continue;

                if((posX+x) > Game.iBoxSizeX-1) continue;
                if((posY+y) > Game.iBoxSizeY-1) continue;

                if(checkPiece == removePiece.myIndex) continue;

                remove9.Add(checkPiece);
            }   // for x
        }   // for y

        yield return new WaitForEndOfFrame();

        while (removePiece.bSkillMakeEff)
        {
            yield return new WaitForEndOfFrame();
        }

        MakeEffect(removePiece.pieceSkill, removePiece.transform.localPosition);
        PieceRemove(removePiece.myIndex, true, ref score, fBoomRemove);
        
        yield return new WaitForSeconds(0.2f);
        
        // All neighbours are removed in the same frame, in row order; a skill piece among them is
        // started through SetSkill from inside PieceRemove.
        for(int i=0; i<remove9.Count; i++)
        {
            PieceRemove(remove9[i], false, ref score, fBoomRemove);
        }

        // Unlike the line skills, this skill clears waitSortLine only after all of its cells have
        // been removed.
        pCtl.waitSortLine = false;
        
        Game.puzEffMaker.MakeScoreEffect(scorePos, score, removePiece.pieceColor, true);
        pCtl.iRuntimeSkillCnt--;
    }

    // 특수피스 가로5 세로5 스킬 효과
    private IEnumerator Skill25Piece(PuzzlePiece removePiece)
    {
        // Like the 3 by 3 skill but over a 5 by 5 area, centre offset 2, so up to 24 neighbours
        // are removed after 0.2 seconds.
        int score = 0;
        Vector3 scorePos = removePiece.transform.localPosition;

        List<int> remove25 = new List<int>();
        
        // Near an edge the out-of-range rows and columns are skipped; a corner piece keeps 8
        // cells, the 3 by 3 quarter of the area minus itself.
        int posX = removePiece.myIndex%Game.iBoxSizeX - 2;
        int posY = removePiece.myIndex/Game.iBoxSizeX - 2;
        int checkPiece = 0;

        // 25개 타일 저장
        for(int y=0; y<5; y++)
        { 
            for(int x=0; x<5; x++)
            {
                checkPiece = (posX+x) + ((posY+y)*Game.iBoxSizeX);

                if((posX+x) < 0) continue;
                if((posY+y) < 0) continue;

                if((posX+x) > Game.iBoxSizeX-1) continue;
                if((posY+y) > Game.iBoxSizeY-1) continue;

                if(checkPiece == removePiece.myIndex) continue;

                remove25.Add(checkPiece);
            }   // for x
        }   // for y

        yield return new WaitForEndOfFrame();

        while (removePiece.bSkillMakeEff)
        {
            yield return new WaitForEndOfFrame();
        }

        MakeEffect(removePiece.pieceSkill, removePiece.transform.localPosition);
        PieceRemove(removePiece.myIndex, true, ref score, fBoomRemove);
        
        yield return new WaitForSeconds(0.2f);
        
        int random = 0;
        // The loop never yields, so every cell goes in the same frame; the random draw only
        // changes the order of the PieceRemove calls and so the order in which any skill pieces
        // hit among them start.
        while(remove25.Count > 0)
        {
            random = Random.Range(0, remove25.Count);

            PieceRemove(remove25[random], false, ref score, fBoomRemove);

            remove25.RemoveRange(random, 1);
        }   // while

        pCtl.waitSortLine = false;
        
        Game.puzEffMaker.MakeScoreEffect(scorePos, score, removePiece.pieceColor, true);
        pCtl.iRuntimeSkillCnt--;
    }

    // 색 제거 스킬 효과
    private IEnumerator SkillColor(PuzzlePiece removePiece)
    {
        // Colour change: every plain piece of one chosen colour is recoloured to the skill piece's
        // colour, one piece every 0.1 seconds after a 0.9 second lead-in that lets the flare
        // effects run.
        int score = 0;
        Vector3 scorePos = removePiece.transform.localPosition;

        // 스킬 피스 색
        int setColor = removePiece.pieceData % 10;
        // The last decimal digit of pieceData is the colour this skill applies; 0 means none was
        // stored, and one of the first Game.iPieceCnt tile types of the current mission is drawn
        // instead.
        if(setColor == 0)
        {
            setColor = Game.dat.GetMission().lTileType[Random.Range(0, Game.iPieceCnt)];
        }

        // 제거할 피스 색
        while(true)
        {
            // Draws again while the target colour is unset or equals the applied colour, so the
            // colour picked for change always differs from the colour it becomes.
            if(removePiece.selectColor == 0 || setColor == removePiece.selectColor)
            {
                removePiece.selectColor = Game.dat.GetMission().lTileType[Random.Range(0, Game.iPieceCnt)];
            }
            else break;
        }

        List<PuzzlePiece> basePiece = new List<PuzzlePiece>();
        List<PuzzlePiece> randomPiece = new List<PuzzlePiece>();
        List<int> randomPieceMakeIdx = new List<int>();
        
        yield return new WaitForEndOfFrame();

        while (removePiece.bSkillMakeEff)
        {
            yield return new WaitForEndOfFrame();
        }

        // 제거대상 피스(스킬 피스 제외)
        for(int i=0; i<pCtl.htPiece.Count; i++)
        {
            PuzzlePiece candidate = (PuzzlePiece)pCtl.htPiece[i];

            // Only pieces with no skill are taken; skill pieces of the target colour keep their
            // colour here. The board is scanned before the shuffle, after the effect wait, so it
            // holds the pieces present at that moment.
            if(pCtl.GetPieceColor(i, false) == removePiece.selectColor && candidate.pieceSkill == PIECE_SKILL.SKILL_NOT)
            {
                // 제거 대상 피스 리스트 추가
                basePiece.Add(candidate);
            }
        }

        int iRandom = 0;
        // Moves the candidates into randomPiece in a random order, recording each one's MakeIndex
        // at the same position in randomPieceMakeIdx.
        while(basePiece.Count > 0)
        {
            iRandom = Random.Range(0, basePiece.Count);

            randomPiece.Add(basePiece[iRandom]);
            randomPieceMakeIdx.Add(basePiece[iRandom].MakeIndex);
            basePiece.RemoveAt(iRandom);
        }   // while

        MakeEffect(removePiece.pieceSkill, removePiece.transform.localPosition);
        // Each flare is delayed 0.1 seconds per place in the list, the same spacing as the
        // conversion loop below.
        MakeColorEffect(removePiece.transform.localPosition, randomPiece);
        PieceRemove(removePiece.myIndex, true, ref score, fDefaultRemove);
        
        yield return new WaitForSeconds(0.9f);
        
        for(int i=0; i<randomPiece.Count; i++)
        {
            // 선택된 피스의 무브 인덱스가 같으면 색변환 진행
            // 도중에 포지션이 바뀐 경우 색변환 패스
            if(randomPieceMakeIdx[i] == randomPiece[i].MakeIndex)
            {
                // The piece's myIndex is read now, not when it was chosen, so a piece that moved
                // but kept its MakeIndex is changed where it now stands.
                ChangePieceColor(setColor, randomPiece[i].myIndex, ref score);
            }

            yield return new WaitForSeconds(0.1f);
        }   // for

        pCtl.waitSortLine = false;
        
        Game.puzEffMaker.MakeScoreEffect(scorePos, score, removePiece.pieceColor, true);
        pCtl.iRuntimeSkillCnt--;
    }

    // 색 제거 틀제거 스킬 효과
    private IEnumerator SkillLineColor(PuzzlePiece removePiece)
    {
        // Like the colour change, but each chosen piece becomes a horizontal or vertical line
        // piece of the applied colour and is put on the combo list.
        int score = 0;
        Vector3 scorePos = removePiece.transform.localPosition;

        // 스킬 피스 색
        int setColor = removePiece.pieceData % 10;
        if(setColor == 0)
        {
            setColor = Game.dat.GetMission().lTileType[Random.Range(0, Game.iPieceCnt)];
        }

        // 제거할 피스 색
        if(removePiece.selectColor == 0)
        {
            // Here the target colour is drawn only if unset; unlike SkillColor it is not compared
            // with setColor.
            removePiece.selectColor = Game.dat.GetMission().lTileType[Random.Range(0, Game.iPieceCnt)];
        }
        
        List<PuzzlePiece> basePiece = new List<PuzzlePiece>();
        List<PuzzlePiece> randomPiece = new List<PuzzlePiece>();
        List<int> randomPieceMakeIdx = new List<int>();
        
        yield return new WaitForEndOfFrame();

        while (removePiece.bSkillMakeEff)
        {
            yield return new WaitForEndOfFrame();
        }

        // 제거대상 피스(스킬 피스 제외)
        for(int i=0; i<pCtl.htPiece.Count; i++)
        {
            PuzzlePiece candidate = (PuzzlePiece)pCtl.htPiece[i];

            if(pCtl.GetPieceColor(i, false) == removePiece.selectColor && candidate.pieceSkill == PIECE_SKILL.SKILL_NOT)
            {
                // 제거 대상 피스 리스트 추가
                basePiece.Add(candidate);
            }
        }
        
        int iRandom = 0;
        while(basePiece.Count > 0)
        {
            iRandom = Random.Range(0, basePiece.Count);

            randomPiece.Add(basePiece[iRandom]);
            randomPieceMakeIdx.Add(basePiece[iRandom].MakeIndex);
            basePiece.RemoveAt(iRandom);
        }   // while

        MakeEffect(removePiece.pieceSkill, removePiece.transform.localPosition);
        MakeColorEffect(removePiece.transform.localPosition, randomPiece);
        PieceRemove(removePiece.myIndex, true, ref score, fDefaultRemove);
        
        yield return new WaitForSeconds(0.9f);
        
        for(int i=0; i<randomPiece.Count; i++)
        {
            // 선택된 피스의 무브 인덱스가 같으면 틀 변환 진행
            // 도중에 포지션이 바뀐 경우 틀환 패스
            if(randomPieceMakeIdx[i] == randomPiece[i].MakeIndex)
            {
                // The position i in the shuffled list is passed on, so line types alternate by
                // order even when some pieces are skipped: positions 0, 2, 4 become horizontal and
                // 1, 3 become vertical.
                ChangePiece_Line(setColor, randomPiece[i].myIndex, i, ref score);
            }

            yield return new WaitForSeconds(0.1f);
        }   // for
        
        pCtl.waitSortLine = false;
        
        Game.puzEffMaker.MakeScoreEffect(scorePos, score, removePiece.pieceColor, true);
        pCtl.iRuntimeSkillCnt--;
    }

    // 색 제거 특수piece 생산 효과
    private IEnumerator Skill9PieceColor(PuzzlePiece removePiece)
    {
        // Same selection as the line version; every chosen piece becomes a double 3 by 3 bomb
        // piece of the applied colour and is put on the combo list.
        int score = 0;
        Vector3 scorePos = removePiece.transform.localPosition;

        // 스킬 피스 색
        int setColor = removePiece.pieceData % 10;
        if(setColor == 0)
        {
            setColor = Game.dat.GetMission().lTileType[Random.Range(0, Game.iPieceCnt)];
        }

        // 제거할 피스 색
        if(removePiece.selectColor == 0)
        {
            removePiece.selectColor = Game.dat.GetMission().lTileType[Random.Range(0, Game.iPieceCnt)];
        }
        
        List<PuzzlePiece> basePiece = new List<PuzzlePiece>();
        List<PuzzlePiece> randomPiece = new List<PuzzlePiece>();
        List<int> randomPieceMakeIdx = new List<int>();
        
        yield return new WaitForEndOfFrame();

        while (removePiece.bSkillMakeEff)
        {
            yield return new WaitForEndOfFrame();
        }

        // 제거대상 피스(스킬 피스 제외)
        for(int i=0; i<pCtl.htPiece.Count; i++)
        {
            PuzzlePiece candidate = (PuzzlePiece)pCtl.htPiece[i];

            if(pCtl.GetPieceColor(i, false) == removePiece.selectColor && candidate.pieceSkill == PIECE_SKILL.SKILL_NOT)
            {
                // 제거 대상 피스 리스트 추가
                basePiece.Add(candidate);
            }
        }   // for i
        
        int iRandom = 0;
        while(basePiece.Count > 0)
        {
            iRandom = Random.Range(0, basePiece.Count);

            randomPiece.Add(basePiece[iRandom]);
            randomPieceMakeIdx.Add(basePiece[iRandom].MakeIndex);
            basePiece.RemoveAt(iRandom);
        }   // while

        MakeEffect(removePiece.pieceSkill, removePiece.transform.localPosition);
        MakeColorEffect(removePiece.transform.localPosition, randomPiece);
        PieceRemove(removePiece.myIndex, true, ref score, fDefaultRemove);
        
        yield return new WaitForSeconds(0.9f);
        
        for(int i=0; i<randomPiece.Count; i++)
        {
            // 선택된 피스의 무브 인덱스가 같으면 틀 변환 진행
            // 도중에 포지션이 바뀐 경우 틀환 패스
            if(randomPieceMakeIdx[i] == randomPiece[i].MakeIndex)
            {
                // Each converted piece is of the double type, so when it fires it is first
                // downgraded to the single type by PieceRemove before it can be crushed.
                ChangePiece_9Piece(setColor, randomPiece[i].myIndex, i, ref score);
            }

            yield return new WaitForSeconds(0.1f);
        }   // for
        
        pCtl.waitSortLine = false;
        
        Game.puzEffMaker.MakeScoreEffect(scorePos, score, removePiece.pieceColor, true);
        pCtl.iRuntimeSkillCnt--;
    }

    // 전체 제거 스킬 효과
    private IEnumerator SkillAll(PuzzlePiece removePiece)
    {
        // Clears the board: every cell that held a piece when the skill started is removed in one
        // frame, 0.3 seconds after the skill piece itself.
        int score = 0;
        Vector3 scorePos = removePiece.transform.localPosition;

        List<int> basePiece = new List<int>();

        // 전체 제거 대상 피스
        for(int i=0; i<pCtl.htPiece.Count; i++)
        {
            // The list is taken before the effect wait, so cells that are filled later are not in
            // it, and each listed cell is still checked again by PieceRemove.
            PuzzlePiece piece = (PuzzlePiece)pCtl.htPiece[i];
            if(piece != null)
            {
                basePiece.Add(i);
            }
        }   // for i
        
        yield return new WaitForEndOfFrame();

        while (removePiece.bSkillMakeEff)
        {
            yield return new WaitForEndOfFrame();
        }

        MakeEffect(removePiece.pieceSkill, removePiece.transform.localPosition);
        PieceRemove(removePiece.myIndex, true, ref score, fDefaultRemove);
        
        yield return new WaitForSeconds(0.3f);
        
        // The removal delay is the same for every cell; the rainbow effect from MakeEffect is the
        // only staged visual.
        for(int i=0; i<basePiece.Count; i++)
        {
            PieceRemove(basePiece[i], false, ref score, fDefaultRemove);
        }   // for
        
        // The flag is cleared after all removals, as in the bomb skills.
        pCtl.waitSortLine = false;
        
        Game.puzEffMaker.MakeScoreEffect(scorePos, score, removePiece.pieceColor, true);
        pCtl.iRuntimeSkillCnt--;
    }

    /// <summary>
    /// Reports whether any magnifier target currently stands at index, comparing against each
    /// listed piece's present myIndex; it is a linear scan, with false for an empty list.
    /// </summary>
    private bool CheckMagnifierList(int index)
    {
        for(int i=0; i<this.MagnifierList.Count; i++)
        {
            if(index == this.MagnifierList[i].myIndex)
            {
                return true;
            }
        }   // for i

        return false;
    }

    /// <summary>
    /// Walks the column of setIndex from the next row down to the last row and returns the first
    /// cell a magnifier should hit, or -1. Cells are skipped when they are the magnifier's own
    /// cell, already targeted, or have layer1 0; tile obstacles are returned at once, and a piece
    /// is returned only if it is not itself a jewel eater or dynamite and is not moving.
    /// </summary>
    private int Check_Height_Line(int setIndex, int myIdx)
    {
        PuzzlePiece piece;
        PuzzleTile puzTile;
        int posX = setIndex % Game.iBoxSizeX;
        int posY = setIndex / Game.iBoxSizeX;
        
        int checkIdx = 0;

        for(int i=posY+1; i<Game.iBoxSizeY; i++)
        {
            checkIdx = i * Game.iBoxSizeX + posX;

            if(myIdx == checkIdx) continue;

            // Skipping listed cells is what makes a second magnifier on the same column pick the
            // next cell instead of the same one.
            if(CheckMagnifierList(checkIdx)) continue;

            puzTile = pCtl.puzzleTileArr[checkIdx];
            if(puzTile.layer1 == 0) continue;
            // A nonzero last digit of layer3, a prison or a skill-eater tile makes this cell the
            // target before any piece on it is looked at.
            if(puzTile.layer3 % 10 > 0) return checkIdx;
            if(puzTile.bPrison) return checkIdx;
            if(puzTile.bSkillEater) return checkIdx;
            
            // Reached only when the tile has no such obstacle; an empty cell does not stop the
            // walk.
            piece = (PuzzlePiece)pCtl.htPiece[checkIdx];
            if(piece == null) continue;
            if(piece.bJewelEater) continue;
            if(piece.bDynamite) continue;
            if(piece.moveCheck) continue;
            
            return checkIdx;
        }

        return -1;
    }

    // 제거 대상 : 젤 먹는 몬스터 위에 있는 제거 해도 되는 piece
    private int Magnifier_JewelEater(int myIdx)
    {
        // Goes through the jewel eaters in index order and returns the first usable cell in the
        // column after any of them; -1 when no column has one.
        PuzzlePiece piece;
        int removeIdx = -1;

        for(int i=0; i<pCtl.htPiece.Count; i++)
        {
            piece = (PuzzlePiece)pCtl.htPiece[i];
            if(piece == null) continue;
            if(piece.bJewelEater)
            {
                // 체크 됐는지
                removeIdx = Check_Height_Line(i, myIdx);
                // A column with nothing usable returns -1 and the loop moves on to the next jewel
                // eater.
                if(removeIdx > -1)
                {
                    return removeIdx;
                }
            }   // if jewelEater

        }   // for i

        return removeIdx;
    }

    // 제거 대상 : 바위(유리함정) 위에 있는 제거 해도 되는 piece
    private int Magnifier_Rock(int myIdx)
    {
        // Same search as for jewel eaters, but starting from dynamite pieces.
        PuzzlePiece piece;
        int removeIdx = -1;
        
        for(int i=0; i<pCtl.htPiece.Count; i++)
        {
            piece = (PuzzlePiece)pCtl.htPiece[i];
            if(piece == null) continue;
            if(piece.bDynamite)
            {
                // 체크 됐는지
                removeIdx = Check_Height_Line(i, myIdx);
                if(removeIdx > -1)
                {
                    return removeIdx;
                }
            }   // if dynamite
        }   // for i

        return removeIdx;
    }

    // 제거 대상 : 스킬 봉쇄 타일(타일 or piece 위에 있음)
    private int Magnifier_SkillEater(int myIdx)
    {
        // Returns the first skill-eater tile that is neither the magnifier's own cell nor already
        // targeted, or -1.
        PuzzleTile puzTile;
        int removeIdx = -1;

        // The loop runs to htPiece.Count but reads puzzleTileArr, so puzzleTileArr must hold at
        // least that many tiles.
        for(int i=0; i<pCtl.htPiece.Count; i++)
        {
            puzTile = pCtl.puzzleTileArr[i];
            if(puzTile == null) continue;
            
            if(puzTile.bSkillEater)
            {
                if(myIdx == i) continue;

                if(CheckMagnifierList(i)) continue;
                
                return i;
            }   // if SkillEater
        }   // for i
        
        return removeIdx;
    }

    /// <summary>
    /// First clue piece, in index order, that is neither the magnifier's own cell nor already
    /// targeted, or -1.
    /// </summary>
    private int Magnifier_Clue(int myIdx)
    {
        PuzzlePiece piece;
        int removeIdx = -1;

        for(int i=0; i<pCtl.htPiece.Count; i++)
        {
            piece = (PuzzlePiece)pCtl.htPiece[i];
            if(piece == null) continue;
            if(piece.bClue)
            {
                if(myIdx == i) continue;

                if(CheckMagnifierList(i)) continue;
                
                return i;
            }   // if clue
        }   // for i

        return removeIdx;
    }

    // 제거 대상 : 물안에 물고기가 있는 타일
    //            원형 물이므로 1층 관계 없음
    private int Magnifier_Fish(int myIdx)
    {
        // Scans the tiles for a fish target and returns its index, or -1.
        PuzzleTile puzTile;
        int removeIdx = -1;
        
        for(int i=0; i<pCtl.htPiece.Count; i++)
        {
            puzTile = pCtl.puzzleTileArr[i];
            if(puzTile == null) continue;

            // A cell counts as a fish cell only when both layer2 and layer3 are positive; whether
            // a piece is present does not matter, so the caller aims at the tile.
            if(puzTile.layer2 > 0 && puzTile.layer3 > 0)
            {
                if(myIdx == i) continue;
    
                if(CheckMagnifierList(i)) continue;
                
                return i;
            }
        }   // for i

        return removeIdx;
    }
    
    /// <summary>
    /// First monster piece, in index order, that is neither the magnifier's own cell nor already
    /// targeted, or -1.
    /// </summary>
    private int Magnifier_Monster(int myIdx)
    {
        PuzzlePiece piece;
        int removeIdx = -1;

        for(int i=0; i<pCtl.htPiece.Count; i++)
        {
            piece = (PuzzlePiece)pCtl.htPiece[i];
            if(piece == null) continue;
            if(piece.bMonster)
            {
                if(myIdx == i) continue;

                if(CheckMagnifierList(i)) continue;
                
                return i;
            }   // if monster
        }   // for i

        return removeIdx;
    }

    /// <summary>
    /// The boss is not checked against MagnifierList, so several magnifiers can all aim at it.
    /// </summary>
    private int Magnifier_Boss()
    {
        if(pCtl.bossPiece != null)
        {
            return pCtl.bossPiece.myIndex;
        }

        return -1;
    }

    // 돋보기 효과
    private IEnumerator SkillMagnifier_One(PuzzlePiece removePiece)
    {
        // Magnifier: picks one target cell from the mission kind, or at random, flies a magnifier
        // effect to it, removes itself and then, one second later, the target.
        List<int> basePiece = new List<int>();
        int score = 0;
        int removePieceIdx = -1;
        bool checkTile = false;
        
        Vector3 scorePos = removePiece.transform.localPosition;
        
        // There is no end-of-frame wait before this loop, so if the flag is clear the target is
        // chosen during the SetSkill call.
        while(removePiece.bSkillMakeEff)
        {
            yield return new WaitForEndOfFrame();
        }
        
        // Mission kinds with no case here leave removePieceIdx at -1, so a random cell is targeted.
        switch(Game.iMissionKind)
        {
            case MISSION_KIND.JEWEL_EATER:
                removePieceIdx = Magnifier_JewelEater(removePiece.myIndex);
                break;
            case MISSION_KIND.ROCK:
                removePieceIdx = Magnifier_Rock(removePiece.myIndex);
                break;
            case MISSION_KIND.SKILL_EATER:
                removePieceIdx = Magnifier_SkillEater(removePiece.myIndex);
                break;

            case MISSION_KIND.BOSS:
                removePieceIdx = Magnifier_Boss();
                break;
            
            case MISSION_KIND.CLUE:
                removePieceIdx = Magnifier_Clue(removePiece.myIndex);
                break;
            case MISSION_KIND.FISH:
                removePieceIdx = Magnifier_Fish(removePiece.myIndex);
                // Fish targets are tiles, so checkTile makes the effect and the removal use the
                // chosen index rather than a piece's position.
                checkTile = true;
                break;
            case MISSION_KIND.MONSTER:
                removePieceIdx = Magnifier_Monster(removePiece.myIndex);
                break;
        }   // switch
        
        PuzzlePiece piece;
        
        // 특이점이 없으면 퍼즐안에서 랜덤으로 활용
        if(removePieceIdx == -1)
        {
            // Candidates for the random pick are cells with layer1 nonzero, a piece on them, not
            // the magnifier's own cell and not already targeted.
            for (int i=0; i<pCtl.htPiece.Count; i++)
            {
                PuzzleTile puzTile = pCtl.puzzleTileArr[i];
                if(puzTile == null) continue;
                if(puzTile.layer1 == 0) continue;
                if(removePiece.myIndex == i) continue;
                if(CheckMagnifierList(i)) continue;

                piece = (PuzzlePiece)pCtl.htPiece[i];

                if(piece == null) continue;

                basePiece.Add(i);
            }   // for i
            
            // Random.Range with integer bounds excludes the upper bound, so every candidate in the
            // list can be drawn.
            removePieceIdx = basePiece[Random.Range(0, basePiece.Count)]; 
        }

        piece = (PuzzlePiece)pCtl.htPiece[removePieceIdx];
        // Adds the target to the list used by CheckMagnifierList. The entry is never removed in
        // this class; a fish tile with no piece is not added.
        if(piece != null)
            this.MagnifierList.Add(piece);

        // The flag is cleared before the target is removed, unlike the bomb skills.
        pCtl.waitSortLine = false;
        
        // When a piece is targeted outside a fish mission, its current myIndex is used, so the
        // effect and the later removal follow it if it moved after being chosen.
        if(piece == null || checkTile)
            MakeMagnifierEffect(removePiece.transform.localPosition, removePieceIdx, 0.0f, checkTile);
        else
            MakeMagnifierEffect(removePiece.transform.localPosition, piece.myIndex, 0.0f, checkTile);
            
        // The magnifier piece uses the longest delay, 1.2 seconds, which covers the one second
        // wait before the target is removed.
        PieceRemove(removePiece.myIndex, true, ref score, fMagnifierRemove);

        yield return new WaitForSeconds(1.0f);

        // myIndex is read again after the wait; the target is removed wherever the piece now
        // stands, with the default delay.
        if(piece == null || checkTile)
            PieceRemove(removePieceIdx, false, ref score, fDefaultRemove);
        else
            PieceRemove(piece.myIndex, false, ref score, fDefaultRemove);
            
        Game.puzEffMaker.MakeScoreEffect(scorePos, score, removePiece.pieceColor, true);
        pCtl.iRuntimeSkillCnt--;
    }

    /// <summary>
    /// Plays the visual and sound of a skill at the given local position; kinds with no case here,
    /// such as the magnifier, do nothing, and the magnifier draws its own effect through
    /// MakeMagnifierEffect.
    /// </summary>
    private void MakeEffect(PIECE_SKILL pieceSkill, Vector3 myPos)
    {
        switch(pieceSkill)
        {
            case PIECE_SKILL.SKILL_LINE_WIDTH:
                Game.puzEffMaker.MakeFlareFloor(myPos, new Vector3(0.5f, 0.5f));
                // The two stars get velocities (starSpeed, 0) and (-starSpeed, 0), leaving along
                // the row in opposite directions; the vertical case swaps the axes and the cross
                // sends all four.
                Game.puzEffMaker.MakeSkillStar(myPos, starSpeed, 0);
                Game.puzEffMaker.MakeSkillStar(myPos, -starSpeed, 0);
                Game.PlaySE("Eff_Ingame_016");
                break;
            
            case PIECE_SKILL.SKILL_LINE_HEIGHT:
                Game.puzEffMaker.MakeFlareFloor(myPos, new Vector3(0.5f, 0.5f));
                Game.puzEffMaker.MakeSkillStar(myPos, 0, starSpeed);
                Game.puzEffMaker.MakeSkillStar(myPos, 0, -starSpeed);
                Game.PlaySE("Eff_Ingame_016");
                break;
            
            case PIECE_SKILL.SKILL_CROSS:
                Game.puzEffMaker.MakeFlareFloor(myPos, new Vector3(0.5f, 0.5f));
                Game.puzEffMaker.MakeSkillStar(myPos, starSpeed, 0);
                Game.puzEffMaker.MakeSkillStar(myPos, -starSpeed, 0);
                Game.puzEffMaker.MakeSkillStar(myPos, 0, starSpeed);
                Game.puzEffMaker.MakeSkillStar(myPos, 0, -starSpeed);
                Game.PlaySE("Eff_Ingame_019");
                break;
            
            // The rainbow takes no position; it is the only effect here not anchored to the skill
            // piece.
            case PIECE_SKILL.SKILL_ALL:
                Game.puzEffMaker.MakeRainbow();
                Game.PlaySE("Eff_Ingame_020");
                break;
            
            case PIECE_SKILL.SKILL_9PIECE:
            case PIECE_SKILL.SKILL_9PIECE_DOUBLE:
                Game.puzEffMaker.MakeSkill9Piece(myPos);
                Game.PlaySE("Eff_Ingame_018");
                break;
            
            case PIECE_SKILL.SKILL_25PIECE:
            case PIECE_SKILL.SKILL_25PIECE_DOUBLE:
                Game.puzEffMaker.MakeBigPang(myPos, GetPieceTypeColor());
                Game.PlaySE("Eff_Ingame_018");
                break;
            
            case PIECE_SKILL.SKILL_COLOR:
            case PIECE_SKILL.SKILL_WIDTH_COLOR:
            case PIECE_SKILL.SKILL_HEIGHT_COLOR:
            case PIECE_SKILL.SKILL_9PIECE_COLOR:
                Game.puzEffMaker.MakeFlareFloor(myPos, new Vector3(1.0f, 1.0f));
                Game.PlaySE("Eff_Ingame_018");
                break;

            case PIECE_SKILL.SKILL_3LINE_CROSS:
                Game.puzEffMaker.MakeFlareFloor(myPos, new Vector3(1.0f, 1.0f));
                Game.PlaySE("Eff_Ingame_018");
                break;
        }   // switch
        
    }

    /// <summary>
    /// Gives the fixed RGBA colour passed to the big burst of the 5 by 5 skill.
    /// </summary>
    private Color GetPieceTypeColor()
    {
        return new Color(0.9647059f, 0.972549f, 0.2862745f, 1);
    }

    /// <summary>
    /// Starts one flare per piece from curPos, delayed 0.1 seconds times its place in the list;
    /// pieces 0, 1 and 2 start at 0, 0.1 and 0.2 seconds.
    /// </summary>
    private void MakeColorEffect(Vector3 curPos, List<PuzzlePiece> listPiece)
    {
        for(int i=0; i<listPiece.Count; i++)
        {
            Game.puzEffMaker.MakePuzzleFlare(curPos, listPiece[i], 0.1f*i);
        }
    }

    /// <summary>
    /// Sends the magnifier effect from curPos to the tile at pieceIdx, passing a piece only when
    /// the effect should land on a piece rather than on the tile.
    /// </summary>
    private void MakeMagnifierEffect(Vector3 curPos, int pieceIdx, float fDelayTime, bool checkTile)
    {
        PuzzleTile puzTile = pCtl.puzzleTileArr[pieceIdx];
        PuzzlePiece piece = (PuzzlePiece)pCtl.htPiece[pieceIdx];

        if(puzTile == null)
        {
            return;
        }
        
        // For tile targets, such as fish cells, any piece on the cell is ignored and the effect
        // goes to the tile.
        if(checkTile)
        {
            piece = null;
        }
        
        Vector3 myPos = puzTile.transform.localPosition;

        // 보스 피스는 피스 대신 타일에 보스 그림으로 대체
        if(piece != null && piece.bBoss)
        {
            // For a boss the target point is moved 43 units on x and -43 on y from the tile's
            // position, and no piece is passed.
            myPos.x += 43;
            myPos.y -= 43;

            piece = null;
        }
        
        Game.puzEffMaker.MakeMagnifier(curPos, myPos, fDelayTime, piece);
    }

    /// <summary>
    /// Applies one skill hit to a cell. Cells that cannot be removed, prisons, skill eaters, empty
    /// cells, pieces busy with a skill effect, bosses and monsters only get pCtl.SkillObstacle;
    /// jewel eaters and dynamite get nothing; other skill pieces are triggered; everything else is
    /// crushed and scored. bMy marks the calling skill's own piece.
    /// </summary>
    private void PieceRemove(int pieceIndex, bool bMy, ref int score, float removeDelay)
    {
        // 제거 못하는 타일이나
        PuzzleTile puzTile = pCtl.puzzleTileArr[pieceIndex];

        // These tile checks come before any piece is read, so a piece under a blocking tile is
        // never crushed by a skill.
        if(!puzTile.bPieceRemove)
        {
            pCtl.SkillObstacle(pieceIndex, removeDelay);
            return;
        }

        // 감옥(특수티켓) 타일
        if(puzTile.bPrison)
        {
            pCtl.SkillObstacle(pieceIndex, removeDelay);
            return;
        }

        if(puzTile.bSkillEater)
        {
            pCtl.SkillObstacle(pieceIndex, removeDelay);
            return;
        }
        
        // piece가 없으면
        PuzzlePiece piece = (PuzzlePiece)pCtl.htPiece[pieceIndex];
        // With no piece, only the obstacle layers of the cell are hit.
        if(piece == null)
        {
            pCtl.SkillObstacle(pieceIndex, removeDelay);
            return;
        }

        // 스킬 이펙 중이면(스킬이 꼬이면 판정 플레이 안되는 현상)
        if(piece.bSkillMakeEff)
        {
            pCtl.SkillObstacle(pieceIndex, removeDelay);
            return;
        }

        // 보스 피스
        if(piece.bBoss)
        {
            pCtl.SkillObstacle(pieceIndex, removeDelay);
            return;
        }

        // 몬스터 피스
        if(piece.bMonster)
        {
            pCtl.SkillObstacle(pieceIndex, removeDelay);
            return;
        }
        
        // 보석 먹는 몬스터
        if(piece.bJewelEater)
        {
            // Jewel eaters and dynamite return without even an obstacle hit, so a skill passing
            // over them leaves them unchanged.
            return;
        }

        // 폭탄
        if(piece.bDynamite)
        {
            return;
        }

        // 스킬 체크
        if(piece.pieceSkill != PIECE_SKILL.SKILL_NOT && !bMy)
        {
            // 스킬을 실행하지 않았을 경우에 한해서
            if(!piece.useSkill && !piece.changeSkill)
            {
                // A skill piece hit by another skill is never crushed or scored here; its own
                // coroutine removes it, and it starts only once because SetSkill sets useSkill
                // first. A piece already used or changed is left alone.
                SetSkill(piece);
            }
            return;
        }
        else if(bMy)
        {
            // 자신이 스킬 piece일 경우
            switch(piece.pieceSkill)
            {
                // Double pieces survive their first firing: they are downgraded to the single type
                // and put back on the combo list, and return with no crush and no score.
                case PIECE_SKILL.SKILL_9PIECE_DOUBLE:
                    piece.ChangeSkillPiece(PIECE_SKILL.SKILL_9PIECE);
                    ComboListAdd(piece);
                    return;
                case PIECE_SKILL.SKILL_25PIECE_DOUBLE:
                    piece.ChangeSkillPiece(PIECE_SKILL.SKILL_25PIECE);
                    ComboListAdd(piece);
                    return;
            }
        }
        
        // 색 변경, 색 제거, 미션 아닐 경우
        piece.PieceCrush();

        // Reached for plain pieces and for the calling skill's own piece when it is not a double
        // type; the score added is 30 plus 10 per combo, for example 60 at Game.iComboCnt 3.
        Game.puzEffMaker.MakeEffectTest(piece);
        pCtl.UsePieceAdd(pieceIndex, removeDelay);

        // 점수 체크
        score += 30 + (Game.iComboCnt * 10);

        // Crushed cells still get the obstacle hit, after the piece has been queued through
        // UsePieceAdd.
        pCtl.SkillObstacle(pieceIndex, removeDelay);
    }

    /// <summary>
    /// Recolours one piece for SkillColor; empty cells are ignored, prison cells only take an
    /// obstacle hit and clue pieces are removed, adding to score through PieceRemove.
    /// </summary>
    private void ChangePieceColor(int setColor, int pieceIndex, ref int score)
    {
        PuzzlePiece piece = (PuzzlePiece)pCtl.htPiece[pieceIndex];
        if(piece == null)
        {
            return;
        }

        // The prison check comes before the clue check, so a clue piece inside a prison is hit as
        // an obstacle and not removed.
        if(pCtl.puzzleTileArr[pieceIndex].bPrison)
        {
            pCtl.SkillObstacle(pieceIndex, fDefaultRemove);
            return;
        }

        if(piece.bClue)
        {
            // 라인천사는 제거
            PieceRemove(pieceIndex, false, ref score, fDefaultRemove);
            return;
        }
        
        piece.pieceColor = setColor;
        
        // Both branches end up passing the piece's current skill to ChangeSkillPiece, so the skill
        // stays as it was while the new colour is applied.
        if(piece.pieceSkill == PIECE_SKILL.SKILL_NOT)
        {
            piece.ChangeSkillPiece(PIECE_SKILL.SKILL_NOT);
        }
        else
        {
            piece.ChangeSkillPiece(piece.pieceSkill);
        }
    }

    /// <summary>
    /// Turns one piece into a line piece of the applied colour and puts it on the combo list;
    /// empty, prison and clue cells are handled as in ChangePieceColor.
    /// </summary>
    private void ChangePiece_Line(int setColor, int pieceIndex, int changeCnt, ref int score)
    {
        PuzzlePiece piece = (PuzzlePiece)pCtl.htPiece[pieceIndex];
        if(piece == null)
        {
            return;
        }

        if(pCtl.puzzleTileArr[pieceIndex].bPrison)
        {
            pCtl.SkillObstacle(pieceIndex, fDefaultRemove);
            return;
        }

        if(piece.bClue)
        {
            // 라인천사는 제거
            PieceRemove(pieceIndex, false, ref score, fDefaultRemove);
            return;
        }
        
        piece.pieceColor = setColor;

        // changeCnt is the piece's place in the shuffled list, so line directions alternate in
        // that order.
        if(changeCnt % 2 == 0)
            piece.ChangeSkillPiece(PIECE_SKILL.SKILL_LINE_WIDTH);
        else
            piece.ChangeSkillPiece(PIECE_SKILL.SKILL_LINE_HEIGHT);

        ComboListAdd(piece);
    }

    /// <summary>
    /// Turns one piece into a double 3 by 3 bomb of the applied colour and puts it on the combo
    /// list; empty, prison and clue cells are handled as in ChangePieceColor.
    /// </summary>
    private void ChangePiece_9Piece(int setColor, int pieceIndex, int changeCnt, ref int score)
    {
        PuzzlePiece piece = (PuzzlePiece)pCtl.htPiece[pieceIndex];
        if(piece == null)
        {
            return;
        }

        if(pCtl.puzzleTileArr[pieceIndex].bPrison)
        {
            pCtl.SkillObstacle(pieceIndex, fDefaultRemove);
            return;
        }

        if(piece.bClue)
        {
            // 라인천사는 제거
            PieceRemove(pieceIndex, false, ref score, fDefaultRemove);
            return;
        }
        
        piece.pieceColor = setColor;

        // The double type means the piece fires twice: PieceRemove downgrades it on the first
        // firing.
        piece.ChangeSkillPiece(PIECE_SKILL.SKILL_9PIECE_DOUBLE);

        ComboListAdd(piece);
    }

    /// <summary>
    /// Queues a piece on pCtl.comboList at most once and marks it through SkillPiece.
    /// </summary>
    private void ComboListAdd(PuzzlePiece addPiece)
    {
        // 콤보 리스트에 중복 추가 체크
        for(int i=0; i<pCtl.comboList.Count; i++)
        {
            // The check compares references, so a piece already on the list returns before
            // SkillPiece, and is neither added nor marked a second time.
            if(pCtl.comboList[i] == addPiece)
                return;
        }   // for

        // 스킬 활성화 체크용 콤보 리스트 추가 & 현재 피스 스킬 체크 온
        pCtl.comboList.Add(addPiece);
        // SkillPiece is called only for a newly added piece, after it joins the list.
        addPiece.SkillPiece();
    }
}   // class
