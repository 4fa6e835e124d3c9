/// <summary>
/// 맵 데이터 한 줄 (DataLoad 가 한 칸씩 채운다)
/// </summary>
public struct MAPSTRUCT
{
    public int Grop;
    public int Idx;
    public int Color;
    public float x;
    public float y;
}
