/// <summary>
/// 친구의 스테이지 점수 (스테이지 랭킹)
/// </summary>
public class FriendStageScore {
	public long USERINFO_IDX;
	public string USERNAME;
	public long SCORE;
}
