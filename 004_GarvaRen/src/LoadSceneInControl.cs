using UnityEngine;

/// <summary>
/// Sits in a comic scene and loads the level that follows the comic when it ends or is skipped.
/// </summary>
[AddComponentMenu("GarvaRen/Comic/Load Scene In Control")]
public class LoadSceneInControl : MonoBehaviour
{
	public static LoadSceneInControl instance;

	void Awake()
	{
		instance = this;
	}

	public void LoadSceneIn()
	{
		ControlCenter.LoadLevelAfterComic();
	}
}
