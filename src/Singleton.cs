using UnityEngine;

/// <summary>
/// Base for a component that exists once: the first use of Instance finds it in the scene or makes it,
/// and it survives scene loads, so the menu can hand values to the game.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T s_Instance = null;

	public static T Instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(T)) as T;
			}
			if (s_Instance == null)
			{
				GameObject obj = new GameObject("(singleton) " + typeof(T).Name);
				s_Instance = obj.AddComponent<T>();
				DontDestroyOnLoad(obj);
			}
			return s_Instance;
		}
	}
}
