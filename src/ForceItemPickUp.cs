/*
 * On start, spawns a copy of the first weapon prefab and gives it to this object's
 * InteractionHandler to pick up.
 */
using UnityEngine;

public class ForceItemPickUp : MonoBehaviour
{
	public GameObject weapon1;
	public GameObject weapon2;
	public GameObject weapon3;
	// Use this for initialization
	void Start()
	{
		InteractionHandler inter = GetComponent<InteractionHandler>();
		GameObject gun = Instantiate(weapon1);
		inter.PickUp(gun.GetComponent<Pickup>(), false, Pickup.EquipSlots.None, -1);
	}
}
