/*
 * Picks and plays character sound effects. PlaySFX turns an integer event type into a footstep,
 * landing, crawl, climb, stair or door sound. It chooses the clip array from the surface passed
 * in, or from the zone, rope and stair state read through CharCTRL. Every choice ends in
 * PlaySound, which shares two AudioSources between all sounds. Start caches whether the level is a
 * jungle level, and that flag decides which climb and kick-landing branches apply; until Start
 * runs it reads false.
 */
using UnityEngine;

[AddComponentMenu("GarvaRen/Audio/Audio Character")]
public class AudioCharacterControl : MonoBehaviour
{
	[Space]
	[Header("SFX SYSTEM")]
	public CharacterControl CharCTRL;

	[Space]
	public AudioSource Source;

	public AudioSource SourceBackup;

	/// <summary>
	/// A clip array must hold at least one clip whenever its branch is reached, because
	/// Random.Range(0, 0) returns 0 and indexing an empty array then throws.
	/// </summary>
	[Space]
	public AudioClip[] FS_Grass;

	public AudioClip[] FS_Concrete;

	public AudioClip[] FS_Wood;

	public AudioClip[] FS_WoodenFloor;

	public AudioClip[] FS_Steel;

	public AudioClip[] FS_GrassCrawl;

	public AudioClip[] FS_ConcreteCrawl;

	public AudioClip[] FS_WoodenFloorCrawl;

	public AudioClip[] FS_GrassWet;

	public AudioClip[] FS_Shuffle;

	public AudioClip[] Landing_Grass;

	public AudioClip[] Landing_Concrete;

	public AudioClip[] Landing_Wood;

	public AudioClip[] Landing_Steel;

	[Space]
	[Header("- Jungle Only -")]
	public AudioClip[] Climb_Liana;

	public AudioClip[] Climb_Tree;

	public AudioClip[] Kicks;

	public AudioClip[] KickLanding;

	[Space]
	[Header("- Urban Only -")]
	public AudioClip[] Ladder;

	public AudioClip[] Rope;

	public AudioClip[] Pipe;

	public AudioClip[] ThrowLanding;

	[Space]
	[Header("- Tent Only -")]
	public AudioClip BashDoor;

	/// <summary>
	/// Cached once in Start and not read again from the game controller afterwards.
	/// </summary>
	private bool _isJungleLevel;

	private void Start()
	{
		_isJungleLevel = ControlCenter.gameCTRL.IsJungleLevel();
	}

	/// <summary>
	/// Type codes handled: 0 footstep, 1 landing, 2 crawl, 3 climb, 4 stair step, 6 door bash; any
	/// other value plays nothing.
	/// </summary>
	public void PlaySFX(SurfaceType.Surfaces surface, int type)
	{
		if (type.Equals(0))
		{
			PlayFootstep(surface);
		}
		else if (type.Equals(1))
		{
			PlayLanding(surface);
		}
		else if (type.Equals(2))
		{
			PlayCrawling(surface);
		}
		else if (_isJungleLevel)
		{
			if (type.Equals(3))
			{
				if (CharCTRL.GetZoneState().Equals(ZoneControl.Zone.Tree))
				{
					PlaySound(Climb_Tree[Random.Range(0, Climb_Tree.Length)]);
				}
				else
				{
					PlaySound(Climb_Liana[Random.Range(0, Climb_Liana.Length)]);
				}
			}
		}
		else if (type.Equals(3))
		{
			// Urban climbing: the pool zone gives ladder clips. Otherwise a rope assigned to the
			// character by the rope actions gives rope clips when iPoints exceeds 3 and pipe clips
			// at 3 or fewer. With no rope assigned, rope clips are used.
			if (CharCTRL.GetZoneState().Equals(ZoneControl.Zone.Pool))
			{
				PlaySound(Ladder[Random.Range(0, Ladder.Length)]);
			}
			else if (CharCTRL.rope != null)
			{
				if (CharCTRL.rope.iPoints > 3)
				{
					PlaySound(Rope[Random.Range(0, Rope.Length)]);
				}
				else
				{
					PlaySound(Pipe[Random.Range(0, Pipe.Length)]);
				}
			}
			else
			{
				PlaySound(Rope[Random.Range(0, Rope.Length)]);
			}
		}
		else if (type.Equals(4))
		{
			// The steel flag is set by the stair actions from their IsSteel field; any other stair
			// counts as wooden floor.
			if (CharCTRL.IsOnSteelStair())
			{
				PlayFootstep(SurfaceType.Surfaces.Steel);
			}
			else
			{
				PlayFootstep(SurfaceType.Surfaces.Woodenfloor);
			}
		}
		else if (type.Equals(6))
		{
			PlaySound(BashDoor);
		}
	}

