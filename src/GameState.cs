/// <summary>
/// 게임 상태 (Controller.StateChange 가 상태마다 controller 를 만든다)
/// </summary>
public enum GameState
{
    FIRST,
    TITLE,
    IDCREATE,
    AREA,
    STAGE,
    GAME,
    EPISODE,
}
