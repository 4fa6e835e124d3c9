/*
 * Shows a modal message popup in yes/no, OK or delayed network form. SetPopUp takes the label text
 * from Game.dat.PopMsg by enum index, or a caller string for DIRECT. It also stores the target
 * MonoBehaviours and method names, which the button handlers later call through
 * MonoBehaviour.Invoke; a null target defaults to CloseClk, which destroys the popup. Start and
 * OnDestroy keep Game.popUpCount, Game.normalPopupList and Game.NowPop in step so the newest popup
 * draws on top.
 */
using UnityEngine;
using System.Collections;

public class PopUpManager : MonoBehaviour {
	/* 
	 * Pop up에서 사용하는 메시지 
	 */
	public enum POPMESSAGE
	{
		ALREADYREGID,
		ALREADYREGPHONE,
		DBERROR,
		SECURITYERROR,
		NOTREGPHONE,
		NETWORKCONNECTING,
		
		REALEXIT,
		GAMEEXIT,
		
		NOTABLESTAGE,
		NOTENOUGHMOON,
		
		NOTABLECHAPTER,
		NOTOPENCHAPTER,
		RETRYTURN,
		RETRYTIME,
		
		KEYISSUESFAIL,
		TOKENISSUANCEFAILED,
		GAMEAUTHENTICATIONFAILURE,
		NOPARAMETERINFORMATION,
		
		REQUESTMOON,
		
		PAYMENT_FAIL,
		PAYMENT_SUCCESS,
		
		CHARGE_SUCCESS,
		CHARGE_FAIL,
		
		ITEMUSE_FAIL,
		
		CHARGE_NOTENOUGH,
		NOTENOUGHMOON2,
		
		NETWORKERROR,
			
		DIRECT,
			
		MAX,
	}
	
	/*
	 * Pop up의 타입
	 */
	public enum POPTYPE
	{
		YESNO,
		OK,
		NONE,
		NET,
		MAX,
	}
	
	public UILabel			MsgText;			// 텍스트 메세지.
	public GameObject 		YesNoObject;		// Yes No 버튼 오브젝트
	public GameObject 		OKObject;			// OK 만 존재하는 버튼 오브젝트
	public GameObject 		ChildObject;		// 자식 컴포넌트 
	public UITexture		BackTexture;		// 배경 팝업 
	
	// 함수 호출을 보관
	private MonoBehaviour	Invoke1;			// YES나 OK  버튼 함수 실행.
	private string 			MethodName1;		// YES나 OK  버튼 함수 이름
	private MonoBehaviour 	Invoke2;			// NO 버튼 함수 실행.
	private string 			MethodName2;		// NO 버튼 함수 이름
	

	/* 
	 * 팝업을 띄워주는 함수
	 * parameter : _msg  - Pop Message , _type - PopUp Type, 
	 * 			   _Invoke1 - YES OR OK 함수 실행.
	 */
	public void SetPopUp(POPMESSAGE _msg, POPTYPE _type, 
	MonoBehaviour _Invoke1, string _method1, 
	MonoBehaviour _Invoke2, string _method2, string _strMsg = "")
	{
		if(Game.gameState == GameState.FIRST || Game.gameState == GameState.GAME || _msg == POPMESSAGE.NETWORKCONNECTING)
		{
			// In these cases the background texture is shrunk to a 0.1 by 0.1 rect.
			BackTexture.SetRect(0,0,0.1f,0.1f);
		}
		
		if(_msg == POPMESSAGE.DIRECT)
			MsgText.text = _strMsg;
		else
			MsgText.text = Game.dat.PopMsg[(int)_msg];
				
		switch(_type)
		{
		case POPTYPE.YESNO :
			YesNoObject.SetActive(true);
			if(_Invoke1 == null)
			{
				Invoke1 = this;
				MethodName1 = "CloseClk";
			}
			else
			{
				Invoke1 = _Invoke1;
				MethodName1 = _method1;
			}
				
			if(_Invoke2 == null)
			{
				Invoke2 = this;
				MethodName2 = "CloseClk";
			}
			else
			{
				Invoke2 = _Invoke2;
				MethodName2 = _method2;
			}
			StartCoroutine("ScaleAni");
			break;
			
		case POPTYPE.OK :
			OKObject.SetActive(true);
			if(_Invoke1 == null)
			{
				Invoke1 = this;
				MethodName1 = "CloseClk";
			}
			else
			{
				Invoke1 = _Invoke1;
				MethodName1 = _method1;
			}
			StartCoroutine("ScaleAni");
			break;
			
		case POPTYPE.NET :
			ChildObject.SetActive(false);
			// NET hides the children, and DelayAni shows them again after two seconds; no
			// callbacks are assigned.
			StartCoroutine("DelayAni");
			break;
		}
		
		// This is an exact float comparison, so only a printed height of 55 moves the label down
		// by 55.
		if(MsgText.printedSize.y == 55f)
		{
			MsgText.transform.localPosition = new Vector3(0, MsgText.transform.localPosition.y-55, 0);
		}
	}
	
	IEnumerator DelayAni()
	{
		yield return new WaitForSeconds(2.0f);
		ChildObject.SetActive(true);
	}
	
	IEnumerator ScaleAni()
	{
		Transform thisTrans = transform;
		Vector3 TempScale = Vector3.one;
		// Scale grows from 0.55 at i = 0 to 1.0 at i = 9, one step per fixed update.
		for(int i = 0; i < 10; i++)
		{
			TempScale.x = (0.5f + (i+1)*0.5f/10); 
			TempScale.y = (0.5f + (i+1)*0.5f/10); 
			thisTrans.localScale = TempScale;
			yield return new WaitForFixedUpdate();
		}
	}
	
	public void YESButtonClk()
	{
		Game.PlaySE("Eff_Stage_007");
		Invoke1.Invoke(MethodName1, 0.0f);
	}
	
	public void NoButtonClk()
	{
		Game.PlaySE("Eff_Ingame_001");
		Invoke2.Invoke(MethodName2, 0.0f);
	}

	public void OkButtonClk()
	{
		Game.PlaySE("Eff_Stage_007");
		Invoke1.Invoke(MethodName1, 0.0f);
	}
	
	public void CloseClk()
	{
		DestroyObject(this.gameObject);
	}
	
	void Start ()
	{
		Game.popUpCount++;
		Game.normalPopupList.Add(this) ;
		Game.NowPop = Game.normalPopupList[Game.normalPopupList.Count-1];
		int i = 0; 
		foreach(PopUpManager popManager in Game.normalPopupList)
		{
			// Order is the list position plus 5, so three popups get 5, 6 and 7 and the newest
			// draws above the rest.
			popManager.GetComponent<UIPanel>().sortingOrder = i + 5;
			i++;
		}
	}
	
	void OnDestroy()
	{
		int popCnt = Game.popUpCount - 1;
		Game.popUpCount = popCnt;
		// Keeps the shared count from going below zero.
		if(popCnt < 0) Game.popUpCount = 0;
		Game.normalPopupList.Remove(this) ;
		if(Game.normalPopupList.Count > 0)
		{
			Game.NowPop = Game.normalPopupList[Game.normalPopupList.Count-1];
		}
	}

	// Update is called once per frame
	void Update ()
	{
		
	}
}
