using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// This sets up the loading screen.
/// </summary>
[AddComponentMenu("GarvaRen/Loading/Loading Screen")]
public class LoadingScreen : InputSystem
{
	public static string sLevelToLoad = "Comic";
	public static bool LoadComic = false;
	private AsyncOperation m_Async;
	private float fTime;

	public CameraComicControl LoadingComic;
	private ComicTransitionControl _comic;

	/// <summary>
	/// Preload the assets needed for the Loading Comic and start loading the next Scene async
	/// </summary>
	private IEnumerator Start()
	{
		InputControl.inputCTRL = this;
		InputControl.bInGame = false;
		ControlCenter.instance.GetComponent<AudioListener>().enabled = true;

		ControlCenter.sCurrentStage = "loading";

		if (LoadingScreen.LoadComic)
		{
			// The comic path loads the target scene synchronously and additively, so both scenes
			// stay loaded until Update switches the active scene and unloads the loading scene.
			SceneManager.LoadScene(sLevelToLoad, LoadSceneMode.Additive);
		}
		else
		{
			// Activation is held back so the loading screen stays visible; Update releases it once
			// progress reaches 0.9 and at least 3 seconds have passed.
			m_Async = SceneManager.LoadSceneAsync(sLevelToLoad);
			m_Async.allowSceneActivation = false;
			yield return m_Async;
		}
	}

	/// <summary>
	/// Activate the loaded level at a certain point in time
	/// </summary>
	private void Update()
	{
		//manual mouse input
		MouseInput();

		// The comic control script lives in the additively loaded scene, so it is looked up each
		// frame until the camera object appears.
		if (LoadComic)
		{
			//if Comic, look for control script
			if (_comic == null)
			{
				var objects = GameObject.Find("MainCamera");
				if (objects)
				{
					_comic = objects.GetComponent<ComicTransitionControl>();
					if (_comic)
						StartCoroutine(_comic.LoadTexturesIE()); //loads textures
				}
			}
			else if (fTime >= 5f && !_comic.StillLoading)
			{ //waits 5 seconds while loading textures
				_comic.Init();
				SceneManager.SetActiveScene(SceneManager.GetSceneByName(sLevelToLoad));
				// Scene build index 1 is unloaded here; the active scene must be switched first,
				// because the active scene cannot be unloaded.
				SceneManager.UnloadScene(1);
			}

		}
		else
		{
			//load level on not-comic versions
			if (!m_Async.isDone && m_Async.progress >= 0.9f && fTime >= 3f)
			{
				m_Async.allowSceneActivation = true;
			}
		}
		fTime += Time.deltaTime;
	}

	/// <summary>
	///     Update the move vector for the comic (V)
	/// </summary>
	/// <param name="v">input vertical value</param>
	public override void InputMoveVerticalRIGHT(float v)
	{
		LoadingComic.SetInputVectorVertical(v);
	}


	/// <summary>
	///     Update the move vector for the comic (H)
	/// </summary>
	/// <param name="h">input vertical value</param>
	public override void InputMoveHorizontalRIGHT(float h)
	{
		LoadingComic.SetInputVectorHorizontal(h);
	}

	/// <summary>
	/// reset static vars
	/// </summary>
	private void OnDestroy()
	{
		// Static flags outlive this object, so without this reset the next load would take the
		// comic path again.
		LoadingScreen.LoadComic = false;
	}

	/// <summary>
	/// Read data from axis and translate to move commands
	/// </summary>
	private void MouseInput()
	{
		// Any mouse movement beyond the 0.01 dead zone becomes a full step of +-2, e.g. an axis
		// value of 0.3 moves by 2; smaller values pass through scaled by 2.
		float fSpeed = 2f;

		Vector2 v2NewPos = default(Vector2);

		v2NewPos.x = Input.GetAxis("MOUSEX");
		if (v2NewPos.x > 0.01f)
		{
			v2NewPos.x = 1f;
		}
		else if (v2NewPos.x < -0.01f)
			v2NewPos.x = -1f;

		InputMoveHorizontalRIGHT(v2NewPos.x * 1f * fSpeed);


		v2NewPos.y = Input.GetAxis("MOUSEY");
		if (v2NewPos.y > 0.01f)
		{
			v2NewPos.y = 1f;
		}
		else if (v2NewPos.y < -0.01f)
			v2NewPos.y = -1f;

		// Mouse Y is inverted so that moving the mouse up scrolls the comic the other way.
		InputMoveVerticalRIGHT(v2NewPos.y * -1f * fSpeed);
	}

}
