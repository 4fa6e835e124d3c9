using UnityEngine;

/// <summary>
/// 연출 프리팹의 애니메이션 이벤트를 전달한다.
/// 클립의 이벤트가 SendEvent 를 부르면 strEvent (비어 있으면 클립 이벤트의 이름) 를 targetObj (없으면 부모 쪽) 에 보낸다.
/// targetObj 가 피스면 퍼즐 controller 가 그 피스를 받아 처리한다 (JewelCrush, LockpickAniEnd, CakeMake ...)
/// </summary>
public class AnimationFunc : MonoBehaviour {
	public string strEvent;
	public GameObject targetObj;
	public int param1;

	void SendEvent(string clipEvent)
	{
		string eventName = string.IsNullOrEmpty(strEvent) ? clipEvent : strEvent;
		// 받을 곳이 없으면 부모 쪽 (연출을 만든 controller) 에 보낸다
		if (targetObj == null)
		{
			SendMessageUpwards(eventName);
			return;
		}

		if (targetObj.GetComponent<Piece>() != null || targetObj.GetComponent<PuzzlePiece>() != null)
		{
			Game.pCtl.SendMessage(eventName, targetObj);
		}
		else
		{
			targetObj.SendMessage(eventName);
		}
	}
}
