/*
 * Parses the game's comma-separated TextAssets from Resources into lookup tables and lists. The
 * constructor loads every text table once, choosing the Korean folder when Game.countryISO is "kr"
 * and the English one otherwise, so that code must be set first. Stage grids (StageMake) and
 * chapter maps (LoadStageData, LoadChapterData) are reloaded on demand and overwrite the previous
 * contents, with StageMake reading the chapter and stage from Game. Lines are split on '\n' and
 * fields on ','; text fields have each literal backslash-n replaced by a real newline.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DataLoad
{
	Dictionary<string, string> commonText;
	/// <summary>
	/// Keyed by chapter * 1000 + stage, so chapter 2 stage 15 is 2015; GetMission uses the same
	/// key.
	/// </summary>
	private Hashtable		htMission;			// 미션데이터 테이블
	public Hashtable		htTutorial;			// 튜토리얼 대사
	public int		    	iStageCount;		// 총 스테이지 수
	/// <summary>
	/// Filled by StageMake, one entry per grid cell in row order.
	/// </summary>
	public List<int>		lStageB;			// 스테이지 기본 설정 데이터
	public List<int>		lStageT;			// 스테이지 지형 설정 데이터
	public List<int>		lStageDat;			// 스테이지 설정 데이터
	// 스테이지 튜토리얼
	public List<string> TutoTxt;
	public List<string> StageTutoTxt;
	public List<string> ChapterTutoTxt;
	// 스테이지 미션 평가 _stageTable
	public List<string> QuestTxt;
	public List<int> QuestChar;
	public Hashtable htPopStageExplane;

	// 챕터 선택 포지션
	public Vector2 MapSize;
	public Vector2 MapSize2;
	public List<MAPSTRUCT> MapData;
	public List<Vector2> StarPos;
	public List<Vector2> StarPos2;
	public string[] PopMsg;
	public string[] StarNames;

	/// <summary>
	/// As a regex this matches a backslash followed by n, the escaped line break used inside the
	/// text files.
	/// </summary>
	private string strSeparator = "\\\\n";

	// 스테이지 맵 사이즈
	public int iStageWidth, iStageHeight;

	public DataLoad()
	{
		lStageDat = new List<int>();

		commonText = new Dictionary<string, string>();
		// Any other code selects English.
		if (Game.countryISO != "kr")
		{
			LoadCommonTxt ("Data/data_eng/Common_Txt");
		}
		else
		{
			LoadCommonTxt ("Data/data_kr/Common_Txt");
		}
		htMission = new Hashtable();

		// Mission_Txt
		LoadMission();
		// Tutorial_Data
		LoadTutorial();
		// Tutorial_text
		LoadTutoExplane();
		// Constellation_Tutorial_Text
		LoadStageTutoExplane();
		// Constellation_C_Tutorial_Text
		LoadChapterTutoExplane();
        // Mission_Txt
        LoadStagePopExplane();
		// Q_Text_XX
		LoadQuest ();
		// pop
		LoadPopMsg ();

		LoadStarNames ();
	}

	/// <summary>
	/// Only the first two fields are kept, so a value is cut at its first comma; lines with fewer
	/// fields are skipped, and Dictionary.Add throws on a repeated key.
	/// </summary>
	void LoadCommonTxt(string strTxt)
	{
		TextAsset asset = Resources.Load(strTxt) as TextAsset;

		string[] strLine, strToken;

		strLine = asset.text.Split('\n');
		for (int i = 0; i < strLine.Length; i++)
		{
			strToken = strLine[i].Split(',');
			if (strToken.Length < 2)
			{
				continue;
			}
			commonText.Add(strToken[0], strToken[1]);
		}
	}

	public string GetCommonTxt(string key)
	{
		// Throws KeyNotFoundException for an unknown key.
		return System.Text.RegularExpressions.Regex.Replace(commonText[key], strSeparator, "\n");
	}


	// 스테이지 만들기
	public void StageMake()
	{
		// Needs Game.iGameChapter and Game.iGameStage set; chapter 1 stage 4 loads Data/Stage_1_4.
		TextAsset asset = Resources.Load("Data/Stage_" + Game.iGameChapter + "_" +Game.iGameStage) as TextAsset;

		lStageDat.Clear();
		lStageB = new List<int>();
		lStageT = new List<int>();
		string[] strLine, strToken;

		strLine = asset.text.Split('\n');
		iStageWidth = 0;
		iStageHeight = 0;

		for (int i = 0; i < strLine.Length; i++)
		{
			strToken = strLine[i].Split(',');
			// The first line fixes the width; later lines with fewer fields, such as an empty last
			// line with one field, are skipped and do not count towards the height.
			if (iStageWidth == 0)
				iStageWidth = strToken.Length;
			
			if (strToken.Length < iStageWidth)
			{
				continue;
			}
			
			// Each cell is colour * 1000 + BlockType: the block in lStageB, the fixed piece colour
			// (0 for random) in lStageT.
			for (int j = 0; j < strToken.Length; j++)
			{
				// Example: 2005 gives block type 5 and colour 2; 7 gives block type 7 and colour
				// 0.
				lStageDat.Add(int.Parse(strToken[j]));
				lStageB.Add(lStageDat[lStageDat.Count - 1] % 1000);
				lStageT.Add(lStageDat[lStageDat.Count - 1] / 1000);
			}
			iStageHeight++;
		}
	}

	// 스테이지 미션 데이터
	public Mission GetMission()
	{
		// Hashtable returns null for a missing key, so a stage with no mission row yields null.
		return (Mission)htMission[(Game.iGameChapter * 1000) + Game.iGameStage];
	}
	
	// 미션 Hash의 인덱스에 있는 미션 얻기
	public Mission GetMissionFromIdx(int _idx)
	{
		return (Mission)htMission[_idx];
	}
	
	// 총 미션 갯수 얻기
	public int GetMissionCount()
	{
		return htMission.Count;
	}
	// 스테이지 미션 데이터 불러오기
	void LoadMission()
	{
		Mission mission;
		string filename = "Data/Puzzle_Mission_Data";
		
		TextAsset asset = Resources.Load(filename) as TextAsset;

		string[] strLine = asset.text.Split('\n');
		foreach (string s in strLine)
		{
			string[] strToken = s.Split(',');
			
			// Rows need at least 12 fields; shorter ones, like a trailing empty line, are skipped.
			if (strToken.Length < 12)
			{
				continue;
			}

			int iChapter = int.Parse(strToken[0]);
			int iStage = int.Parse(strToken[1]);

			mission = new Mission();
			mission.iKind = int.Parse(strToken[2]);
			mission.iTurnNTime = int.Parse(strToken[3]);
			mission.iClear1 = int.Parse(strToken[4]);
			mission.iClear2 = int.Parse(strToken[5]);
			mission.iClear3 = int.Parse(strToken[6]);
			mission.iClear4 = int.Parse(strToken[7]);
			mission.iClear5 = int.Parse(strToken[8]);
			mission.iClear6 = int.Parse(strToken[9]);
			mission.iStarScore = int.Parse(strToken[10]);
			mission.lTileType = new List<int>();

			// A later row for the same chapter and stage replaces the earlier one; the tile list
			// is filled after storing, on the same object.
			htMission[(iChapter * 1000) + iStage] = mission;
			
			// Reads up to seven values from field 11 and stops at the first zero or negative one,
			// so a row must either end its list that way or supply all seven fields.
			for(int i = 0; i < 7; ++i)
			{
				int tempNum = int.Parse(strToken[11 + i]);
				if(tempNum > 0)
				{
					mission.lTileType.Add(tempNum);
				}
				else
				{
					break;
				}
			}
		}
	}
	
	public void LoadTutorial()
	{		
		string[] strWord;			// 전체 문자열
		string[] split;
		int iIdx;
		
		TextAsset asset;
		if (Game.countryISO != "kr")
		{
			asset = Resources.Load("Data/data_eng/Tutorial_Data") as TextAsset;
		}
		else
		{
			asset = Resources.Load("Data/data_kr/Tutorial_Data") as TextAsset;
		}
		// 파일 문자열 가져오기
		strWord = asset.text.Split('\n');
		htTutorial = new Hashtable();
		for (int i = 0; i < strWord.Length; i++)
		{
			split = strWord[i].Split(',');
			if(split.Length < 2)
				continue;

			// A repeated index overwrites; only the second field is used as the text.
			iIdx = int.Parse(split[0]);
			htTutorial[iIdx] = System.Text.RegularExpressions.Regex.Replace(split[1], strSeparator, "\n");
		}
	}

	public void LoadTutoExplane()
	{
		string[] strAll;

		TextAsset asset;
		if (Game.countryISO != "kr")
		{
			asset = Resources.Load("Data/data_eng/Tutorial_text") as TextAsset;
		}
		else
		{
			asset = Resources.Load("Data/data_kr/Tutorial_text") as TextAsset;
		}
		
		// TrimEnd drops trailing newlines so the file ending adds no empty entry.
		strAll = asset.text.TrimEnd('\n').Split('\n');
		
		TutoTxt = new List<string>();
		for (int i = 0; i < strAll.Length; i++)
		{
            // Drops the last character of every line, the carriage return when lines end in CRLF;
            // each line must hold at least one character or Remove throws.
            strAll[i] = strAll[i].Remove(strAll[i].Length - 1, 1);
			TutoTxt.Add(System.Text.RegularExpressions.Regex.Replace(strAll[i], strSeparator, "\n"));
		}
	}

	// 챕터 스테이지 튜토리얼 대사
	public void LoadStageTutoExplane()
	{
		string[] strAll;
	
		TextAsset asset;
		if (Game.countryISO != "kr")
		{
			asset = Resources.Load("Data/data_eng/Constellation_Tutorial_Text") as TextAsset;
		}
		else
		{
			asset = Resources.Load("Data/data_kr/Constellation_Tutorial_Text") as TextAsset;
		}
		
		strAll = asset.text.TrimEnd('\n').Split('\n');
		
		StageTutoTxt = new List<string>();
		for (int i = 0; i < strAll.Length; i++)
		{
            // Same last-character trim as in LoadTutoExplane; the list index is the line number.
            strAll[i] = strAll[i].Remove(strAll[i].Length - 1, 1);
			StageTutoTxt.Add(System.Text.RegularExpressions.Regex.Replace(strAll[i], strSeparator, "\n"));
		}
	}

	// 챕터 시작 튜토리얼 대사
	public void LoadChapterTutoExplane()
	{
		string[] strAll;

		TextAsset asset;
		if (Game.countryISO != "kr")
		{
			asset = Resources.Load("Data/data_eng/Constellation_C_Tutorial_Text") as TextAsset;
		}
		else
		{
			asset = Resources.Load("Data/data_kr/Constellation_C_Tutorial_Text") as TextAsset;
		}
		
		strAll = asset.text.TrimEnd('\n').Split('\n');
		
		ChapterTutoTxt = new List<string>();
		for (int i = 0; i < strAll.Length; i++)
		{
            // Same last-character trim as in LoadTutoExplane.
            strAll[i] = strAll[i].Remove(strAll[i].Length - 1, 1);
			ChapterTutoTxt.Add(System.Text.RegularExpressions.Regex.Replace(strAll[i], strSeparator, "\n"));
		}
	}

	// 별자리에서 미션에 대한 설명
	public void LoadStagePopExplane()
	{
		string[] strAll, strToken;

		TextAsset asset;
		if (Game.countryISO != "kr")
		{
			asset = Resources.Load("Data/data_eng/Mission_Txt") as TextAsset;
		}
		else
		{
			asset = Resources.Load("Data/data_kr/Mission_Txt") as TextAsset;
		}
		
		strAll = asset.text.TrimEnd('\n').Split('\n');
		htPopStageExplane = new Hashtable();
		for (int i = 0; i < strAll.Length; i++)
		{
			strToken = strAll[i].Split(',');
			// Every line must hold a number and a text field; a newline ending the file is dropped
			// before the split.
			htPopStageExplane[int.Parse(strToken[0])]= System.Text.RegularExpressions.Regex.Replace(strToken[1], strSeparator, "\n");
		}
	}
	
	public void LoadQuest()
	{
		string[] strWord, strToken;
		string strTmp;
		
		TextAsset asset;
		if (Game.countryISO != "kr")
		{
			asset = Resources.Load("Data/data_eng/Q_Text_00") as TextAsset;
		}
		else
		{
			asset = Resources.Load("Data/data_kr/Q_Text_00") as TextAsset;
		}
		
		strWord = asset.text.TrimEnd('\n').Split('\n');
		QuestTxt = new List<string>();
		QuestChar = new List<int>();
		for (int i = 0; i < strWord.Length; i++)
		{
			strToken = strWord[i].Split(',');
			// The last field is the number; its length plus one for the comma is cut from the
			// line, so "Clear 10,3" gives text "Clear 10" and QuestChar 3. A line without a comma
			// makes Remove throw.
			int iTokenLength = strToken[strToken.Length-1].Length + 1;
			strTmp = strWord[i].Remove(strWord[i].Length - iTokenLength, iTokenLength);
			QuestTxt.Add(System.Text.RegularExpressions.Regex.Replace(strTmp, strSeparator, "\n"));
			QuestChar.Add(int.Parse(strToken[strToken.Length-1]));
		}
	}

	// 맵 설정 값 읽기
	public void LoadStageData(int _Chapter)
	{
		string[] strLine, strToken;
		
		// The file number is the chapter minus one in two digits, so chapter 3 reads
		// Constellation_02.
		TextAsset asset = Resources.Load(string.Format("Data/Map/Constellation_{0:d2}", _Chapter-1)) as TextAsset;
		
		strLine = asset.text.Split('\n');
		
		// Header line: map width, map height, number of map entries, number of star positions.
		strToken = strLine[0].Split(',');
		MapSize.x = int.Parse(strToken[0]);
		MapSize.y = int.Parse(strToken[1]);
		int iMapCnt = int.Parse(strToken[2]);
		int iPosCnt  = int.Parse(strToken[3]);
		
		//위치값
		if (StarPos == null)
		{
			// Lists are reused between chapters and cleared, so any held reference sees the new
			// data.
			StarPos = new List<Vector2>();
		}
		else
		{
			StarPos.Clear();
		}
		for(int i = 0; i < iPosCnt; i++)
		{
			strToken = strLine[i + iMapCnt + 1].Split(',');
			
			Vector2 Pos;
			Pos.x = int.Parse(strToken[0]);
			Pos.y = int.Parse(strToken[1]);
			StarPos.Add(Pos);
		}

		// 데이터
		if (MapData == null)
		{
			MapData = new List<MAPSTRUCT>();
		}
		else
		{
			MapData.Clear();
		}
		// Each entry line holds group, index, colour and then x and y as floats.
		for(int i = 0; i < iMapCnt; i++)
		{
			strToken = strLine[i + 1].Split(',');
			MAPSTRUCT ms;
			
			ms.Grop = int.Parse(strToken[0]);
			ms.Idx = int.Parse(strToken[1]);
			ms.Color = int.Parse(strToken[2]);
			ms.x = float.Parse(strToken[3]);
			ms.y = float.Parse(strToken[4]);
			
			MapData.Add(ms);
		}
	}

	public void LoadPopMsg()
	{
		string[] strLine, strToken;
		
		TextAsset asset;
		if (Game.countryISO != "kr")
		{
			asset = Resources.Load("Data/data_eng/pop") as TextAsset;
		}
		else
		{
			asset = Resources.Load("Data/data_kr/pop") as TextAsset;
		}
		
		strLine = asset.text.Split('\n');
		// One entry per line, so a trailing newline adds a final empty string; only the first
		// field is kept.
		PopMsg = new string[strLine.Length];
		
		for(int i = 0; i < strLine.Length; i++)
		{
			strToken = strLine[i].Split(',');
			PopMsg[i] = System.Text.RegularExpressions.Regex.Replace(strToken[0], strSeparator, "\n");
		}
	}

	public void LoadStarNames()
	{
		string[] strLine, strToken;
		
		TextAsset asset;
		if (Game.countryISO != "kr")
		{
			asset = Resources.Load("Data/data_eng/C_Constellation_List") as TextAsset;
		}
		else
		{
			asset = Resources.Load("Data/data_kr/C_Constellation_List") as TextAsset;
		}
		
		strLine = asset.text.Split('\n');
		StarNames = new string[strLine.Length];
		
		for(int i = 0; i < strLine.Length; i++)
		{
			strToken = strLine[i].Split(',');
			// Names are stored as is, with no newline substitution.
			StarNames[i] = strToken[0];
		}
	}

	public void LoadChapterData(int _Chapter)
	{
		string[] strLine, strToken;
		
		// Same chapter-minus-one file numbering as LoadStageData.
		TextAsset asset = Resources.Load(string.Format("Data/Map/C_Constellation_{0:d2}", _Chapter-1)) as TextAsset;
		
		strLine = asset.text.Split('\n');
		
		// Header: width, height, position count; the first field of each position line is not
		// read.
		strToken = strLine[0].Split(',');
		MapSize2.x = int.Parse(strToken[0]);
		MapSize2.y = int.Parse(strToken[1]);
		int iPosCnt  = int.Parse(strToken[2]);
		
		//위치값
		if (StarPos2 == null)
		{
			StarPos2 = new List<Vector2>();
		}
		else
		{
			StarPos2.Clear();
		}
		for(int i = 0; i < iPosCnt; i++)
		{
			strToken = strLine[i + 1].Split(',');
			
			Vector2 Pos;
			Pos.x = int.Parse(strToken[1]);
			Pos.y = int.Parse(strToken[2]);
			StarPos2.Add(Pos);
		}
	}
}
