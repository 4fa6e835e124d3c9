using System;

/// <summary>
/// 스테이지 클리어 기록 (세이브 파일에 저장)
/// </summary>
public class StageScore {
	public int CHAPTER_IDX;
	public int STAGE_IDX;
	public int STAR;
	public int SCORE;
	public DateTime REGDATE;
}
