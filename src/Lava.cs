/*
 * Places a lava plane below the lowest ground under it, then raises it steadily and hurts the
 * local player once their torso is below its surface. A coroutine spreads the ground survey over
 * several frames. It sets hasPosition when done, and Update does nothing until then.
 */
using System.Collections;
using UnityEngine;

public class Lava : MonoBehaviour
{
	private void Start()
	{
		base.StartCoroutine(this.FindLowestPosition());
	}

	private IEnumerator FindLowestPosition()
	{
		int raycastsThisFrame = 0;
		float lowestPoint = float.PositiveInfinity;
		int collumns = 16;
		// Both counters are decremented before use, so each runs from 15 to -16. That gives a 32
		// by 32 grid of 1024 rays spaced 4 units apart.
		while (collumns > -16)
		{
			collumns--;
			int rows = 16;
			while (rows > -16)
			{
				rows--;
				raycastsThisFrame++;
				RaycastHit hit;
				// Rays start 2000 units above the lava and reach 5000 units down, so ground up to
				// 3000 units below the lava is found.
				Physics.Raycast(new Ray(base.transform.position + Vector3.up * 2000f + Vector3.right * (float)collumns * 4f + Vector3.forward * (float)rows * 4f, Vector3.down), out hit, 5000f);
				if (hit.transform)
				{
					if (hit.point.y < lowestPoint)
					{
						lowestPoint = hit.point.y;
					}
					Debug.DrawLine(base.transform.position + Vector3.up * 2000f + Vector3.right * (float)collumns * 4f + Vector3.forward * (float)rows * 4f, hit.point, Color.red, 5f);
				}
				// After 501 rays the coroutine yields for a frame, so the 1024 rays are spread
				// over three frames.
				if (raycastsThisFrame > 500)
				{
					raycastsThisFrame = 0;
					yield return null;
				}
			}
		}
		// If no ray hit anything, 90 is used as the lowest point.
		if (lowestPoint == float.PositiveInfinity)
		{
			lowestPoint = 90f;
		}
		// The lava starts 20 units below the lowest hit. For example, a lowest hit at y 12 places
		// it at y -8.
		base.transform.position = new Vector3(base.transform.position.x, lowestPoint - 20f, base.transform.position.z);
		this.hasPosition = true;
		yield break;
	}

	private void Update()
	{
		if (!this.hasPosition)
		{
			return;
		}
		this.counter += Time.deltaTime;
		base.transform.position += Vector3.up * this.velocity * Time.deltaTime;
		if (Player.localPlayer)
		{
			// The player must be below the surface, and more than 0.3 seconds must have passed
			// since rising began.
			if (Player.localPlayer.m_torso.transform.position.y < base.transform.position.y && this.counter > 0.3f)
			{
				PlayerDeath playerDeath = Player.localPlayer.GetComponent<PlayerDeath>();
				if (!playerDeath.isDown && !playerDeath.dead)
				{
					// Damage is dealt only to a player who is neither down nor dead. The upward
					// push below is applied on every frame the player is below the surface,
					// whatever their state.
					playerDeath.TakeDamage(Vector3.up * 10f, Vector3.zero, false, null, false, true, null, null);
				}
				foreach (Rigidbody rigidbody in Player.localPlayer.GetComponent<RigidbodyHolder>().AllRigs)
				{
					rigidbody.AddForce(Vector3.up * 5f, ForceMode.VelocityChange);
				}
			}
		}
	}

	public float velocity;

	private float counter;

	private bool hasPosition;
}
