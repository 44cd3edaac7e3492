/*
 * Runs a timed heal as a coroutine that cancels if the hip moves too much, then uses up the item.
 * It then adds health locally or, in network matches, asks the network player to heal and waits
 * for NetworkHealed. Movement is counted in LateUpdate only after progress passes 0.1, and it
 * decays each physics step.
 */
using System.Collections;
using System.Collections.Generic;
using Landfall.Network;
using UnityEngine;

public class Healing : MonoBehaviour
{
	public bool isHealing;

    public float progress;
    private float movementAmount;
	private Vector3 LastPos;
    Transform hip;
	
	ProgressBar progressBar;
	
	PlayerDeath playerDeath;
	Player player;
	
	Landfall.Network.NetworkPlayer m_NetworkPlayer;
	void Start()
    {
		this.playerDeath = GetComponent<PlayerDeath>();
        this.hip = GetComponentInChildren<Hip>().transform;
		InventoryUI instance = InventoryUI.instance;
		if (instance)
		{
			this.progressBar = instance.GetComponentInChildren<ProgressBar>();
		}
		this.player = GetComponent<Player>();
		this.m_NetworkPlayer = GetComponent<Landfall.Network.NetworkPlayer>();
    }

	private void LateUpdate()
	{
		if(this.progress > 0.1f)
		{
			this.movementAmount += Vector3.Distance(this.hip.position, this.LastPos);
		}
		this.LastPos = this.hip.position;
	}

    private void FixedUpdate()
    {
        this.movementAmount *= 0.8f;
	}

	public void StartHealing(float healingAmount, float healingTime, Pickup p = null)
	{
		if (this.isHealing)
		{
			return;
		}
		this.movementAmount = 0f;
		base.StartCoroutine(this.Heal(healingAmount, healingTime, p));
	}

	IEnumerator Heal(float healingAmount, float healingTime, Pickup p = null)
	{
		if (this.isHealing)
		{
			yield break;
		}
		float t = 0f;
		this.isHealing = true;
		while (t < healingTime && this.isHealing)
		{
			// If one frame's movement d is added per physics step, the 0.8 decay keeps the total
			// near 5·d at most, so steady motion above roughly 0.024 per step cancels the heal.
			if (this.movementAmount > 0.12f)
			{
				this.progressBar.StopAllProgress("Canceled");
				yield break;
			}
			t += Time.deltaTime;
			this.progress = t / healingTime;
			yield return null;
		}
		if (p)
		{
			this.player.m_inventory.RemoveItem(p.m_itemIndex, 1, Pickup.EquipSlots.None);
			InventoryUI.RepaintInventory();
		}

		if(PhotonServerConnector.IsNetworkMatch)
		{
			// In network matches, isHealing and progress stay set until NetworkHealed clears them.
			m_NetworkPlayer.RequestHeal(p.m_itemIndex);
			
			yield break;
		}
		
		this.isHealing = false;
		this.playerDeath.AssignNewHealth(this.playerDeath.health + healingAmount);
		this.progress = 0f;

		this.progressBar.StopAllProgress("Done!");
	}

	public void NetworkHealed()
	{
		this.isHealing = false;
		this.progress = 0f;
	}
}
