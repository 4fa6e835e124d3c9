/// <summary>
/// 플레이어 스킬 (스킬 버튼 1~4). NOT_SKILL 보다 크면 스킬이 준비된 상태
/// </summary>
public enum SKILL_TYPE
{
    NOT_SKILL = 0,
    MAGIC_MISSILE,
    RAINBOW_CHANGE,
    CROSS_FIRE,
    METEOR_STRIKE,
    NONE,
}