	private void PlaySound(AudioClip c)
	{
		// The primary source is preferred. When it is busy, the backup is restarted with the new
		// clip and cuts off whatever it was playing, so at most two sounds overlap.
		if (!Source.isPlaying)
		{
			Source.clip = c;
			Source.Play();
		}
		else
		{
			SourceBackup.clip = c;
			SourceBackup.Play();
		}
	}

	private void PlayFootstep(SurfaceType.Surfaces surface)
	{
		// Surfaces without a case, such as WoodWet, play no footstep.
		switch (surface)
		{
		case SurfaceType.Surfaces.Grass:
			PlaySound(FS_Grass[Random.Range(0, FS_Grass.Length)]);
			break;
		case SurfaceType.Surfaces.Concreet:
		case SurfaceType.Surfaces.Stone:
			PlaySound(FS_Concrete[Random.Range(0, FS_Concrete.Length)]);
			break;
		case SurfaceType.Surfaces.Wood:
			PlaySound(FS_Wood[Random.Range(0, FS_Wood.Length)]);
			break;
		case SurfaceType.Surfaces.Woodenfloor:
			PlaySound(FS_WoodenFloor[Random.Range(0, FS_WoodenFloor.Length)]);
			break;
		case SurfaceType.Surfaces.Steel:
			PlaySound(FS_Steel[Random.Range(0, FS_Steel.Length)]);
			break;
		case SurfaceType.Surfaces.GrassWet:
			PlaySound(FS_GrassWet[Random.Range(0, FS_GrassWet.Length)]);
			break;
		case SurfaceType.Surfaces.Liana:
		case SurfaceType.Surfaces.Cables:
			PlaySound(FS_Shuffle[Random.Range(0, FS_Shuffle.Length)]);
			break;
		}
	}

	private void PlayLanding(SurfaceType.Surfaces surface)
	{
		// GrassWet shares the grass landings, and both wooden surfaces plus WoodWet share the wood
		// landings; Liana, Cables and other surfaces play nothing.
		switch (surface)
		{
		case SurfaceType.Surfaces.Grass:
		case SurfaceType.Surfaces.GrassWet:
			PlaySound(Landing_Grass[Random.Range(0, Landing_Grass.Length)]);
			break;
		case SurfaceType.Surfaces.Concreet:
		case SurfaceType.Surfaces.Stone:
			PlaySound(Landing_Concrete[Random.Range(0, Landing_Concrete.Length)]);
			break;
		case SurfaceType.Surfaces.Wood:
		case SurfaceType.Surfaces.Woodenfloor:
		case SurfaceType.Surfaces.WoodWet:
			PlaySound(Landing_Wood[Random.Range(0, Landing_Wood.Length)]);
			break;
		case SurfaceType.Surfaces.Steel:
			PlaySound(Landing_Steel[Random.Range(0, Landing_Steel.Length)]);
			break;
		}
	}

	private void PlayCrawling(SurfaceType.Surfaces surface)
	{
		// Only grass, concrete/stone and wood surfaces have crawl clips; steel and the rest stay
		// silent.
		switch (surface)
		{
		case SurfaceType.Surfaces.Grass:
		case SurfaceType.Surfaces.GrassWet:
			PlaySound(FS_GrassCrawl[Random.Range(0, FS_GrassCrawl.Length)]);
			break;
		case SurfaceType.Surfaces.Concreet:
		case SurfaceType.Surfaces.Stone:
			PlaySound(FS_ConcreteCrawl[Random.Range(0, FS_ConcreteCrawl.Length)]);
			break;
		case SurfaceType.Surfaces.Wood:
		case SurfaceType.Surfaces.Woodenfloor:
			PlaySound(FS_WoodenFloorCrawl[Random.Range(0, FS_WoodenFloorCrawl.Length)]);
			break;
		}
	}

	public void PlayKick()
	{
		PlaySound(Kicks[Random.Range(0, Kicks.Length)]);
	}

	public void PlayKickLanding()
	{
		// Jungle levels use KickLanding; elsewhere only the character whose Name value is 0 plays
		// a throw landing, and other characters play nothing.
		if (_isJungleLevel)
		{
			PlaySound(KickLanding[Random.Range(0, KickLanding.Length)]);
		}
		else if ((int)CharCTRL.Name == 0)
		{
			// Random.Range's upper bound is exclusive, so ThrowLanding is read as three pairs:
			// indices 0–1 for wood, 4–5 for steel, 2–3 for any other surface. The array therefore
			// needs at least six clips.
			switch (CharCTRL.GetSurface())
			{
			case SurfaceType.Surfaces.Wood:
			case SurfaceType.Surfaces.Woodenfloor:
				PlaySound(ThrowLanding[Random.Range(0, 2)]);
				break;
			case SurfaceType.Surfaces.Steel:
				PlaySound(ThrowLanding[Random.Range(4, 6)]);
				break;
			default:
				PlaySound(ThrowLanding[Random.Range(2, 4)]);
				break;
			}
		}
	}
}
