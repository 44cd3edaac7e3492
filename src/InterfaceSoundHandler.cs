/*
 * Plays FMOD one-shot interface sounds, with one public method per sound. Each method fires the
 * event path stored in its matching string field, and the EventRef attribute lets those paths be
 * picked in the inspector. The methods are public, parameterless and return void, so they can be
 * bound to UnityEvents or called from game code. Each call starts an independent instance that
 * plays to completion, and no handle is kept, so a playing sound cannot be stopped from here.
 */
using UnityEngine;
using FMODUnity;
public class InterfaceSoundHandler : MonoBehaviour{


	/// <summary>
	/// Each string field holds an FMOD event path, and the Play method with the matching name sends
	/// it to RuntimeManager.
	/// </summary>
	[EventRef]
	public string disconnectSound;
	[EventRef]
	public string youPlacedMarkerSound;
	[EventRef]
	public string otherPlacedMarkerSound;
	[EventRef]
	public string removeMarkerSound;
	[EventRef]
	public string teamMateDownedSound;
	[EventRef]
	public string teamMateRevivedSound;
	[EventRef]
	public string youLoseSound;
	[EventRef]
	public string youWinSound;
	[EventRef]
	public string inventoryDropSound;
	[EventRef]
	public string equipArmorSound;
	[EventRef]
	public string equipAttachmentSound;
	[EventRef]
	public string equipWeaponSound;
	[EventRef]
	public string inventoryPickUpSound;
	[EventRef]
	public string inventoryPutDownSound;
	[EventRef]
	public string joinMatchSound;
	[EventRef]
	public string menuBlipSound;
	[EventRef]
	public string menuBloopSound;

	[EventRef]
	public string reloadUISound;


	/// <summary>
	/// Every Play method works the same way: PlayOneShot creates the event at transform.position. A
	/// 3D-attenuated event therefore depends on where this object sits relative to the listener.
	/// </summary>
	public void PlayDisconnectSound()
	{
		RuntimeManager.PlayOneShot(disconnectSound, transform.position);
	}
	public void PlayYourMarkerSound()
	{
		RuntimeManager.PlayOneShot(youPlacedMarkerSound, transform.position);
	}
	public void PlayOtherMarkerSound()
	{
		RuntimeManager.PlayOneShot(otherPlacedMarkerSound, transform.position);
	}
	public void PlayRemoveMarkerSound()
	{
		RuntimeManager.PlayOneShot(removeMarkerSound, transform.position);
	}
	public void PlayTeamMateDownSound()
	{
		RuntimeManager.PlayOneShot(teamMateDownedSound, transform.position);
	}
	public void PlayTeamMateRevivedSound()
	{
		RuntimeManager.PlayOneShot(teamMateRevivedSound, transform.position);
	}
	public void PlayYouLoseSound()
	{
		RuntimeManager.PlayOneShot(youLoseSound, transform.position);
	}
	public void PlayYouWinSound()
	{
		RuntimeManager.PlayOneShot(youWinSound, transform.position);
	}
	public void PlayInventoryDropSound()
	{
		RuntimeManager.PlayOneShot(inventoryDropSound, transform.position);
	}
	public void PlayEquipArmorSound()
	{
		RuntimeManager.PlayOneShot(equipArmorSound, transform.position);
	}
	public void PlayEquipAttachmentSound()
	{
		RuntimeManager.PlayOneShot(equipAttachmentSound, transform.position);
	}
	public void PlayEquipWeaponSound()
	{
		RuntimeManager.PlayOneShot(equipWeaponSound, transform.position);
	}
	public void PlayInventoryPickUpSound()
	{
		RuntimeManager.PlayOneShot(inventoryPickUpSound, transform.position);
	}
	public void PlayInventoryPutDownSound()
	{
		RuntimeManager.PlayOneShot(inventoryPutDownSound, transform.position);
	}
	public void PlayJoinMatchSound()
	{
		RuntimeManager.PlayOneShot(joinMatchSound, transform.position);
	}
	public void PlayMenuBlipSound()
	{
		RuntimeManager.PlayOneShot(menuBlipSound, transform.position);
	}
	public void PlayMenuBloopSound()
	{
		RuntimeManager.PlayOneShot(menuBloopSound, transform.position);
	}

	/// <summary>
	/// Like the other methods, this reads transform.position at call time, so moving the object
	/// changes where the sound is placed.
	/// </summary>
	public void PlayReloadUISound()
	{
		RuntimeManager.PlayOneShot(reloadUISound, transform.position);
	}
}
