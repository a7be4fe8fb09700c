/*
 * Serializable pairing of an action component with its mirror flag.
 */
using System;

[Serializable]
public class Action
{
	public ActionControl action;

	public bool mirror;
}
