using UnityEngine;

/// <summary>
/// Spooner's step up onto a ledge in the urban levels: the same move with its own animation.
/// </summary>
[AddComponentMenu("GarvaRen/Action/One Up Urban")]
public class OneUpUrbanAction : OneUpAction
{
	protected override int SpecialType
	{
		get { return 38; }
	}
}
