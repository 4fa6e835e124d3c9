/// <summary>
/// One achievement row: star target, text, reward item type and count, and a reward flag.
/// </summary>
public class  AchievementStar {
    //업적 
    public int targetStar;
    public string Explain;
    public int rewardItemType;
    public int rewardItemNum;

	public bool bReward;
}
