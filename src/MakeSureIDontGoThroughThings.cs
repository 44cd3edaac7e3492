/*
 * Stops the local player's body from passing through colliders. Each LateUpdate casts a ray along
 * the path moved since last frame, against mask. A hit on a move shorter than 5 units puts the
 * body just in front of the surface and reflects its velocity. If this happens on more than 15
 * frames in a row, the player is killed.
 */
using Landfall.Network;
using UnityEngine;

public class MakeSureIDontGoThroughThings : MonoBehaviour
{
	private void Start()
	{
		this.lastPosition = base.transform.position;
		this.rig = base.GetComponent<Rigidbody>();
		// With a local player present, copies on other players disable themselves. Without one,
		// the check is skipped and it stays enabled.
		if (Player.localPlayer)
		{
			if (Player.localPlayer.transform.root != base.transform.root)
			{
				base.enabled = false;
				return;
			}
			this.m_netPlayer = base.transform.root.GetComponent<global::Landfall.Network.NetworkPlayer>();
		}
	}

	private void LateUpdate()
	{
		Vector3 movement = base.transform.position - this.lastPosition;
		Ray ray = new Ray(this.lastPosition, movement);
		float distanceMoved = Vector3.Distance(this.lastPosition, base.transform.position);
		RaycastHit raycastHit;
		Physics.Raycast(ray, out raycastHit, Vector3.Distance(base.transform.position, this.lastPosition), this.mask);
		// Moves of 5 units or more are not corrected, even when the ray hits.
		if (raycastHit.collider && distanceMoved < 5f)
		{
			// The velocity is reflected about the surface and cut to 30 percent. For example, 10
			// units per second into a wall becomes 3 back out.
			this.rig.velocity = Vector3.Reflect(this.rig.velocity, raycastHit.normal) * 0.3f;
			base.transform.position = raycastHit.point + raycastHit.normal * 0.1f;
			this.timesInARow++;
			// Any frame without a correction resets the count, so 16 corrections in a row are
			// needed.
			if (this.timesInARow > 15 && !this.hasDied)
			{
				this.hasDied = true;
				// Network matches with a NetworkPlayer die through it. Otherwise the death is
				// local and the BlackScreen is started.
				if (PhotonServerConnector.IsNetworkMatch && this.m_netPlayer != null)
				{
					this.m_netPlayer.DieLocal();
				}
				else
				{
					base.transform.root.GetComponent<PlayerDeath>().Kill(false);
					base.transform.root.GetComponentInChildren<BlackScreen>().Go();
				}
			}
		}
		else
		{
			this.timesInARow = 0;
		}
		this.lastPosition = base.transform.position;
	}

	/// <summary>
	/// Call after moving the body directly, so the next ray starts at the new spot and does not
	/// sweep the jump.
	/// </summary>
	public void ResetMe()
	{
		this.lastPosition = base.transform.position;
	}

	private Vector3 lastPosition;

	public LayerMask mask;

	private Rigidbody rig;

	private int timesInARow;

	private PlayerDeath death;

	private global::Landfall.Network.NetworkPlayer m_netPlayer;

	private bool hasDied;
}
