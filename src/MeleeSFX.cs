/*
 * Plays one-shot FMOD events for a melee weapon: a swing, a hit, and a wall hit chosen by surface
 * material ID. The event paths are set in the inspector.
 */
using UnityEngine;

public class MeleeSFX : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	public void PlaySwingSound()
	{
		FMODUnity.RuntimeManager.PlayOneShot(this.swingSound, this.transform.position);
	}

	/// <summary>
	/// A hitmark adds the hitOther event at the world origin on top of the hit sound at this
	/// object.
	/// </summary>
	public void PlayHitSound(bool hitmark)
	{
		if (hitmark)
		{
			FMODUnity.RuntimeManager.PlayOneShot(this.hitOther, new Vector3(0f, 0f, 0f));
		}
		FMODUnity.RuntimeManager.PlayOneShot(this.hitSound, this.transform.position);
	}

	/// <summary>
	/// IDs 0 to 6 map to Ground, Stone, Wood, Metal, Meat, Water and Asphalt; any other ID plays
	/// nothing.
	/// </summary>
	public void PlayHitWallSound(int materialID)
	{
		switch (materialID)
		{
		case 0:
			FMODUnity.RuntimeManager.PlayOneShot(this.Ground, this.transform.position);
			break;
		case 1:
			FMODUnity.RuntimeManager.PlayOneShot(this.Stone, this.transform.position);
			break;
		case 2:
			FMODUnity.RuntimeManager.PlayOneShot(this.Wood, this.transform.position);
			break;
		case 3:
			FMODUnity.RuntimeManager.PlayOneShot(this.Metal, this.transform.position);
			break;
		case 4:
			FMODUnity.RuntimeManager.PlayOneShot(this.Meat, this.transform.position);
			break;
		case 5:
			FMODUnity.RuntimeManager.PlayOneShot(this.Water, this.transform.position);
			break;
		case 6:
			FMODUnity.RuntimeManager.PlayOneShot(this.Asphalt, this.transform.position);
			break;
		}
	}

	[FMODUnity.EventRef]
	public string swingSound;
	[FMODUnity.EventRef]
	public string hitSound;
	[FMODUnity.EventRef]
	public string Ground;
	[FMODUnity.EventRef]
	public string Stone;
	[FMODUnity.EventRef]
	public string Wood;
	[FMODUnity.EventRef]
	public string Metal;
	[FMODUnity.EventRef]
	public string Meat;
	[FMODUnity.EventRef]
	public string Water;
	[FMODUnity.EventRef]
	public string Asphalt;
	[FMODUnity.EventRef]
	public string hitOther;
}
