using UnityEngine;

/// <summary>
/// 씬에 하나만 있는 MonoBehaviour. 살아있는 인스턴스를 찾고, 없으면 새 GameObject 에 만든다
/// </summary>
public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>();
				if (instance == null)
				{
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return instance;
		}
	}
}
