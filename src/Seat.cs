/*
 * Vehicle seat that a player's Sitting component enters and leaves. Interact asks the local
 * player's Sitting to take this seat, Sitting then calls Sit, and Sitting.GetOut ends in
 * LeaveSeat. While occupant is set, FixedUpdate overwrites the velocity of each of the occupant's
 * rigidbodies from inheritVelocityFromRig, and Update ejects the occupant once the exit point
 * drops below a fixed height. Sit and LeaveSeat toggle the input handler, door, events and vehicle
 * sounds in mirrored order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Seat : Interactable {
    public int NetworkIndex { get; private set; }
	[HideInInspector]
    public SeatExit exit;
	/// <summary>
	/// Start overwrites any inspector value with the first FrontExit child, or null when there is
	/// none.
	/// </summary>
	public FrontExit frontExit;
	public GenericInputHandler inputHandler;
	public Rigidbody hipConnectionRig;
	public Rigidbody inheritVelocityFromRig;
	[HideInInspector]
	public Transform occupant;
	[HideInInspector]
	public RigidbodyHolder rigidbodyHolderOfOccupant;
    public CarDoor door;
    public UnityEngine.Events.UnityEvent leaveSeatEvent;
    public UnityEngine.Events.UnityEvent enterSeatEvent;
    
    

	void Start () {
        vehicleSoundHandler = this.transform.GetComponentInParent<VehicleSoundHandler>();
        exit = GetComponentInChildren<SeatExit>();
		frontExit = GetComponentInChildren<FrontExit>();
         car = GetComponent<Car>();
    }

    public void SetNetworkIndex(int newIndex)
    {
        NetworkIndex = newIndex;
    }

    private VehicleSoundHandler vehicleSoundHandler;

    void Update () {
        if (occupant)
        {
            // Compares the exit point's world height against 109; the Car's colliders are removed
            // before the occupant is ejected.
            if (exit.transform.position.y < 109f)
            {

                if (car) { car.RemoveColliders(); }
                Eject();
            }
        }
	}

	/// <summary>
	/// Read by Sitting.SetSeatPose: when true, the hip joint's Y rotation is free instead of
	/// limited.
	/// </summary>
	public bool freeY;


    private Car car;
    private Vector3 lastPos;
    /// <summary>
    /// The occupant must carry RigidbodyHolder and HasControl components; the input handler gets
    /// control and the engine sound starts only when the occupant itself has control.
    /// </summary>
    public void Sit (Transform sitterRoot)
    {
        occupant = sitterRoot;
        rigidbodyHolderOfOccupant = occupant.GetComponent<RigidbodyHolder>();
		if (inputHandler && occupant.GetComponent<HasControl>().hasControl) {
			inputHandler.hasControl = true;
            if (vehicleSoundHandler) {
                vehicleSoundHandler.StartSound();
            }
        }
		if (door) {
			door.CloseDoor();
		}
		enterSeatEvent.Invoke();
        if (vehicleSoundHandler)
        {
            vehicleSoundHandler.Enter();
        }
    }

	/// <summary>
	/// Drops the occupant into ragdoll, then hands over to Sitting.GetOut with the front exit as
	/// the eject point when one exists; occupant is cleared later in LeaveSeat, not here.
	/// </summary>
	public void Eject () {
        if (occupant)
        {
            Transform override2 = null;
            occupant.transform.root.GetComponent<RagdollHandler>().Fall(2f);
            if (frontExit) { override2 = frontExit.transform; }
            occupant.GetComponent<Sitting>().GetOut(override2, 1, false);

            if (vehicleSoundHandler)
            {
                vehicleSoundHandler.Eject();
            }
        }
	}
    
	public void LeaveSeat () {
		if (inputHandler) {
			inputHandler.hasControl = false;
			inputHandler.ResetInput ();
		}
        occupant = null;
        rigidbodyHolderOfOccupant = null;
		if (door) {
			door.OpenDoor();
		}
		leaveSeatEvent.Invoke();
        if (vehicleSoundHandler)
        {
            vehicleSoundHandler.Exit();
        }
    }

    public float forceMultiplier = 1f;

	void LateUpdate () {
		if (!occupant) {
			return;
		}
	}


    void FixedUpdate () {
        if (!occupant)
        {
            return;
        }

        List<Rigidbody> rigs = rigidbodyHolderOfOccupant.AllRigs;
        for (int i = 0; i < rigs.Count; i++)
        {
            if (rigs[i] != null)
            {
                // Example: a source velocity of 10 m/s and a rig drag of 10 give 10 * (1 + 0.2) =
                // 12 m/s, so rigs with more drag are driven harder.
                rigs[i].velocity = inheritVelocityFromRig.velocity * (1 + rigs[i].drag * 0.02f);
            }
        }
    }

    public void AddForceToAllRigs(Vector3 force)
    {
        if (!rigidbodyHolderOfOccupant)
        {
            return;
        }
        List<Rigidbody> rigs = rigidbodyHolderOfOccupant.AllRigs;
        for (int i = 0; i < rigs.Count; i++)
        {
            // Only rigs with drag above 5 receive the velocity change.
            if (rigs[i] != null && rigs[i].drag > 5)
            {
                rigs[i].AddForce(force, ForceMode.VelocityChange);
            }
        }
    }

    public override void Interact()
    {
        // Cooldowns: at least 0.5 s since the last SetNewSeat and 0.25 s since leaving a seat.
        if(Player.localPlayer.m_sitting.sinceSit > 0.5f && Player.localPlayer.m_sitting.sinceLeftSeat > 0.25f) 
            Player.localPlayer.m_sitting.SetNewSeat(this);
    }

}
