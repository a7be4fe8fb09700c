/*
 * Base for objects a character can act on: callers test CheckIfPossible and then call
 * PerformAction, and subclasses override both and use bCanInteract as a busy flag.
 */
using UnityEngine;

using GarvaRen;

[AddComponentMenu("GarvaRen/Object/Object Control")]
public class ObjectControl : MonoBehaviour
{
	[HeaderAttribute ("Info")]
	//Info-----------------------------------------
	public Transform transSELF;
	/// <summary>
	/// Subclasses clear this while an action runs.
	/// </summary>
	protected bool bCanInteract = true;

	//Public method(s)
	public virtual bool CheckIfPossible(CharacterControl c , int dir)
	{
		Debug.Log("no check for possible");
		// A plain object refuses every interaction.
		return false;
	}

	public virtual void PerformAction(CharacterControl c , int dir)
	{
		Debug.Log("no action");
	}

	public bool CanInteract()
	{
		return bCanInteract;
	}
}
