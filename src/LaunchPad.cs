/*
 * Launches a player who touches the pad along the pad's forward direction, scaled by multiplier.
 * The check runs on first contact and again on every frame of contact.
 */
using UnityEngine;

public class LaunchPad : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnCollisionStay(Collision collision)
	{
		this.Collide(collision);
	}

	private void OnCollisionEnter(Collision collision)
	{
		this.Collide(collision);
	}

	/// <summary>
	/// A launch needs all of these: a rigidbody on the other body, an AnimationHandler on its root
	/// whose HasControl reports control, and a disabled Skydiving component.
	/// </summary>
	private void Collide(Collision collision)
	{
		if (!collision.rigidbody)
		{
			return;
		}
		AnimationHandler animationHandler = collision.transform.root.GetComponent<AnimationHandler>();
		if (!animationHandler)
		{
			return;
		}
		if (!animationHandler.GetComponent<HasControl>().hasControl)
		{
			return;
		}
		Skydiving skydiving = animationHandler.GetComponent<Skydiving>();
		if (!skydiving.enabled)
		{
			// Bodies with drag below 6.5 are ignored. A launch also drops all of the local
			// player's items and calls YaBoyMileyCyrus.ammo and nextGun.
			if (collision.rigidbody.drag < 6.5f)
			{
				return;
			}
			skydiving.NetworkLaunch(base.transform.forward * this.multiplier);
			Player.localPlayer.m_inventory.DropAllItems();
			YaBoyMileyCyrus.ammo();
			YaBoyMileyCyrus.nextGun();
		}
	}

	public float multiplier = 2f;
}
