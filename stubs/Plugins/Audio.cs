// Stand-in for the audio toolkit (AudioController, AudioObject): logs what plays and keeps a
// volume; no sound is made.
using UnityEngine;

public class AudioObject : MonoBehaviour
{
	public float volume = 1f;
	public string audioID;
	public void Stop() { Debug.Log("Audio stop " + audioID); }
}

public class AudioController : MonoBehaviour
{
	/// <summary>The music playing now.</summary>
	public static AudioObject Music;

	static AudioObject Make(string id)
	{
		var o = new GameObject("Audio " + id).AddComponent<AudioObject>();
		o.audioID = id;
		Object.Destroy(o.gameObject, 1f);
		return o;
	}
	public static AudioObject PlayMusic(string id)
	{
		Debug.Log("Audio music " + id);
		if (Music != null) Object.Destroy(Music.gameObject);
		Music = new GameObject("Music " + id).AddComponent<AudioObject>();
		Music.audioID = id;
		return Music;
	}
	public static AudioObject Play(string id) { Debug.Log("Audio play " + id); return Make(id); }
	public static void Stop(string id) { if (Music != null && Music.audioID == id) StopMusic(); }
	public static void StopMusic()
	{
		if (Music != null) { Debug.Log("Audio music stop " + Music.audioID); Object.Destroy(Music.gameObject); Music = null; }
	}
}
