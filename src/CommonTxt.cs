using UnityEngine;

/// <summary>
/// 범용 텍스트 종류.
/// </summary>
public enum CommonTxt
{
	/// <summary>
	/// Values start at 1; later entries rely on the numbering that follows, so adding entries in
	/// the middle shifts everything after them.
	/// </summary>
	MISSION_TXT_1 = 1,      //목숨 단계 1. (하트)
	MISSION_TXT_2,          //목숨 단계 2. (하트)
	MISSION_TXT_3,          //목숨 단계 무한대. (하트)
	MISSION_TXT_4,          //보석 무한대. (보석 텍스트)
	MISSION_TXT_5,          // 별 무한대. (별 텍스트)
	MISSION_TXT_6,          // 시간 제한 무한대. (타이머 텍스트)
	
	/// <summary>
	/// Set explicitly to 7, which is also where the count from MISSION_TXT_6 would land; the info
	/// and mana entries alternate for skills 1 to 4.
	/// </summary>
	SKILL_TXT_INFO1 = 7,
	SKILL_TXT_MANA1,
	SKILL_TXT_INFO2,
	SKILL_TXT_MANA2,
	SKILL_TXT_INFO3,
	SKILL_TXT_MANA3,
	SKILL_TXT_INFO4,
	SKILL_TXT_MANA4,

	/// <summary>
	/// This follows SKILL_TXT_MANA4, so it is 15.
	/// </summary>
	MISSION_TXT_7,          //미확인 항목. 출력은 되나 쓰이진 않는다.

	MISSION_TXT_8,          //초기화 직후 미션 목표 부분 출력용.
	MISSION_TXT_9,          //초기화 직후 미션 남은 수 부분 출력용.
	MISSION_TXT_10,         //초기화 직후 미션 결과 부분 출력용.
	MISSION_TXT_11,         //초기화 직후 미션 승리조건 부분 출력용.
	
	MISSION_TXT_101,        //미션을 모두 끝내진 못했지만 승리한 경우의 미션 결과 부분 출력용.
	
	/// <summary>
	/// END marks the end of the list.
	/// </summary>
	END
};
