/// <summary>
/// 미션 종류 값 (Game.iMissionKind 와 비교하는 int 상수)
/// </summary>
public class MISSION_KIND
{
    public const int JEWEL_EATER = 14;
    public const int ROCK = 15;
    public const int SKILL_EATER = 16;
    public const int BOSS = 17;
    public const int CLUE = 101;
    public const int FISH = 102;
    public const int MONSTER = 103;
}
