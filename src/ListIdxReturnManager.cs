/*
 * One list row that stores an index, a target object and a method name, and on click sends that
 * method to the target with the index.
 */
using UnityEngine;

public class ListIdxReturnManager : MonoBehaviour
{
    
    public int nowIdx;
    public GameObject Target;
    public string method;
    public UILabel lblAmount;
    public UILabel lblExplain;
    

    public void SetList(int _idx, GameObject _Target, string _method, 
        string _lblAmount, string _lblExplain
        )
    {
        nowIdx = _idx;
        Target = _Target;
        method = _method;
        lblAmount.text = _lblAmount;
        lblExplain.text = _lblExplain;
    }    


    public void ListClk()
    {
        // SendMessage calls every component on Target that has a method with this name.
        Target.SendMessage(method, nowIdx);
    }
	
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    
}
