/*
 * Player profile values whose numeric counters are kept in memory shifted by SamAndHong: each
 * setter stores Sam(value) and each getter returns Hong(field). Setting CASH to 20 stores 7797,
 * and reading it returns 20. XmlSerializer reads and writes the public properties, so the save
 * file holds the unshifted numbers.
 */
using System;

public class UserInfo {
	
	long cash = 20; // 자동변환시키기 위해서 변환형식 맞추)	
	public long CASH
    {
        get { return  SamAndHong.HongInt64(cash);}
        set { cash =  SamAndHong.SamInt64(value);}
    }
	
	public string DEVICEID { get; set; }
	public bool DEVICETYPE { get; set; }
	public DateTime DT_FREELIMIT { get; set; }
	
	long finalChapter;
	public long FINAL_CHAPTER
    {
        get { return SamAndHong.HongInt64(finalChapter); }
        set { finalChapter = SamAndHong.SamInt64(value); }
    }
	
	public DateTime FINAL_HEART_UPDATE { get; set;}
	public DateTime FINAL_AD_UPDATE { get; set;}

	long finalStage;
	public long FINAL_STAGE
    {
        get { return SamAndHong.HongInt64(finalStage); }
        set { finalStage = SamAndHong.SamInt64(value); }
    }
	
	int heart;
	/// <summary>
	/// HEART uses the 32-bit offset of 777, so 5 is stored as 782.
	/// </summary>
	public int HEART
    {
        get { return SamAndHong.HongInt32(heart); }
        set { heart = SamAndHong.SamInt32(value); }
    }	
	public string IMG { get; set; }
	
	int introFlag;
	public int INTRO_FLAG
    {
        get { return SamAndHong.HongInt32(introFlag); }
        set { introFlag = SamAndHong.SamInt32(value); }
    }
	
	public DateTime REGDATE { get; set; }

	long userInfoIDX;
	public long USERINFO_IDX
    {
        get { return SamAndHong.HongInt64(userInfoIDX); }
        set { userInfoIDX = SamAndHong.SamInt64(value); }
    }
	
	public string USERNAME { get; set; }
}
