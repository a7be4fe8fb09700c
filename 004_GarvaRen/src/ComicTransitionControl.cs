/*
 * Runs a comic slideshow in which each page is a CameraComicControl scene rendered into one of two
 * render textures, with transitions that step a material through a sequence of mask textures. Init
 * must run first: it takes input focus, builds 1x1 white and black textures, derives the per-mask
 * time, and starts a blend from white into the first render. Left and right moves change _count,
 * activate the target comic, flip _Pair and restart the blend. Update advances the blend until the
 * masks run out, then fixes the textures and deactivates the other comics. Going past the last
 * comic, or pausing, blends to black and loads the next scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

[AddComponentMenu("Northwind Games/Comic/Comic Transition Control")]
public class ComicTransitionControl : InputSystem
{
	/// <summary>
	/// Formatted as a three-digit folder name when building texture paths; the value 4 also unlocks
	/// an achievement in Init.
	/// </summary>
	public int ComicScene = 1;

	public CameraComicControl[] Comics;
	/// <summary>
	/// Index of the comic being shown; _Pair selects which render texture currently holds it.
	/// </summary>
	private int _count;

	public Material MatTransition;
	
	public Texture2D[] arrComicMask;

	private bool _isBlending = false;
	private bool _Pair = false;
	private int iCountTranslation;
	private float fTime;
	private float fTimeMAX;

	private bool _isAtTheEnd = false;

	public RenderTexture RenderComic001;
	public RenderTexture RenderComic002;
	private Texture2D texBlack, texWhite;

	public AudioSource ForwardSound, BackwardSound;

	// Info Stuff
	public GameObject InfoController;
	private Text InfoText;
	private Vector2 _mouse;

	public bool StillLoading = true;

	// Loading async stuff
	private bool _isDoneStage1 = false;
	private bool _isDoneStage2 = false;
	private int _loadedTexs = 0;

	public void Init()
	{
		InputControl.inputCTRL = this;
		InputControl.bInGame = false;

		CreateTextures();

		// The 1.5 second transition is split evenly over the masks: with 10 masks, each is shown
		// for 0.15 s.
		fTimeMAX = 1.5f / ((float)arrComicMask.Length);
		// Only comics 0 and 1 stay active at start; others wake when navigated to.
		DisableAllCamera(0);
		Comics[0].gameObject.SetActive(true);
		Comics[1].gameObject.SetActive(true);

		MatTransition.SetTexture("_Comic1Tex", texWhite);
		MatTransition.SetTexture("_Comic2Tex", RenderComic001);
		MatTransition.SetTexture("_MainTex", arrComicMask[0]);

		_isBlending = true;

		// Info Controller Text
		InfoText = InfoController.GetComponent<Text>();
		if (ControlCenter.bController)
		{
			InfoText.text = "Press 'A' for next comic, 'B' for previous, and 'Menu' to skip the comic.\nUse right stick for 3D effect.";
		}
		else
		{
			InfoText.text = "Press 'D' for next comic, 'A' for previous, and 'Escape' to skip the comic.\nUse mouse movements for 3D effect.";
		}
		StartCoroutine(ShowControllerInfo());

		ControlCenter.instance.MenuCTRL.CheckForStartup();

		// Achievement Stuff
		if (ComicScene == 4) { ControlCenter.gamificationCTRL.UnlockAchievement(11); }
	}

	public void LoadTextures()
	{
		// LoadComicTextures only starts coroutines, so StillLoading turns false once the requests
		// are issued.
		StillLoading = true;
		for (int i = 0; i < Comics.Length; ++i) { LoadComicTextures(i); }
		StillLoading = false;
	}

	public IEnumerator LoadTexturesIE()
	{
		StillLoading = true;
		// Comics load one at a time, each waiting on _isDoneStage1; these shared flags allow only
		// one such loading chain at once.
		for (int i = 0; i < Comics.Length; ++i)
		{
			_isDoneStage1 = false;
			StartCoroutine(LoadComicTexturesIE(i));
			while (!_isDoneStage1) { yield return null; }			
		}
		StillLoading = false;
	}

	void Update ()
	{
		if (_isBlending) { Blend(); }

		MouseInput();
	}

	private void SetMainTexture()
	{
		if (!_isAtTheEnd)
		{
			// Once a blend settles, the render that was the target moves into _Comic1Tex and the
			// other becomes the next target; the _Pair flip done by the move picks this order.
			MatTransition.SetTexture("_Comic1Tex", _Pair ? RenderComic002 : RenderComic001);
			MatTransition.SetTexture("_Comic2Tex", _Pair ? RenderComic001 : RenderComic002);
		}
		else
		{
			MatTransition.SetTexture("_Comic1Tex", texBlack);
		}
		MatTransition.SetTexture("_MainTex", arrComicMask[0]);
		// Both the old and new comics render during a blend; afterwards only the current one stays
		// active.
		DisableAllCamera(_count);
	}

	private void GoLeft()
	{
		// At the first comic a back input does nothing: no blend, no sound.
		if(_count - 1 < 0) { return; }
		_count -= 1;
		Comics[_count].gameObject.SetActive(true);
		_isBlending = true;
		_Pair = !_Pair;
		iCountTranslation = 0;
		BackwardSound.Play();
	}

	private void GoRight()
	{
		// Beyond the last comic the blend goes to black, and _isAtTheEnd makes Blend load the next
		// scene when it finishes.
		if (_count + 1 < Comics.Length)
		{
			_count += 1;
			Comics[_count].gameObject.SetActive(true);
		}
		else
		{
			MatTransition.SetTexture("_Comic1Tex", (_Pair ? RenderComic002 : RenderComic001));
			MatTransition.SetTexture("_Comic2Tex", texBlack);
			_isAtTheEnd = true;
		}
		_isBlending = true;
		_Pair = !_Pair;
		iCountTranslation = 0;
		ForwardSound.Play();
	}

	private void Blend()
	{
		// When the counter reaches the mask count, the blend ends; SetMaskFrame ignores that final
		// out-of-range index.
		if (iCountTranslation >= arrComicMask.Length)
		{
			_isBlending = false;
			SetMainTexture();
			if (_isAtTheEnd) { Debug.Log("At The End"); LoadSceneInControl.instance.LoadSceneIn(); }
		}
		else
		{
			if (fTime >= fTimeMAX)
			{
				// Subtracting instead of zeroing carries leftover time, so frame rate does not
				// stretch the transition.
				fTime -= fTimeMAX;
				iCountTranslation += 1;
				SetMaskFrame(iCountTranslation);
			}
			fTime += Time.deltaTime;
		}
	}

	private void SetMaskFrame(int f)
	{
		if (f < arrComicMask.Length) { MatTransition.SetTexture("_MainTex", arrComicMask[f]); }

	}

	private void DisableAllCamera(int except)
	{
		for(int i = 0; i < Comics.Length; ++i)
		{
			if(i != except) { Comics[i].gameObject.SetActive(false); }
		}
	}

	private void AssignComics()
	{
		CameraComicControl[] arrComics = FindObjectsOfType<CameraComicControl>();
		Comics = new CameraComicControl[arrComics.Length];

		for(int i = 0; i < arrComics.Length; ++i)
		{
			// Takes the last character of the object name as a 1-based slot: "Comic3" goes into
			// index 2; a non-digit or out-of-range digit throws.
			int s = int.Parse(arrComics[i].name.Substring(arrComics[i].name.Length - 1, 1));
			Comics[s-1] = arrComics[i];
		}
	}

	private void CreateTextures()
	{
		// Texture 1
		texWhite = new Texture2D(1, 1, TextureFormat.RGBAHalf, false);
		texWhite.SetPixel(0, 0, Color.white);
		texWhite.Apply();

		// Texture 2
		texBlack = new Texture2D(1, 1, TextureFormat.RGBAHalf, false);
		texBlack.SetPixel(0, 0, Color.black);
		texBlack.Apply();
	}

	public override void InputLeft()
	{
		if(!_isBlending) { GoLeft(); }
	}
	public override void InputRight()
	{
		if (!_isBlending) { GoRight(); }
	}
	public override void InputSelect()
	{
		if (!_isBlending) { GoRight(); }
	}
	public override void InputBack()
	{
		if (!_isBlending) { GoLeft(); }
	}
	/// <summary>
	/// Skips to the ending from any comic, the same path GoRight takes after the last one.
	/// </summary>
	public override void InputPause()
	{
		if (!_isBlending)
		{
			MatTransition.SetTexture("_Comic1Tex", (_Pair ? RenderComic002 : RenderComic001));
			MatTransition.SetTexture("_Comic2Tex", texBlack);
			_isAtTheEnd = true;
			_isBlending = true;
			_Pair = !_Pair;
			iCountTranslation = 0;
			ForwardSound.Play();
		}
	}
	public override void InputMoveVerticalRIGHT(float v)
	{
		// Stick or mouse input only affects the comic currently shown.
		Comics[_count].SetInputVectorVertical(v);
	}

	public override void InputMoveHorizontalRIGHT(float h)
	{
		Comics[_count].SetInputVectorHorizontal(h);
	}

	private void MouseInput()
	{
		// Only Mouse
		float mouseSensitivity = 2.0f;
		_mouse.x = Input.GetAxis("MOUSEX");
		// Mouse motion is snapped to -1, 0 or +1 with a 0.01 dead zone, then scaled by 2; the
		// vertical axis is inverted.
		if(_mouse.x > 0.01f) { _mouse.x = 1.0f; }
		else if(_mouse.x < -0.01f) { _mouse.x = -1.0f; }
		InputMoveHorizontalRIGHT(_mouse.x * 1.0f * mouseSensitivity);

		_mouse.y = Input.GetAxis("MOUSEY");
		if (_mouse.y > 0.01f) { _mouse.y = 1.0f; }
		else if (_mouse.y < -0.01f) { _mouse.y = -1.0f; }
		InputMoveVerticalRIGHT(_mouse.y * -1.0f * mouseSensitivity);
	}

	private void LoadComicTextures(int comic)
	{
		if (!Comics[comic].IsLoaded())
		{
			LoadRenders(comic+1, Comics[comic].Textures);
			Comics[comic].SetLoaded();
		}
	}

	private void LoadRenders(int c, MeshRenderer[] renders)
	{
		for(int i = 0; i < renders.Length; ++i)
		{
			StartCoroutine(LoadIntoMesh(c, renders[i]));
		}
	}

	private IEnumerator LoadIntoMesh(int c, MeshRenderer rend)
	{
		// For ComicScene 1 and comic index 0 (c = 1) this reads Scene_001/Comic_001/<renderer
		// name>.gaac under streaming assets, decoded as an image.
		string path = "File://" + Application.streamingAssetsPath + "/Comic3D/Scene_" + ComicScene.ToString("000") + "/Comic_" + c.ToString("000") + "/" + rend.name + ".gaac";
		using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(path))
		{
			yield return uwr.SendWebRequest();
			if(uwr.isNetworkError || uwr.isHttpError)
			{
				// A failed request leaves the renderer's material texture unchanged.
				Debug.Log("Error with loading texture: " + rend.name);
				Debug.Log(uwr.error);
			}
			else
			{
				Texture2D tex = DownloadHandlerTexture.GetContent(uwr);
				tex.wrapMode = TextureWrapMode.Clamp;
				// Accessing rend.material gives the renderer its own material instance.
				rend.material.SetTexture("_MainTex", tex);
			}
			uwr.Dispose();
		}
	}

	private IEnumerator ShowControllerInfo()
	{
		// Hint appears after 2 s and hides 12 s later.
		yield return new WaitForSeconds(2.0f);
		InfoController.SetActive(true);
		yield return new WaitForSeconds(12.0f);
		InfoController.SetActive(false);
	}

	private IEnumerator LoadComicTexturesIE(int comic)
	{
		if (!Comics[comic].IsLoaded())
		{
			_isDoneStage2 = false;
			StartCoroutine(LoadRendersIE(comic + 1, Comics[comic].Textures));
			while (!_isDoneStage2) { yield return null;  }
			Comics[comic].SetLoaded();
		}
		_isDoneStage1 = true;
	}

	private IEnumerator LoadRendersIE(int c, MeshRenderer[] renders)
	{
		_loadedTexs = 0;
		for (int i = 0; i < renders.Length; ++i)
		{
			StartCoroutine(LoadIntoMeshIE(c, renders[i]));
		}

		// Waits until every request has ended, successful or not; with no renderers it finishes at
		// once.
		while(_loadedTexs < renders.Length) { yield return null; }
		_isDoneStage2 = true;

	}

	private IEnumerator LoadIntoMeshIE(int c, MeshRenderer rend)
	{
		string path = "File://" + Application.streamingAssetsPath + "/Comic3D/Scene_" + ComicScene.ToString("000") + "/Comic_" + c.ToString("000") + "/" + rend.name + ".gaac";
		using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(path))
		{
			yield return uwr.SendWebRequest();
			if (uwr.isNetworkError || uwr.isHttpError)
			{
				Debug.Log("Error with loading texture: " + rend.name);
				Debug.Log(uwr.error);
			}
			else
			{
				Texture2D tex = DownloadHandlerTexture.GetContent(uwr);
				tex.wrapMode = TextureWrapMode.Clamp;
				rend.material.SetTexture("_MainTex", tex);
			}
			uwr.Dispose();
		}

		// Counted on errors too, so LoadRendersIE cannot stall on a failed file.
		_loadedTexs += 1;
	}
}
