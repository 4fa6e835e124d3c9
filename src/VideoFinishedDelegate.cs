/// <summary>
/// 광고 동영상이 끝났을 때 호출 (true: 끝까지 보았다)
/// </summary>
public delegate void VideoFinishedDelegate(bool finished);
