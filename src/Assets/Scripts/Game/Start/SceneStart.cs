using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's start: when a scene loads, puts up what that scene held, from its root prefabs under Resources/Scenes/SceneName/.
/// </summary>
public static class SceneStart
{
	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
	static void Init()
	{
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		foreach(GameObject prefab in Resources.LoadAll<GameObject>("Scenes/" + scene.name))
		{
			Object.Instantiate(prefab).name = prefab.name;
		}
	}
}
