/*
 * Moves a ragdoll player into and out of Seat objects. SetNewSeat records the chosen seat, or in a
 * network match only sends a request. The next Update then calls SitDown, which snaps every body
 * part to the seat's matching markers, optionally joints the hip to the seat, and calls Seat.Sit.
 * GetOut reverses this, pushing heavy rigidbodies out along the exit direction and calling
 * Seat.LeaveSeat. NetworkForceSit applies seat changes that arrive from the network.
 */
using System.Collections.Generic;
using Landfall.Network;
using UnityEngine;

public class Sitting : MonoBehaviour {

	/// <summary>
	/// A non-null currentSeat while isSeated is false makes Update call SitDown.
	/// </summary>
	public Seat currentSeat;
	/// <summary>
	/// Starts at 5 so the first Seat.Interact passes the 0.5 s check; sinceLeftSeat starts at 0, so
	/// 0.25 s of Update must pass first.
	/// </summary>
	public float sinceSit = 5;
	public bool isSeated;

	private Rigidbody head;
	private Rigidbody torso;
	private Rigidbody leftArm;
	private Rigidbody leftHand;
	private Rigidbody rightArm;
	private Rigidbody rightHand;
	private Rigidbody hip;
	private Rigidbody leftLeg;
	private Rigidbody leftKnee;
	private Rigidbody leftFoot;
	private Rigidbody rightLeg;
	private Rigidbody rightKnee;
	private Rigidbody rightFoot;
	private Player player;
	/// <summary>
	/// Created in SetSeatPose and destroyed on every exit.
	/// </summary>
	private ConfigurableJoint hipJoint;
	private RigidbodyHolder rigs;
    private CameraMovement cameraMovement;
    private RagdollHandler ragdoll;
    private Strength strength;
    public float sinceLeftSeat;
    /// <summary>
    /// Assigned only in a network match; when non-null, SetNewSeat and GetOut send RequestSeat
    /// instead of changing state.
    /// </summary>
    private Landfall.Network.NetworkPlayer m_NetworkPlayer;

    private TABGInput.PlayerActions m_playerActions;
    private HasControl hasControl;

	/// <summary>
	/// Each of the thirteen body-part marker types must exist under this object, or the chained
	/// GetComponent call throws.
	/// </summary>
	void Awake () {
		player = GetComponent<Player>();
		hasControl = GetComponent<HasControl>();
		head = GetComponentInChildren<Head>().GetComponent<Rigidbody>();
		torso = GetComponentInChildren<Torso>().GetComponent<Rigidbody>();
		leftArm = GetComponentInChildren<ArmLeft>().GetComponent<Rigidbody>();
		leftHand = GetComponentInChildren<HandLeft>().GetComponent<Rigidbody>();
		rightArm = GetComponentInChildren<ArmRight>().GetComponent<Rigidbody>();
		rightHand = GetComponentInChildren<HandRight>().GetComponent<Rigidbody>();
		hip = GetComponentInChildren<Hip>().GetComponent<Rigidbody>();
		leftLeg = GetComponentInChildren<LegLeft>().GetComponent<Rigidbody>();
		leftKnee = GetComponentInChildren<KneeLeft>().GetComponent<Rigidbody>();
		leftFoot = GetComponentInChildren<FootLeft>().GetComponent<Rigidbody>();
		rightLeg = GetComponentInChildren<LegRight>().GetComponent<Rigidbody>();
		rightKnee = GetComponentInChildren<KneeRight>().GetComponent<Rigidbody>();
		rightFoot = GetComponentInChildren<FootRight>().GetComponent<Rigidbody>();
        rigs = GetComponent<RigidbodyHolder>();
        strength = GetComponent<Strength>();
        ragdoll = GetComponent<RagdollHandler>();
        cameraMovement = GetComponentInChildren<CameraMovement>();
	}

    private List<Rigidbody> m_rigidbodies;

    void Start()
    {
        if (PhotonServerConnector.IsNetworkMatch)
        {
            m_NetworkPlayer = GetComponent<Landfall.Network.NetworkPlayer>();
        }
        m_playerActions = TABGInput.PlayerActions.Instance;
        m_rigidbodies = rigs.AllRigs;
    }

    public void SetNewSeat(Seat seat)
	{


        // Does nothing while already seated; the player must leave first.
        if (isSeated)
            return;

        if (m_NetworkPlayer != null)
        {
            m_NetworkPlayer.RequestSeat(seat, SeatAction.GetIn);
            return;
        }   

        currentSeat = seat;
        sinceSit = 0;
	}

