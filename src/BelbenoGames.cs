/// <summary>
/// Holds five achievement ID strings as compile-time constants, one for each of chapters one to
/// five, declared out of chapter order.
/// </summary>
public static class BelbenoGames
{
    public const string achievement_chapter2_clear = "ACHIEVEMENT_ID_CHAPTER2_CLEAR";
    public const string achievement_chapter5_clear = "ACHIEVEMENT_ID_CHAPTER5_CLEAR";
    public const string achievement_chapter1_clear = "ACHIEVEMENT_ID_CHAPTER1_CLEAR";
    public const string achievement_chapter4_clear = "ACHIEVEMENT_ID_CHAPTER4_CLEAR";
    public const string achievement_chapter3_clear = "ACHIEVEMENT_ID_CHAPTER3_CLEAR";
}
