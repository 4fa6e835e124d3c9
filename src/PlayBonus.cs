using UnityEngine;

public class
	PlayBonus
{
	private PlayControl	pCtl;
	private float	fDelayTime;
	private int	makeCount;
	private float	fBonusTime = 0.1f;

    public	PlayBonus()
    {
		pCtl = Game.pCtl.GetComponent<PlayControl>();
    }

    //================================================
    public	void	SetBonus()
    {
    	fDelayTime = 0.0f;
		pCtl.comboList.Clear();

    	// 만들 퍼즐 갯수 확인
    	makeCount = 0;
    	for (int i = 0; i < pCtl.htPiece.Count; i++)
    	{
    		if (CheckBonusPiece(i))
    			makeCount += 1;
    	}

    	// 만들 퍼즐이 턴수 보다 많은 경우는 턴수로 맞춰준다
    	if (Game.GetMissionTime())
    	{
	    	// In timed mode each bonus tile costs 3 seconds, so the count is capped at the seconds
	    	// divided by 3, rounded up: 10 s allows 4 tiles.
	    	if (makeCount > (Game.fPlayTime / 3))
	    	{
	    		makeCount = (int)Game.fPlayTime / 3;
	    		if ((Game.fPlayTime % 3) != 0.0f)
	    			makeCount += 1;
    		}
    	}
    	else
    	{
	    	if (makeCount > Game.iGameTurn)
	    		makeCount = Game.iGameTurn;
		}
    }

    //................................................
    private	bool	CheckBonusPiece(int checkIndex)
    {
    	Piece	p = (Piece)pCtl.htPiece[checkIndex];

    	// 만약에 Piece가 없으면 false
    	if (p == null)
    		return (false);

    	// 만약에 몬스터일 경우 false
		if (p.pieceMonster)
			return (false);

    	// 만약에 장애물이 있는 퍼즐일 경우 false
		if (p.bObstacle)
			return (false);

    	// 만약에 스킬 만드는 조건의 퍼즐일 때 false
		if (p.pieceSkill != PIECE_SKILL.SKILL_NOT)
			return (false);

	  // 유물 퍼즐은 사용안함
		if (pCtl.tileArr[checkIndex].blockType != BlockType.BLOCK_BASE)
			return (false);
		return (true);
    }

    //================================================
    public	void	BonusUpdate()
    {
    	fDelayTime += Time.deltaTime;
		if (fBonusTime < fDelayTime)
		{
			// Subtracting the interval, rather than resetting to zero, keeps the 0.1 s rhythm even
			// when frames are slow. Each update converts at most one tile.
			fDelayTime -= fBonusTime;
		  // 만들어진 갯수
		    int		index = 0;
		    Piece	p;

			// 바꿀 칸이 없으면 남은 턴(시간)을 다 쓴 것으로 하고 클리어로
			if (makeCount <= 0)
			{
				if (Game.GetMissionTime())
					Game.fPlayTime = 0.0f;
				else
					Game.iGameTurn = 0;
				pCtl.playState = PLAY_STATE.BONUS_MOVE;
				pCtl.topUi.SetTurnNTime();
				return;
			}

	  	  // 스킬 퍼즐
				while(true)
				{
					index = Random.Range(0, pCtl.htPiece.Count);
					p = (Piece)pCtl.htPiece[index];
				    
					if (CheckBonusPiece(index))
						break;
				}
				p.ChangeSkillPiece(PIECE_SKILL.SKILL_CROSS);
				p.SelectPiece(false);
				pCtl.comboList.Add(p);

			// 만약에 시간제일때...
			if (Game.GetMissionTime())
			{
				makeCount--;
				Game.fPlayTime -= 3.0f;
				if (makeCount <= 0)
				{
					// The last tile may take more time than is left, so the timer is clamped to
					// zero before the combo starts.
					if (Game.fPlayTime < 0.0f)
						Game.fPlayTime = 0.0f;
					pCtl.playState = PLAY_STATE.BONUS_COMBO;
					pCtl.StartCoroutine("PieceComboReady");
				}
			}
			else
			{
				makeCount--;
				Game.iGameTurn--;
				if (makeCount <= 0)
				{
					pCtl.playState = PLAY_STATE.BONUS_COMBO;
					pCtl.StartCoroutine("PieceComboReady");
				}
			}
			// Top 갱신
			pCtl.topUi.SetTurnNTime();
		}
    }
}