	void Update () 
	{
        // Timers, input and seating all wait until a local player exists.
        if (!Player.localPlayer)
        {
            return;
        }

		sinceSit += Time.deltaTime;
		sinceLeftSeat += Time.deltaTime;
		if (hasControl && hasControl.hasControl) {
			// && binds tighter than ||, so a ragdolling player goes through GetOut even when not
			// seated; GetOut returns at once when there is no seat.
			if (isSeated && m_playerActions.Interact.WasPressed || ragdoll.isRagdoll) {
				GetOut (null);
                Player.localPlayer.m_interactionHandler.getKeyDown = true;
            }
		}
		// Picks up the seat that SetNewSeat stored on a previous frame.
		if (!isSeated && currentSeat) {
			SitDown ();
		}
	}

	void SitDown () {
		if (isSeated) {
			return;
		}

		// Pose and hip joint are set before Seat.Sit, because once occupant is set the seat's
		// FixedUpdate starts driving these rigs' velocities.
		SetSeatPose ();
	    currentSeat.Sit(transform);

	    cameraMovement.ResetVehicleCamera();
	    isSeated = true;
		player.m_weaponHandler.CurrentWeapon = player.m_weaponHandler.CurrentWeapon;


	}

    /// <summary>
    /// Example: a seat source moving at 34 m/s gives (34 - 10) / 12 = 2, so Fall(2); below 10 m/s
    /// it clamps to 0 and above 46 m/s to 3. Without networkForce, a network player only sends a
    /// request and nothing changes locally.
    /// </summary>
    public void GetOut (Transform ejectPosition, float multiplier = 1, bool networkForce = false) {
		if (!currentSeat) {
			return;
		}

		if (m_NetworkPlayer != null && !networkForce)
		{
			m_NetworkPlayer.RequestSeat(currentSeat, SeatAction.GetOut);
            return;
        }
        
	    player.m_weaponHandler.CurrentWeapon = player.m_weaponHandler.CurrentWeapon;

		if (currentSeat == null) {
			UnityEngine.Debug.LogError ("Seat Is Null");
			return;
		}
		Transform position = currentSeat.exit.transform;
		// With an eject position, the whole root shifts by the hip's offset so the hip lands on
		// it; otherwise the body stays in place and only the exit's forward direction is used for
		// the push.
		if (ejectPosition) {
			position = ejectPosition;
			transform.root.position += position.position - hip.position;
		}

		if (currentSeat.inheritVelocityFromRig) {
			float magnitude = Mathf.Clamp((currentSeat.inheritVelocityFromRig.velocity.magnitude - 10) / 12,0,3);
			for (int i = 0; i < m_rigidbodies.Count; i++) {
				// Only rigidbodies with a mass above 5 get the impulse of 100 * multiplier along
				// position.forward.
				if (m_rigidbodies[i] != null && m_rigidbodies[i].mass > 5) {
					m_rigidbodies[i].AddForce (position.forward * 100 * multiplier, ForceMode.Impulse);
				}
			}
			GetComponent<RagdollHandler>().Fall(magnitude);
		}
		
		// LeaveSeat clears the seat's occupant and restores its door and input before this side's
		// state is reset.
		currentSeat.LeaveSeat ();
		currentSeat = null;
		isSeated = false;
		if (hipJoint) {
			Destroy (hipJoint);
		}
		// Restarts the cooldown that Seat.Interact checks.
		sinceLeftSeat = 0;
	}

    /// <summary>
    /// Local-only variant: no network request, eject placement, push or fall; it only clears seat
    /// and joint state.
    /// </summary>
    public void GetOut()
    {
        if (currentSeat != null)
            currentSeat.LeaveSeat();

        currentSeat = null;
        isSeated = false;

        if (hipJoint)
            Destroy(hipJoint);

        sinceLeftSeat = 0;
    }

