/*
 * Tracks how long a body part has gone without touching walkable ground and reports contacts to
 * the shared StandingDataHandler. ManagedUpdate grows sinceGrounded every frame, or pins it at
 * zero when alwaysOn is set. The collision callbacks reset it when the contact normal is within
 * allowedSteepnesAngle of up. A hit from a heavy, fast car can instead damage and ragdoll the
 * controlled player. Landing on a steep surface after more than ten seconds off the ground
 * launches every held rigidbody upward.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using Landfall.Network;
using Landfall.TABG.Gameplay;
using Landfall.TABG.Client;
using Landfall.TABG.Inventory;

public class CollisionChecker : ManagedUpdateObject
{
	private Transform hip;
	private StandingDataHandler data;

	/// <summary>
	/// Seconds since the last ground contact; DoggoMovement reads this value.
	/// </summary>
	public float sinceGrounded;
	private InteractionHandler pickupHandler;
	private HasControl hasControl;

	/// <summary>
	/// When set, a contact only caps sinceGrounded at 0.2 and reports ground 2 units lower, instead
	/// of counting as full ground.
	/// </summary>
	public bool onlyRemoveGravity;
    private bool hasPlayedGroundSound;
    public bool playFootSound;
    private PlayerSounds playerSounds;
    public LayerMask mask;
    private Skydiving skydiving;
    private RigidbodyHolder holder;
    private RagdollHandler ragdoll;
    private PlayerDeath death;

    private Transform ownCamera;
	private AnimationHandler anim;
	private Sitting sitting;
    public bool alwaysOn;

    public bool active = true;
    public float allowedSteepnesAngle = 60;
    /// <summary>
    /// Filled from the RigidbodyHolder in Start.
    /// </summary>
    List<Rigidbody> m_rigidbodies;
	protected override void Start ()
	{
        skydiving = GetComponentInParent<Skydiving>();
		anim = GetComponentInParent<AnimationHandler> ();
        ragdoll = GetComponentInParent<RagdollHandler>();
        death = GetComponentInParent<PlayerDeath>();
        sitting = GetComponentInParent<Sitting>();
		holder = GetComponentInParent<RigidbodyHolder>();
        playerSounds = GetComponentInParent<PlayerSounds>();
        pickupHandler = transform.root.GetComponent<InteractionHandler>();
        hasControl = transform.root.GetComponent<HasControl>();
        data = GetComponentInParent<StandingDataHandler>();
        var hipComp = transform.root.GetComponentInChildren<Hip>();
        if(hipComp)
        {
            hip = hipComp.transform;
        }
        PlayerCamera camera = transform.root.GetComponentInChildren<PlayerCamera>(true);
        if(camera)
        {
            ownCamera = camera.transform;
        }
		if (holder) {
			m_rigidbodies = holder.AllRigs;
		}
		base.Start ();
	}

	public override void ManagedUpdate ()
	{
		// alwaysOn keeps the part counted as grounded at all times.
		if (alwaysOn)
		{
			sinceGrounded = 0f;
			return;
		}
		sinceGrounded += Time.deltaTime;
    }

	void OnCollisionStay (Collision collision)
	{
		Collide (collision);
	}

    void OnCollisionEnter (Collision collision)
    {
        Collide(collision);
    }

    private void Collide(Collision collision)
    {
        // Touching another part of the same body never counts.
        if(collision.transform.root == transform.root)
        {
            return;
        }
		// Contacts during the first 0.3 seconds after a skydiving launch are ignored.
		if (skydiving && skydiving.enabled && skydiving.timeSinceLaunch < 0.3f) {
			return;
		}
        Rigidbody rigid = collision.rigidbody;
        if (rigid)
        {
            // Car hits apply only to a controlled player who is not seated and left a seat more
            // than a second ago.
            if (death && hasControl && hasControl.hasControl)
            {
                Car car = collision.gameObject.GetComponentInParent<Car>();
                if (car && sitting && !sitting.isSeated && sitting.sinceLeftSeat > 1f)
                {
                    // frameForce is a twentieth of the impulse, so it must come from an impulse
                    // above 300. The hitting body must also move faster than 8 and weigh more than
                    // 100.
                    Vector3 frameForce = collision.impulse * 0.05f;
                    if (frameForce.magnitude > 15f)
                    {
                        if (rigid.velocity.magnitude > 8f && rigid.mass > 100f)
                        {
                            // If a player sits in the driver seat, the car's NetworkOwner is
                            // initialised with that player's index and passed along with the
                            // damage.
                            NetworkOwner networkOwner = null;
                            Seat driverSeat = car.driverSeat;
                            if (driverSeat)
                            {
                                Transform occupant = driverSeat.occupant;
                                if (occupant)
                                {
                                    Landfall.Network.NetworkPlayer occupantPlayer = occupant.transform.root.GetComponent<Landfall.Network.NetworkPlayer>();
                                    if (occupantPlayer)
                                    {
                                        byte index = occupantPlayer.Index;
                                        networkOwner = car.gameObject.FetchComponent<NetworkOwner>();
                                        networkOwner.Init(index, null);
                                    }
                                }
                            }
                            // Damage is clamped to magnitude 200. Fall receives a twentieth of the
                            // force magnitude; for example, 40 gives 2.
                            death.TakeDamage(Vector3.ClampMagnitude(frameForce, 200f), Vector3.zero, false, null, false, true, null, networkOwner);
							ragdoll.Fall (frameForce.magnitude*0.05f);
                        }
                    }
                }
            }
            // Light bodies (mass under 50) and moving bodies (speed over 5) never count as ground.
            // Heavier, slow bodies go on to the ground check.
            if (collision.rigidbody.mass < 50f || collision.rigidbody.velocity.magnitude > 5f)
            {
                return;
            }
        }
        // While the part is inactive, ground is still accepted in animation states 0 and 6, or
        // when there is no AnimationHandler.
        if (!active && anim && anim.animationState != 0 && anim.animationState != 6)
        {
            return;
        }
      
        // Only the first contact point is checked; for example, a 30-degree slope passes the
        // default 60-degree limit.
        if (Vector3.Angle(Vector3.up, collision.contacts[0].normal) < allowedSteepnesAngle)
        {
            if (onlyRemoveGravity)
            {
                // Ground is reported only once the shared data has gone at least 0.2 seconds
                // without contact.
                if (!data || data.sinceGrounded >= 0.2f)
                {
                    sinceGrounded = 0.2f;
                    if (data)
                    {
                        // Distance is measured to a point 2 units below the contact.
                        data.TouchGround(Mathf.Abs(hip.position.y - (collision.contacts[0].point.y - 2f)), collision.contacts[0].normal);
                    }
                }
            }
            else
            {
                sinceGrounded = 0f;
                // One footstep plays per activation, because only SwitchActive(true) clears the
                // flag. The flag is set even when the impulse is at or below 0.3, so a soft
                // landing uses up the sound without playing it.
                if (!hasPlayedGroundSound && playFootSound && Player.localPlayer != null && ownCamera)
                {
                    if(collision.impulse.magnitude > 0.3f)
                        playerSounds.Footstep(TagToGroundID.GetGroundID(collision.collider.tag), ownCamera.position);
                    hasPlayedGroundSound = true;
                }
                if (data)
                {
                    data.TouchGround(Mathf.Abs(hip.position.y - collision.contacts[0].point.y), collision.contacts[0].normal);
                }
            }
        }
            else if (data && data.sinceGrounded > 10f && skydiving && !skydiving.enabled)
        {
            // Every rigidbody gets an upward velocity change of 50, and Fall and TouchGround run
            // again on each pass.
            for (int i = 0; i < m_rigidbodies.Count; i++)
            {
                ragdoll.Fall(2f);
                m_rigidbodies[i].AddForce(Vector3.up * 50f, ForceMode.VelocityChange);
                data.TouchGround(Mathf.Abs(hip.position.y - collision.contacts[0].point.y), collision.contacts[0].normal);
            }
        }
    }

    /// <summary>
    /// Reactivating re-arms the single footstep sound.
    /// </summary>
    public void SwitchActive(bool setActive)
    {
        active = setActive;
        if(setActive)
        {
            hasPlayedGroundSound = false;
        }
    }

    private bool VerifyGround (Vector3 groundPos)
    {
        return true;
    }

    private bool RayCastGround(Vector3 pos)
    {
        Ray ray = new Ray(pos, Vector3.down);
        RaycastHit hit;
        Physics.Raycast(ray, out hit, .8f, mask);
        if(hit.transform)
        {
            return true;
        }
        return false;
    }
}
