using UnityEngine;

public class UIDragLabel : MonoBehaviour {

    //한칸 목록의 가로길이,(NGUI라벨 컴포넌트 pixel)
    public int pixelWidth;
 
    //컴포넌트 접속자
    private UIPanel panel;
    private TweenPosition tweenPos;
 
    //이동할 NGUI Label 라벨 컴포넌트
    public UILabel TargetLabel;
 
    //이동 가능 조건
    public enum DRAGOPTION { UNDERWIDTH,  ALWAYS  }
    public DRAGOPTION dragOption;
 
    //Label 문구	
	public string text
	{
		set
		{
			TargetLabel.text = value;
			// The short delay lets NGUI update printedSize for the new text before Init measures
			// it.
			Invoke("Init", 0.01f) ;
		}
		get { return TargetLabel.text ; }
	}
	
    //Tween 이동 변수
    public UITweener.Method method;
    public UITweener.Style style;
    public float tweenSpeed = 1f;
 
    //초기화 함수 1
    void Awake()
    {
		panel = gameObject.GetComponent<UIPanel>();
		
		if(panel == null)
			panel = gameObject.AddComponent<UIPanel>();
		
		if(TargetLabel == null)
			TargetLabel = gameObject.GetComponentInChildren<UILabel>() ;
		
		tweenPos = TargetLabel.gameObject.GetComponent<TweenPosition>();
		
		if(tweenPos == null)
			tweenPos = TargetLabel.gameObject.AddComponent<TweenPosition>();
		
		// The panel clips the label to pixelWidth wide and 50 high, so text beyond is cut.
		panel.clipping = UIDrawCall.Clipping.SoftClip;
		panel.clipRange = new Vector4(0 , 0, pixelWidth, 50);//First Position
		panel.clipSoftness = new Vector2(2, 5);
		
		Invoke("Init", 0.01f) ;
    }

	// Use this for initialization
	void Start () {
	
	}

    //초기화 함수 2
    void Init()
    {
		Vector2 TextSize = TargetLabel.printedSize ;
		// The measured size is scaled by the label's local scale, so it matches the clip width.
		TextSize = new Vector2(TextSize.x * TargetLabel.transform.localScale.x, TextSize.y * TargetLabel.transform.localScale.y)  ;
		
        //언더 width이고 옵션이 true이면(+ 등록 조건), 혹은 항상 true이면
		if(dragOption == DRAGOPTION.ALWAYS || (dragOption == DRAGOPTION.UNDERWIDTH && TextSize.x > pixelWidth))
        {
			tweenPos.enabled = true;
			tweenPos.method = method;
			tweenPos.style = style;
			tweenPos.duration = tweenSpeed;
			// The tween runs from +width to -width, so the whole text crosses the clip area.
			tweenPos.from = new Vector3(TextSize.x , 0 , 0);
			tweenPos.to = new Vector3(-TextSize.x , 0 , 0);
		}
		else
        {
			tweenPos.enabled = false;
			// Text that does not scroll is reset to the center, so a stopped tween leaves no
			// offset.
			TargetLabel.transform.localPosition = Vector3.zero;
		}		
	}
}
