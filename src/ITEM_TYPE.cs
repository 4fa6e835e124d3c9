/// <summary>
/// 아이템 종류 (ItemChargePopManager 가 이 값으로 배열을 찾는다)
/// </summary>
public enum ITEM_TYPE
{
    HAMMER = 0,
    SATELITE = 1,
    UFO = 2,
}
