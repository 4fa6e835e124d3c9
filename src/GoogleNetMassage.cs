/// <summary>
/// 구글 저장/불러오기 결과
/// </summary>
public enum GoogleNetMassage
{
    SUCCESS,
    NOT_LOAD_DATA,
    FAIL,
}
