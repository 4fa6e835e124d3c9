using System;
using System.IO;
using UnityEngine;
using Xunit;

public class DataLoadTests : IDisposable
{
	readonly string root = Path.Combine(Path.GetTempPath(), "res-" + Guid.NewGuid().ToString("N"));
	readonly string original = Resources.Root;

	public DataLoadTests()
	{
		foreach (var f in Directory.GetFiles(original, "*", SearchOption.AllDirectories))
		{
			var to = Path.Combine(root, Path.GetRelativePath(original, f));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(f, to);
		}
		Resources.Root = root;
		UnityEngine.Engine.Reset();
		Game.countryISO = "us";
	}

	void Write(string file, string text) { File.WriteAllText(Path.Combine(root, "Data", "data_eng", file + ".txt"), text); }

	[Fact]
	public void TextFilesFollowTheirParsingRules()
	{
		Write("Common_Txt", "A,one\\ntwo\nshort\nB,x,dropped\n");
		Write("Q_Text_00", "Clear 10, fast,3\nPlain,1\n");
		Write("Tutorial_text", "first line\r\nsecond line\r\nend\r\n");
		Write("Mission_Txt", "1,one\r\n2,two\r\n");
		var dat = new DataLoad();

		Assert.Equal("one\ntwo", dat.GetCommonTxt("A"));
		Assert.Equal("x", dat.GetCommonTxt("B"));
		Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => dat.GetCommonTxt("short"));
		Assert.Equal(new[] { "Clear 10, fast", "Plain" }, dat.QuestTxt);
		Assert.Equal(new[] { 3, 1 }, dat.QuestChar);
		Assert.Equal(new[] { "first line", "second line", "end" }, dat.TutoTxt);
		Assert.Equal(2, dat.htPopStageExplane.Count);
	}

	[Theory]
	[InlineData("us", "data_eng")]
	[InlineData("kr", "data_kr")]
	public void TheShippedTutorialTextsKeepTheirLastRecordWhole(string country, string folder)
	{
		Game.countryISO = country;
		var dat = new DataLoad();
		string Last(string file) { return File.ReadAllText(Path.Combine(root, "Data", folder, file + ".txt")).Split('\n')[^1].TrimEnd('\r'); }
		Assert.Equal(Last("Tutorial_text"), dat.TutoTxt[^1]);
		Assert.Equal(Last("Constellation_Tutorial_Text"), dat.StageTutoTxt[^1]);
		Assert.Equal(Last("Constellation_C_Tutorial_Text"), dat.ChapterTutoTxt[^1]);
	}

	public void Dispose()
	{
		Resources.Root = original;
		UnityEngine.Engine.Reset();
		Directory.Delete(root, true);
	}
}
