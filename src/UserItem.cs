/// <summary>
/// 보유 아이템 (값 형식: 고친 사본을 리스트에 다시 넣는다)
/// </summary>
public struct UserItem {
	public long NO_ITEM_IDX;
	public long NO_ITEM_CNT;
	public long NO_USER_IDX;
}
