using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// The master, music and effects volumes, in steps of 0 to 10. The sliders show them as 0 to 1;
/// they reach the sound through the mixer's exposed MasterVolume, MusicVolume and SFXVolume.
/// </summary>
[AddComponentMenu("GarvaRen/Audio/Audio Master Control")]
public class AudioMasterControl : MonoBehaviour
{
	const int STEPS = 10;

	public AudioMixer mixer;

	public int iMasterVolume = STEPS;
	public int iMusicVolume = STEPS;
	public int iSFXVolume = STEPS;

	void Awake ()
	{
		ControlCenter.audioMaster = this;
	}

	void Start ()
	{
		Apply ();
	}

	public void AddMasterVolume (int step)
	{
		SetVolumes (iMasterVolume + step, iMusicVolume, iSFXVolume);
	}

	public void AddMusicVolume (int step)
	{
		SetVolumes (iMasterVolume, iMusicVolume + step, iSFXVolume);
	}

	public void AddSFXVolume (int step)
	{
		SetVolumes (iMasterVolume, iMusicVolume, iSFXVolume + step);
	}

	public float GetMasterVolumeFloat ()
	{
		return iMasterVolume / (float)STEPS;
	}

	public float GetMusicVolumeFloat ()
	{
		return iMusicVolume / (float)STEPS;
	}

	public float GetSFXVolumeFloat ()
	{
		return iSFXVolume / (float)STEPS;
	}

	/// <summary>
	/// Clamps each volume to 0 to 10 steps and applies them.
	/// </summary>
	public void SetVolumes (int master, int music, int sfx)
	{
		iMasterVolume = Mathf.Clamp (master, 0, STEPS);
		iMusicVolume = Mathf.Clamp (music, 0, STEPS);
		iSFXVolume = Mathf.Clamp (sfx, 0, STEPS);
		Apply ();
	}

	/// <summary>
	/// The mixer takes decibels: full volume is 0 dB, silence -80 dB.
	/// </summary>
	void Apply ()
	{
		if (mixer) {
			mixer.SetFloat ("MasterVolume", ToDecibel (GetMasterVolumeFloat ()));
			mixer.SetFloat ("MusicVolume", ToDecibel (GetMusicVolumeFloat ()));
			mixer.SetFloat ("SFXVolume", ToDecibel (GetSFXVolumeFloat ()));
		}
	}

	static float ToDecibel (float volume)
	{
		return volume > 0f ? 20f * Mathf.Log10 (volume) : -80f;
	}
}
