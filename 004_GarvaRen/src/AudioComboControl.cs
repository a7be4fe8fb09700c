/*
 * Plays the clip mapped to a combo number on one AudioSource, searching the jungle or urban table
 * according to a flag cached in Start. Start also publishes the static _instance, which is null
 * until then.
 */
using System;
using UnityEngine;

public sealed class AudioComboControl : MonoBehaviour
{
	public static AudioComboControl _instance;

	public AudioSource AudioCombo;

	[Header("Combo Clips")]
	public AudioCombo[] CombosJungle;

	public AudioCombo[] CombosUrban;

	private bool _isJungleLevel;

	private void Start()
	{
		_instance = this;
		_isJungleLevel = ControlCenter.gameCTRL.IsJungleLevel();
	}

	/// <summary>
	/// The first entry whose comboNr matches wins and the method returns at once. If the active
	/// table has no match, a warning is logged and nothing plays.
	/// </summary>
	public void PlayComboSound(int combo)
	{
		if (_isJungleLevel)
		{
			for (int i = 0; i < CombosJungle.Length; i++)
			{
				if (CombosJungle[i].comboNr.Equals(combo))
				{
					AudioCombo.clip = CombosJungle[i].comboClip;
					AudioCombo.Play();
					return;
				}
			}
		}
		else
		{
			for (int j = 0; j < CombosUrban.Length; j++)
			{
				if (CombosUrban[j].comboNr.Equals(combo))
				{
					AudioCombo.clip = CombosUrban[j].comboClip;
					AudioCombo.Play();
					return;
				}
			}
		}
		Debug.LogWarning("Combo " + combo + " could not be found.");
	}
}
