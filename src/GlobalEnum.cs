/*
 * Declares four enums shared across the game: screen fade phases, block kinds, dynamite directions
 * and course directions. Block values are grouped in bands of ten for ordinary blocks and in bands
 * of a hundred for bosses. Each boss band holds five numbered boss blocks starting at 300, 400 or
 * 500, plus a body value ending in 99.
 */
using UnityEngine;

/// <summary>
/// 화면 페이드인 / 아웃 관련 enum
/// </summary>
public enum SCREEN_FADE
{
    NONE,
    FADE_IN,
    FADE_OUT,
    /// <summary>
    /// TitleManager's Update polls Game.screenFade for FADE_OUT_END and FADE_IN_END and then writes
    /// the next phase itself.
    /// </summary>
    FADE_OUT_END,
    FADE_IN_END,
    FADE_END,
}

/// <summary>
/// 블록 타입 리스트
/// </summary>
public enum BlockType
{
    BLOCK_EMPTY = 0,
    BLOCK_BASE = 1,

    /// <summary>
    /// Multi-level blocks use consecutive values within a band, so for example ice levels 1 to 3
    /// are 11, 12 and 13.
    /// </summary>
    BLOCK_ICE_1 = 11,
    BLOCK_ICE_2 = 12,
    BLOCK_ICE_3 = 13,

    BLOCK_BRICKS_1 = 21,
    BLOCK_BRICKS_2 = 22,
    BLOCK_BRICKS_3 = 23,

    BLOCK_CAKE = 31,
    BLOCK_STRAWBERRY = 32,

    BLOCK_BULB_OFF = 41,
    BLOCK_BULB_ON = 42,

    BLOCK_LOCKPICK = 51,
    BLOCK_TBOX_1 = 52,
    BLOCK_TBOX_2 = 53,
    BLOCK_TBOX_3 = 54,

    BLOCK_JEWEL_EATER_0 = 61,
    BLOCK_JEWEL_EATER_1 = 62,

    BLOCK_SKILL_EATER_1 = 71,
    BLOCK_SKILL_EATER_2 = 72,
    BLOCK_SKILL_EATER_3 = 73,

    BLOCK_ICE_BOSS_1 = 300,        //보스블록 1
    BLOCK_ICE_BOSS_2 = 301,        //보스블록 2
    BLOCK_ICE_BOSS_3 = 302,        //보스블록 3
    BLOCK_ICE_BOSS_4 = 303,        //보스블록 4
    BLOCK_ICE_BOSS_5 = 304,        //보스블록 5
    BLOCK_BOSS_BODY = 399,

    BLOCK_ICE2_BOSS_1 = 400,        //보스블록 1
    BLOCK_ICE2_BOSS_2 = 401,        //보스블록 2
    BLOCK_ICE2_BOSS_3 = 402,        //보스블록 3
    BLOCK_ICE2_BOSS_4 = 403,        //보스블록 4
    BLOCK_ICE2_BOSS_5 = 404,        //보스블록 5
    BLOCK_BOSS2_BODY = 499,

    BLOCK_BRICKS_BOSS_1 = 500,        //보스블록 1
    BLOCK_BRICKS_BOSS_2 = 501,        //보스블록 2
    BLOCK_BRICKS_BOSS_3 = 502,        //보스블록 3
    BLOCK_BRICKS_BOSS_4 = 503,        //보스블록 4
    BLOCK_BRICKS_BOSS_5 = 504,        //보스블록 5
    BLOCK_BRICKS_BODY = 599,
    /// <summary>
    /// BLOCK_MON at 999 sits outside every boss band.
    /// </summary>
    BLOCK_MON = 999,
};

//dynamite tyep
public enum DynamiteMove
{
    /// <summary>
    /// Each direction has a fixed explicit value from 0 to 3.
    /// </summary>
    DYNAMITE_DOWN = 0,
    DYNAMITE_UP = 1,
    DYNAMITE_LEFT = 2,
    DYNAMITE_RIGHT = 3,
};

//course type
public enum CourseType
{
    COURSE_RIGHT = 0,
    COURSE_LEFT,
    COURSE_TOP,
    COURSE_BOTTOM,
    /// <summary>
    /// COURSE_NOT is the value 4, after the four directions.
    /// </summary>
    COURSE_NOT
};
