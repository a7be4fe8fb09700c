/*
 * Holds two Inspector-set lists of actions, each with its mirror flag.
 */
using System;
using UnityEngine;

[AddComponentMenu("GarvaRen/Action/Trigger Control")]
public class TriggerControl : MonoBehaviour
{
	public Action[] arrTriggers;

	public Action[] arrCombos;
}
