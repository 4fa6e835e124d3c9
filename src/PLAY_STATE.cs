/// <summary>
/// 퍼즐 진행 상태 (PlayControl.Update 가 상태마다 처리한다)
/// </summary>
public enum PLAY_STATE
{
    READY,
    MISSION,
    TUTORIAL,
    PLAY,
    TOUCH_END,
    PIECE_REMOVE,
    PIECE_MOVE,
    PIECE_COMBO_READY,
    PIECE_COMBO_RUN,
    PIECE_REFRESH,
    JEWEL_EATER,
    BOSS_ANIMATION,
    BONUS_START,
    BONUS_TIME,
    BONUS_MOVE,
    BONUS_COMBO,
    SHUFFLE,
    GAMEOVER,
    CLEAR,
}
