/*
 * Signs in to Google Play Games and moves Game.userData to or from a saved-game slot as XML.
 * GoogleLoadAndSaved opens the slot and then either serializes userData and commits it, or reads
 * the bytes, deserializes them into a new Game.userData and saves that locally. The success and
 * failure paths end in Answer, which hides the GooglePlayIndicators singleton and hands a
 * GoogleNetMassage to OnNetProcessCallback. The calls are asynchronous, so results arrive only
 * through that callback.
 */
using System.IO;
using System.Xml.Serialization;
using GooglePlayGames;
using UnityEngine;

/// <summary>
/// 구글 플레이 게임 로그인과 저장된 게임 (Game.userData 를 슬롯에 저장/불러오기)
/// </summary>
public class GooglePlayManager : MonoBehaviourSingleton<GooglePlayManager>
{
    public delegate void NetProcessDelegate(GoogleNetMassage message);

    /// <summary>저장/불러오기 결과를 받는다</summary>
    public NetProcessDelegate OnNetProcessCallback;

    public void GoogleLogin()
    {
        PlayGamesPlatform.Authenticate((bool success) =>
        {
            // Only the flag is set here, so a failed sign-in leaves bLoginOk false and reports
            // nothing else.
            Game.bLoginOk = success;
        });
    }

    /// <summary>
    /// bSave 가 true 면 Game.userData 를 저장, false 면 슬롯에서 불러와 Game.userData 를 바꾼다
    /// </summary>
    public void GoogleLoadAndSaved(string slotName, bool bSave)
    {
        XmlSerializer ser = new XmlSerializer(typeof(UserData));

        PlayGamesPlatform.OpenSavedGame(slotName, (SavedGameRequestStatus status, SavedGame game) =>
        {
            if (status != SavedGameRequestStatus.Success)
            {
                Answer(GoogleNetMassage.FAIL);
                return;
            }

            if (bSave)
            {
                MemoryStream stream = new MemoryStream();
                ser.Serialize(stream, Game.userData);
                PlayGamesPlatform.CommitUpdate(game, stream.ToArray(), (SavedGameRequestStatus saved) =>
                {
                    Answer(saved == SavedGameRequestStatus.Success ? GoogleNetMassage.SUCCESS : GoogleNetMassage.FAIL);
                });
                return;
            }

            PlayGamesPlatform.ReadBinaryData(game, (SavedGameRequestStatus read, byte[] data) =>
            {
                if (read != SavedGameRequestStatus.Success)
                {
                    Answer(GoogleNetMassage.FAIL);
                    return;
                }
                // An empty slot is not treated as a failure: it answers NOT_LOAD_DATA and leaves
                // Game.userData as it was.
                if (data == null || data.Length == 0)
                {
                    Answer(GoogleNetMassage.NOT_LOAD_DATA);
                    return;
                }

                // The loaded object replaces Game.userData outright before LoadDataOnGoogle and
                // SaveData run on it.
                Game.userData = (UserData)ser.Deserialize(new MemoryStream(data));
                Game.userData.LoadDataOnGoogle();
                Game.userData.SaveData();
                Answer(GoogleNetMassage.SUCCESS);
            });
        });
    }

    private void Answer(GoogleNetMassage message)
    {
        MonoBehaviourSingleton<GooglePlayIndicators>.Instance.Hide();
        if (OnNetProcessCallback != null)
        {
            OnNetProcessCallback(message);
        }
    }
}
