/*
 * Serializable pair linking a combo number to the clip AudioComboControl plays for it.
 */
using System;
using UnityEngine;

[Serializable]
public class AudioCombo
{
	public int comboNr;

	public AudioClip comboClip;
}
