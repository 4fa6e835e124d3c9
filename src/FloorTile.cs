/*
 * Builds the floor layer under a puzzle board. The constructor first marks each board cell as
 * filled or empty in a grid padded by one cell on every side. It then spawns one floor sprite
 * object per grid cell, border included. For each cell, GetFloorSprite picks a two-digit sprite
 * key and a rotation from which of the eight neighbouring cells are filled, so empty cells get
 * edge and corner pieces that outline the board. Both methods share listFloorTile and the padded
 * sizes, and the constructor must finish filling the list before the first GetFloorSprite call.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FloorTile
{
    /// <summary>
    /// Row-major flags for the padded grid, one entry per cell: 1 where the board cell holds a
    /// non-empty block, 0 for empty cells and for the whole border ring.
    /// </summary>
    private List<int> listFloorTile;
    private int floorTileSizeX;
    private int floorTileSizeY;

    public FloorTile(Tile[] puzzleTile, int iPositionY, Transform transParent)
    {
        listFloorTile = new List<int>();
        // One extra column on each side; with an iBoxSizeX of 7 the padded grid is 9 cells wide.
        floorTileSizeX = Game.iBoxSizeX + 2;
        floorTileSizeY = Game.iBoxSizeY + 2;

        // Left edge that centres the padded grid on x = 0. With 9 columns and an iPieceGab of 80
        // this is -(8 * 80 / 2) = -320, so the columns run from -320 to 320. Integer division
        // drops a half unit when the product is odd.
        int iHalfX = -((floorTileSizeX - 1) * Game.iPieceGab / 2);
        // Top row's y is half the grid height above the centre, shifted by iPositionY; later rows
        // step down by iPieceGab.
        int iHalfY = ((floorTileSizeY - 1) * Game.iPieceGab / 2) + iPositionY;
        int iPositionTile = 0;
        for (int i = 0; i < floorTileSizeY; i++)
        {
            for (int j = 0; j < floorTileSizeX; j++)
            {
                // Row 0, column 0 and the indices past iBoxSizeX or iBoxSizeY form the padding
                // ring, which is always stored as empty.
                if ((i == 0) || (j == 0) || (j > Game.iBoxSizeX) || (i > Game.iBoxSizeY))
                {
                    listFloorTile.Add(0);
                    continue;
                }
                // Padded cell (i, j) maps back to board index (i - 1) * iBoxSizeX + (j - 1), so
                // padded (1, 1) is board cell 0; puzzleTile needs at least iBoxSizeX * iBoxSizeY
                // entries.
                iPositionTile = (i - 1) * Game.iBoxSizeX + (j - 1);
                if (puzzleTile[iPositionTile].blockType == BlockType.BLOCK_EMPTY)
                {
                    listFloorTile.Add(0);
                }
                else
                {
                    listFloorTile.Add(1);
                }
            }
        }
        // GetFloorSprite resets this on every call and writes it through ref, so each object gets
        // the rotation chosen for its own cell.
        int iFloorTileRotate = 0;
        GameObject obj;
        UnityEngine.Object objFloor = Game.GetResourceList("Play/FloorObj");
        // Runs only after listFloorTile is complete, because each cell's sprite depends on
        // neighbours in later rows and columns.
        for (int i = 0; i < floorTileSizeY; i++)
        {
            for (int j = 0; j < floorTileSizeX; j++)
            {
                obj = (GameObject)MonoBehaviour.Instantiate(objFloor);
                obj.transform.parent = transParent;
                obj.transform.localPosition = new Vector3(iHalfX + (j * Game.iPieceGab), iHalfY - (i * Game.iPieceGab));
                obj.GetComponent<SpriteRenderer>().sprite = Game.GetTileSprite(this.GetFloorSprite(j, i, ref iFloorTileRotate));
                // The angle is negated before Rotate, so a positive rotation value turns the
                // sprite clockwise about Z.
                obj.transform.Rotate(new Vector3(0, 0, iFloorTileRotate * -1));
            }
        }
    }

    /// <summary>
    /// Returns the sprite key for padded cell (posX, posY) and writes its rotation to
    /// iFloorTileRotate. Filled cells get "01" with no rotation. An empty cell picks a shape from
    /// how many orthogonal and diagonal neighbours are filled, then uses which ones they are to
    /// choose the variant and angle. Example: with only the top and lower-left neighbours filled
    /// there is one of each, so the top branch of case 1 runs, rotates 180, and returns "13"
    /// because only bLeftBottom is set on the far side.
    /// </summary>
    private string GetFloorSprite(int posX, int posY, ref int iFloorTileRotate)
    {
        bool bLeft = false, bRight = false, bTop = false, bBottom = false
            , bLeftTop = false, bRightTop = false, bLeftBottom = false, bRightBottom = false;
        // iSelfCnt counts occupied orthogonal neighbours and iDiagonalCnt occupied diagonal ones;
        // together they select the piece shape.
        int iPosition = posX + posY * floorTileSizeX, iRet = 0, iSelfCnt = 0, iDiagonalCnt = 0;

        // Cleared first so that branches which leave the angle unset mean 0, not the value from
        // the previous cell.
        iFloorTileRotate = 0;

        if (listFloorTile[iPosition] == 1)
        {
            return "01";
        }

        // Each neighbour test is bounded by the grid edges, and a missing neighbour counts as
        // empty; without the posX guard, iPosition - 1 on column 0 would read the last cell of the
        // previous row.
        if (posX > 0)
        {
            if (listFloorTile[iPosition - 1] == 1)
            {
                bLeft = true;
                iSelfCnt++;
            }
            if (posY > 0)
            {
                if (listFloorTile[iPosition - 1 - floorTileSizeX] == 1)
                {
                    bLeftTop = true;
                    iDiagonalCnt++;
                }
            }
            if (posY < floorTileSizeY - 1)
            {
                if (listFloorTile[iPosition - 1 + floorTileSizeX] == 1)
                {
                    bLeftBottom = true;
                    iDiagonalCnt++;
                }
            }
        }
        if (posX < floorTileSizeX - 1)
        {
            if (listFloorTile[iPosition + 1] == 1)
            {
                bRight = true;
                iSelfCnt++;
            }
            if (posY > 0)
            {
                if (listFloorTile[iPosition + 1 - floorTileSizeX] == 1)
                {
                    bRightTop = true;
                    iDiagonalCnt++;
                }
            }
            if (posY < floorTileSizeY - 1)
            {
                if (listFloorTile[iPosition + 1 + floorTileSizeX] == 1)
                {
                    bRightBottom = true;
                    iDiagonalCnt++;
                }
            }
        }
        if (posY > 0)
        {
            if (listFloorTile[iPosition - floorTileSizeX] == 1)
            {
                bTop = true;
                iSelfCnt++;
            }
        }
        if (posY < floorTileSizeY - 1)
        {
            if (listFloorTile[iPosition + floorTileSizeX] == 1)
            {
                bBottom = true;
                iSelfCnt++;
            }
        }

        // Diagonal flags are collected even when an orthogonal neighbour covers the same corner;
        // each case below reads only the flags it needs.
        switch (iSelfCnt)
        {
            case 0:
                switch (iDiagonalCnt)
                {
                    case 0:
                        {
                            iRet = 2;
                            break;
                        }
                    // One filled corner gives piece 3 turned toward it; a lower-left corner keeps
                    // rotation 0.
                    case 1:
                        {
                            iRet = 3;
                            if (bLeftTop) iFloorTileRotate = 90;
                            else if (bRightTop) iFloorTileRotate = 180;
                            else if (bRightBottom) iFloorTileRotate = 270;
                            break;
                        }
                    case 2:
                        {
                            // Two diagonals: same-side pairs use piece 4 rotated to that side,
                            // while opposite-corner pairs use piece 5.
                            if (bLeftTop)
                            {
                                if (bLeftBottom)
                                {
                                    iFloorTileRotate = 90;
                                    iRet = 4;
                                }
                                else if (bRightTop)
                                {
                                    iFloorTileRotate = 180;
                                    iRet = 4;
                                }
                                else if (bRightBottom)
                                {
                                    iFloorTileRotate = 90;
                                    iRet = 5;
                                }
                            }
                            else if (bLeftBottom)
                            {
                                if (bRightTop)
                                {
                                    iRet = 5;
                                }
                                else if (bRightBottom)
                                {
                                    iRet = 4;
                                }
                            }
                            else
                            {
                                if (bRightTop)
                                {
                                    iFloorTileRotate = 270;
                                    iRet = 4;
                                }
                            }
                            break;
                        }
                    // Piece 6 is turned by its one empty corner: upper-left 180, upper-right 270,
                    // lower-left 90, lower-right 0.
                    case 3:
                        {
                            iRet = 6;
                            if (!bLeftTop)
                            {
                                iFloorTileRotate = 180;
                            }
                            else if (!bRightTop)
                            {
                                iFloorTileRotate = 270;
                            }
                            else if (!bLeftBottom)
                            {
                                iFloorTileRotate = 90;
                            }
                            break;
                        }
                    case 4:
                        {
                            iRet = 7;
                            break;
                        }
                }
                break;
            // One filled side. The angle points at it (left 90, right 270, top 180, bottom 0), and
            // only the two corners on the opposite side choose the piece: both filled gives 15,
            // neither gives 8, and a single one gives 13 or 14 depending on which corner it is.
            case 1:
                if (bLeft)
                {
                    iFloorTileRotate = 90;
                    if (bRightTop)
                    {
                        if (bRightBottom)
                        {
                            iRet = 15;
                        }
                        else
                        {
                            iRet = 14;
                        }
                    }
                    else if (bRightBottom)
                    {
                        iRet = 13;
                    }
                    else
                    {
                        iRet = 8;
                    }
                }
                else if (bRight)
                {
                    iFloorTileRotate = 270;
                    if (bLeftTop)
                    {
                        if (bLeftBottom)
                        {
                            iRet = 15;
                        }
                        else
                        {
                            iRet = 13;
                        }
                    }
                    else if (bLeftBottom)
                    {
                        iRet = 14;
                    }
                    else
                    {
                        iRet = 8;
                    }
                }
                else if (bTop)
                {
                    iFloorTileRotate = 180;
                    if (bLeftBottom)
                    {
                        if (bRightBottom)
                        {
                            iRet = 15;
                        }
                        else
                        {
                            iRet = 13;
                        }
                    }
                    else if (bRightBottom)
                    {
                        iRet = 14;
                    }
                    else
                    {
                        iRet = 8;
                    }
                }
                else
                {
                    if (bLeftTop)
                    {
                        if (bRightTop)
                        {
                            iRet = 15;
                        }
                        else
                        {
                            iRet = 14;
                        }
                    }
                    else if (bRightTop)
                    {
                        iRet = 13;
                    }
                    else
                    {
                        iRet = 8;
                    }
                }
                break;
            // Two filled sides. Opposite pairs give piece 10. Adjacent pairs give piece 9, or 16
            // when the corner diagonally across from them is filled, with angle 0 for left and
            // bottom, 90 for left and top, 180 for right and top, and 270 for right and bottom.
            case 2:
                if (bLeft)
                {
                    if (bRight)
                    {
                        iRet = 10;
                        iFloorTileRotate = 90;
                    }
                    else if (bBottom)
                    {
                        if (bRightTop)
                        {
                            iRet = 16;
                        }
                        else
                        {
                            iRet = 9;
                        }
                    }
                    else
                    {
                        iFloorTileRotate = 90;
                        if (bRightBottom)
                        {
                            iRet = 16;
                        }
                        else
                        {
                            iRet = 9;
                        }
                    }
                }
                else if (bRight)
                {
                    if (bTop)
                    {
                        iFloorTileRotate = 180;
                        if (bLeftBottom)
                        {
                            iRet = 16;
                        }
                        else
                        {
                            iRet = 9;
                        }
                    }
                    else
                    {
                        iFloorTileRotate = 270;
                        if (bLeftTop)
                        {
                            iRet = 16;
                        }
                        else
                        {
                            iRet = 9;
                        }
                    }
                }
                else
                {
                    // Only top and bottom can remain here, since neither left nor right is filled;
                    // rotation stays 0.
                    iRet = 10;
                }
                break;
            // Three orthogonal neighbours: rotation faces the open side; an open top keeps
            // rotation 0.
            case 3:
                iRet = 11;
                if (!bLeft)
                {
                    iFloorTileRotate = 270;
                }
                else if (!bRight)
                {
                    iFloorTileRotate = 90;
                }
                else if (!bBottom)
                {
                    iFloorTileRotate = 180;
                }
                break;
            // All four sides filled gives piece 12 with no rotation.
            case 4:
                iRet = 12;
                break;
        }

        // Pads the key to two digits, so 2 becomes "02" and 13 stays "13", matching the "01" key
        // used for filled cells.
        if (iRet > 9)
        {
            return string.Empty + iRet;
        }
        return "0" + iRet;
    }
}
