/*
 * A switch any character can flip while it is not busy. It opens or closes the linked door, swaps
 * the mesh and sound, and ignores further flips for 0.5 s.
 */
using UnityEngine;
using System.Collections;

using GarvaRen;

[AddComponentMenu("GarvaRen/Object/Static/Toggle Switch Control")]
public class ToggleSwitchControl : ObjectControl
{
	public bool IsOn = false;

	public MeshFilter Meshfilter;
	public Mesh		OffMesh;
	private Mesh 	_OnMesh;

	public DoorControl Door;

	public AudioSource OnSound;
	public AudioSource OffSound;

	void Start()
	{
		// The mesh set in the scene is taken as the on mesh.
		_OnMesh = Meshfilter.mesh;

		// Starting on tells the door so at load; starting off only shows the off mesh and leaves
		// the door as it is.
		if(IsOn)
			Door.SetDoor(IsOn, false);
		else
			Meshfilter.mesh = OffMesh;
	}


	public override bool CheckIfPossible(CharacterControl c , int dir)
	{
		return bCanInteract;	
	}
	
	public override void PerformAction(CharacterControl c , int dir)
	{
		StartCoroutine(Action(c,dir));
	}
	
	IEnumerator Action(CharacterControl c,int dir)
	{
		bCanInteract = false;

		IsOn = !IsOn;

		Door.SetDoor(IsOn, true);

		if(IsOn)
		{
			OnSound.Play();
			Meshfilter.mesh = _OnMesh;
		}
		else
		{
			OffSound.Play();
			Meshfilter.mesh = OffMesh;
		}
		
		yield return new WaitForSeconds(0.5f);

		bCanInteract = true;
	}

	void OnDrawGizmosSelected()
	{
		if(Door)
		{
			Gizmos.color = Color.red;
			Gizmos.DrawLine(transSELF.position,Door.transSELF.position);
			Gizmos.DrawWireCube(Door.transSELF.position,Vector3.one);
		}
	}
}
