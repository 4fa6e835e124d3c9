using UnityEngine;

public class MyData
{
	// 스테이지 별 획득 수 가져오기
	public int GetStageStar(int stageNum)
	{
		// Matches on the current chapter and on the stage number from Game.GetStageIdx. If no
		// record is found, the result is 0 stars.
		StageScore sc = Game.userData.StageScores.Find( x => Game.GetStageIdx(x.STAGE_IDX) == stageNum && Game.iGameChapter == x.CHAPTER_IDX);
		if (sc == null)
		{
			return 0;
		}
		return sc.STAR;
	}

	// 스테이지 별 획득 수 저장
	public void SetStageStar(int starCnt)
	{
		
		// Writes only to PlayerPrefs, under a key built from the stage number alone. It does not
		// touch StageScores.
		PlayerPrefs.SetInt("STAGE_" + Game.iGameStage + "_STAR", starCnt);
	}
}
