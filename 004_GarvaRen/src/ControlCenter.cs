using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The persistent root, created in the intro scene: it carries the audio listener, the pause menu
/// and the shared services, keeps the player's progress and moves between the scenes listed in
/// Levels.txt (its n-th scene line is build index n).
/// </summary>
[AddComponentMenu("GarvaRen/Game Controllers/Control Center")]
public class ControlCenter : MonoBehaviour
{
	public static ControlCenter instance;
	public static GameControl gameCTRL;
	public static Gamification gamificationCTRL;
	public static AudioMasterControl audioMaster;

	/// <summary>
	/// True while a pad is connected; picks the pad input path and the pad hint texts.
	/// </summary>
	public static bool bController;
	public static bool hideUI;
	public static string sCurrentStage;

	/// <summary>
	/// The checkpoint (iAtLevel) the player starts at.
	/// </summary>
	public static int iCurrentLevel;

	/// <summary>
	/// Chapters reached, counted from 1: chapter i (0-based) is unlocked when i is below it.
	/// </summary>
	private static int iFurtestChapter = 1;

	public GameMenuControl MenuCTRL;

	private class LevelEntry
	{
		public string name;
		public string role;
		public int firstLevel = -1;
		public string comic;
	}

	private static List<LevelEntry> table;

	void Awake ()
	{
		instance = this;
		DontDestroyOnLoad (gameObject);
	}

	void Update ()
	{
		bController = false;
		foreach (string pad in Input.GetJoystickNames ()) {
			if (!string.IsNullOrEmpty (pad)) {
				bController = true;
			}
		}
	}

	#region Level table

	private static List<LevelEntry> Table {
		get {
			if (table == null) {
				table = new List<LevelEntry> ();
				foreach (string line in File.ReadAllLines (Path.Combine (AppContext.BaseDirectory, "Levels.txt"))) {
					string[] cols = line.Split ((char[])null, StringSplitOptions.RemoveEmptyEntries);
					if (cols.Length < 2 || cols [0].StartsWith ("#")) {
						continue;
					}
					LevelEntry entry = new LevelEntry ();
					entry.name = cols [0];
					entry.role = cols [1];
					if (cols.Length > 2) {
						entry.firstLevel = int.Parse (cols [2]);
					}
					if (cols.Length > 3) {
						entry.comic = cols [3];
					}
					table.Add (entry);
				}
			}
			return table;
		}
	}

	/// <summary>
	/// Scene names by build index, for the host that loads the scenes.
	/// </summary>
	public static string[] GetBuildScenes ()
	{
		return Table.ConvertAll (entry => entry.name).ToArray ();
	}

	private static List<LevelEntry> Chapters ()
	{
		return Table.FindAll (entry => entry.role == "chapter");
	}

	/// <summary>
	/// The playable scene holding a level: the one with the highest first level not above it.
	/// </summary>
	private static LevelEntry SceneOfLevel (int level)
	{
		LevelEntry found = null;
		foreach (LevelEntry entry in Table) {
			if (entry.firstLevel >= 0 && entry.firstLevel <= level && (found == null || entry.firstLevel > found.firstLevel)) {
				found = entry;
			}
		}
		return found;
	}

	#endregion

	#region Progress

	public static void SetCurrentStage (string stage)
	{
		sCurrentStage = stage;
	}

	/// <summary>
	/// Also raises the chapters reached when the level lies in a later chapter.
	/// </summary>
	public static void SetCurrentLevel (int level)
	{
		iCurrentLevel = level;
		int chapter = Chapters ().IndexOf (SceneOfLevel (level)) + 1;
		if (chapter > iFurtestChapter) {
			iFurtestChapter = chapter;
		}
	}

	/// <summary>
	/// First level of a chapter, counted from 0 as the load menu does.
	/// </summary>
	public static int GetLevelByChapter (int chapter)
	{
		return Chapters () [chapter].firstLevel;
	}

	public static int GetFurtestGameScene ()
	{
		return iFurtestChapter;
	}

	public static int GetSceneIndex ()
	{
		return SceneManager.GetActiveScene ().buildIndex;
	}

	/// <summary>
	/// The progress as "level/chapters reached/master/music/sfx/" followed by the nine collectables,
	/// e.g. "20/3/10/8/10/1/0/0/0/0/0/0/0/0/": at most about 35 bytes, within the 64 the cloud
	/// file is read back with.
	/// </summary>
	public static string GetData ()
	{
		return iCurrentLevel + "/" + iFurtestChapter + "/" + audioMaster.iMasterVolume + "/" + audioMaster.iMusicVolume + "/" + audioMaster.iSFXVolume + "/" + gamificationCTRL.CollectablesCTRL.GetData ();
	}

	/// <summary>
	/// Reads what GetData wrote; a string with fewer values (an empty file) keeps the current ones.
	/// </summary>
	public static void SetData (string data)
	{
		string[] values = data.Split ('/');
		if (values.Length < 14) {
			return;
		}
		iCurrentLevel = int.Parse (values [0]);
		iFurtestChapter = int.Parse (values [1]);
		audioMaster.SetVolumes (int.Parse (values [2]), int.Parse (values [3]), int.Parse (values [4]));
		bool[] collected = new bool[9];
		for (int i = 0; i < collected.Length; i++) {
			collected [i] = values [5 + i] == "1";
		}
		gamificationCTRL.CollectablesCTRL.SetData (collected);
	}

	#endregion

	#region Scene loading

	/// <summary>
	/// Goes through the loading screen to the current level's scene, or to its comic first when the
	/// level is the first one of a scene that has a comic.
	/// </summary>
	public static void LoadGame ()
	{
		LevelEntry scene = SceneOfLevel (iCurrentLevel);
		if (scene.comic != null && scene.firstLevel == iCurrentLevel) {
			Load (scene.comic, true);
		} else {
			Load (scene.name, false);
		}
	}

	/// <summary>
	/// Goes through the loading screen to the current level's scene, without its comic.
	/// </summary>
	public static void LoadLevelAfterComic ()
	{
		Load (SceneOfLevel (iCurrentLevel).name, false);
	}

	/// <summary>
	/// Loads the active scene again at once; GameControl then places the characters at the
	/// current level's checkpoint.
	/// </summary>
	public static void ReloadLevelWithoutLoading ()
	{
		SceneManager.LoadScene (SceneManager.GetActiveScene ().buildIndex);
	}

	public static void SetSecretLevel ()
	{
		iCurrentLevel = Table.Find (entry => entry.role == "secret").firstLevel;
		LoadGame ();
	}

	/// <summary>
	/// The secret level and the demo end on the same credits scene.
	/// </summary>
	public static void LoadCreditsSecretLevel ()
	{
		Load (Table.Find (entry => entry.role == "credits").name, false);
	}

	public static void LoadCreditsDemo ()
	{
		Load (Table.Find (entry => entry.role == "credits").name, false);
	}

	/// <summary>
	/// Hides the pause menu and opens the loading scene (build index 1), which loads the scene.
	/// </summary>
	private static void Load (string scene, bool comic)
	{
		LoadingScreen.sLevelToLoad = scene;
		LoadingScreen.LoadComic = comic;
		if (instance && instance.MenuCTRL) {
			foreach (SubMenuControl subMenu in instance.MenuCTRL.arrSubMenus) {
				subMenu.gameObject.SetActive (false);
			}
			instance.MenuCTRL.SetInactive ();
		}
		SceneManager.LoadScene (1);
	}

	#endregion
}
