/// <summary>
/// 미션 종류 값 (MISSION_KIND 와 같은 값, Game.iMissionKind 와 비교하는 int 상수)
/// </summary>
public class Misson
{
    public const int JewelEater = MISSION_KIND.JEWEL_EATER;
    public const int Rock = MISSION_KIND.ROCK;
    public const int SkillEater = MISSION_KIND.SKILL_EATER;
    public const int Boss = MISSION_KIND.BOSS;
    public const int Clue = MISSION_KIND.CLUE;
    public const int LineFish = MISSION_KIND.FISH;
    public const int Monster = MISSION_KIND.MONSTER;
}
