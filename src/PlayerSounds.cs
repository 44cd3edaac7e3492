/*
 * Plays FMOD one-shot events for a player. Jump and land sounds play at the child camera's
 * position. Footsteps play at the given point, with the event picked by a ground material ID from
 * 0 to 6; any other ID plays nothing.
 */
using FMODUnity;
using UnityEngine;
public class PlayerSounds : MonoBehaviour
{
	private PlayerCamera soundPos;

	[EventRef]
	public string jumpSound;

	[EventRef]
	public string landSound;

	[EventRef]
	public string stepGround;

	[EventRef]
	public string stepStone;

	[EventRef]
	public string stepWood;

	[EventRef]
	public string stepMetal;

	[EventRef]
	public string stepMeat;

	[EventRef]
	public string stepWater;

	[EventRef]
	public string stepAsphalt;

	private void Start()
	{
		soundPos = GetComponentInChildren<PlayerCamera>(true);
	}

	public void Jump()
	{
		RuntimeManager.PlayOneShot(jumpSound, soundPos.transform.position);
	}

	public void Land()
	{
		RuntimeManager.PlayOneShot(landSound, soundPos.transform.position);
	}

	public void Footstep(int hitMaterialID, Vector3 playPosition)
	{
		switch (hitMaterialID)
		{
		case 0:
			RuntimeManager.PlayOneShot(stepGround, playPosition);
			break;
		case 1:
			RuntimeManager.PlayOneShot(stepStone, playPosition);
			break;
		case 2:
			RuntimeManager.PlayOneShot(stepWood, playPosition);
			break;
		case 3:
			RuntimeManager.PlayOneShot(stepMetal, playPosition);
			break;
		case 4:
			RuntimeManager.PlayOneShot(stepMeat, playPosition);
			break;
		case 5:
			RuntimeManager.PlayOneShot(stepWater, playPosition);
			break;
		case 6:
			RuntimeManager.PlayOneShot(stepAsphalt, playPosition);
			break;
		}
	}
}
