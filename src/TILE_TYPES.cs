/// <summary>
/// 타일 종류 (타일 값의 십의 자리)
/// </summary>
public enum TILE_TYPES
{
    ICE_1 = 1,
}