    void SetSeatPose () {
		// Markers are searched including inactive objects, and each of the thirteen must exist
		// under the seat; parts are teleported by writing their transforms directly.
		Transform sitHead = currentSeat.GetComponentInChildren<Head>(true).transform;
		head.transform.position = sitHead.position;
		head.transform.rotation = sitHead.rotation;
		Transform sitTorso = currentSeat.GetComponentInChildren<Torso>(true).transform;
		torso.transform.position = sitTorso.position;
		torso.transform.rotation = sitTorso.rotation;
		Transform sitLeftArm = currentSeat.GetComponentInChildren<ArmLeft>(true).transform;
		leftArm.transform.position = sitLeftArm.position;
		leftArm.transform.rotation = sitLeftArm.rotation;
		Transform sitLeftHand = currentSeat.GetComponentInChildren<HandLeft>(true).transform;
		leftHand.transform.position = sitLeftHand.position;
		leftHand.transform.rotation = sitLeftHand.rotation;
		Transform sitRightArm = currentSeat.GetComponentInChildren<ArmRight>(true).transform;
		rightArm.transform.position = sitRightArm.position;
		rightArm.transform.rotation = sitRightArm.rotation;
		Transform sitRightHand = currentSeat.GetComponentInChildren<HandRight>(true).transform;
		rightHand.transform.position = sitRightHand.position;
		rightHand.transform.rotation = sitRightHand.rotation;
		Transform sitHip = currentSeat.GetComponentInChildren<Hip>(true).transform;
		hip.transform.position = sitHip.position;
		hip.transform.rotation = sitHip.rotation;
		Transform sitLeftLeg = currentSeat.GetComponentInChildren<LegLeft>(true).transform;
		leftLeg.transform.position = sitLeftLeg.position;
		leftLeg.transform.rotation = sitLeftLeg.rotation;
		Transform sitLeftKnee = currentSeat.GetComponentInChildren<KneeLeft>(true).transform;
		leftKnee.transform.position = sitLeftKnee.position;
		leftKnee.transform.rotation = sitLeftKnee.rotation;
		Transform sitLeftFoot = currentSeat.GetComponentInChildren<FootLeft>(true).transform;
		leftFoot.transform.position = sitLeftFoot.position;
		leftFoot.transform.rotation = sitLeftFoot.rotation;
		Transform sitRightLeg = currentSeat.GetComponentInChildren<LegRight>(true).transform;
		rightLeg.transform.position = sitRightLeg.position;
		rightLeg.transform.rotation = sitRightLeg.rotation;
		Transform sitRightKnee = currentSeat.GetComponentInChildren<KneeRight>(true).transform;
		rightKnee.transform.position = sitRightKnee.position;
		rightKnee.transform.rotation = sitRightKnee.rotation;
		Transform sitRightFoot = currentSeat.GetComponentInChildren<FootRight>(true).transform;
		rightFoot.transform.position = sitRightFoot.position;
		rightFoot.transform.rotation = sitRightFoot.rotation;

		// Only seats with a hipConnectionRig get a joint; any earlier joint is destroyed first, so
		// the hip has at most one.
		if (currentSeat.hipConnectionRig) {
			if (hipJoint) {
				Destroy (hipJoint);
			}
			hipJoint = hip.gameObject.AddComponent<ConfigurableJoint>();
			hipJoint.xMotion = ConfigurableJointMotion.Locked;
			hipJoint.yMotion = ConfigurableJointMotion.Locked;
			hipJoint.zMotion = ConfigurableJointMotion.Locked;
			hipJoint.angularXMotion = ConfigurableJointMotion.Locked;
			hipJoint.angularYMotion = ConfigurableJointMotion.Limited;
			if (currentSeat.freeY) {
				hipJoint.angularYMotion = ConfigurableJointMotion.Free;
			}
			hipJoint.angularZMotion = ConfigurableJointMotion.Locked;
			// SoftJointLimit is a struct, so the copy is edited and written back; the same local
			// is then reused for the low limit at -25 degrees.
			SoftJointLimit limit = hipJoint.highAngularXLimit;
			limit.limit = 25;
			hipJoint.highAngularXLimit = limit;
			limit.limit = -25; 
			hipJoint.lowAngularXLimit = limit;
			hipJoint.connectedBody = currentSeat.hipConnectionRig;
			hipJoint.projectionMode = JointProjectionMode.PositionAndRotation;
		}
	}

    /// <summary>
    /// GetIn still does nothing if already seated, because SitDown returns early. GetOut passes
    /// networkForce so it runs the local exit instead of sending another request.
    /// </summary>
    public void NetworkForceSit(Seat s, SeatAction a)
    {
        switch (a)
        {
            case SeatAction.GetIn:
                currentSeat = s;
                SitDown();
                break;
            case SeatAction.GetOut:
                currentSeat = s;
                GetOut(null, 1, true);
                Player.localPlayer.m_interactionHandler.getKeyDown = true;
                break;
        }
    }
}
