/// <summary>
/// 챕터 기록 (세이브 파일의 목록)
/// </summary>
public class ChapterScore {
}
