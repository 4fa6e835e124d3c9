/// <summary>
/// 친구의 마지막 챕터 (목록만 만든다)
/// </summary>
public class FriendFinalChapter {
}
