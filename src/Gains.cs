/*
 * Counts lifts made while the player has control; once the count passes 50, it swaps to the
 * alternate body, strengthens melee hits, hides torso gear and notifies the network player in
 * online matches.
 */
using Landfall.Network;
using UnityEngine;

public class Gains : MonoBehaviour
{
	public int numberOfLifts;
	public bool hasGains;
	public GameObject defaultBody;
	public GameObject newBody;

	Player m_player;
	HasControl hasControl;
	void Start()
	{
		m_player = GetComponent<Player>();
		hasControl = GetComponent<HasControl>();
	}

	public void AddLift()
	{
		if (!this.hasControl || !this.hasControl.hasControl)
		{
			return;
		}
		// After the count passes 50, further calls return here, so GetRipt runs only on the 51st
		// counted lift.
		if (this.numberOfLifts > 50)
		{
			return;
		}
		this.numberOfLifts++;
		if (this.numberOfLifts > 50)
		{
			GetRipt();
		}
	}

	public void GetRipt()
	{
		this.hasGains = true;
		this.defaultBody.SetActive(false);
		this.newBody.SetActive(true);

		if(m_player == Player.localPlayer)
			GameObjectExtensions.SetLayerRecursively(newBody, 13, -1);

		foreach(var melee in GetComponentsInChildren<MeleeWeapon>())
		{
			melee.damageOnHit = 150f;
			melee.forceOnHit = 2000f;
		}

		CharacterGearHandler gearHandler = GetComponent<CharacterGearHandler>();
		var torso = gearHandler.GetGearInstance(Gear.GearType.TORSO);
		if (torso != null)
			torso.SetObjectsActive(false);

		if(PhotonServerConnector.IsNetworkMatch)
			this.GetComponent<Landfall.Network.NetworkPlayer>().GetRiptDawg();
	}
}
