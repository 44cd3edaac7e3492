/*
 * Marks an object that a player can hold, caching its rigidbody, PID and hand grip points at wake.
 * OnHold and OnDrop record the holding Player, which Gun reads, and Update sets the drag amount to
 * 1 while isHeld is true and 0 otherwise.
 */
using UnityEngine;
using MarchingBytes;

public class HoldableObject : MonoBehaviour {

    public Transform holder;

    public Vector3 holdingPosition;
    public Vector3 holdingRotation;
    public Vector3 holdingUpRotation;
    
    [HideInInspector] public Rigidbody rig;
    
    [HideInInspector] public Transform leftHandPos;
    [HideInInspector] public Transform rightHandPos;

    [HideInInspector] public PID pid;
    
    public Vector2 swingAngles;
    public float swingSpring;

    public Vector2 twistAngles;
    public float twistSpring;

    public bool isHeld = false;
    DragHandler dragHandler;

    Pickup pickup;

    [HideInInspector]
    public Player m_player;

    private void Awake()
    {
        pid = GetComponent<PID>();
        rig = GetComponent<Rigidbody>();

        // The hand positions stay null when no matching child marker exists.
        RightHandPos right = GetComponentInChildren<RightHandPos>();
        if (right)
        {
            rightHandPos = right.transform;
        }

        LeftHandPos left = GetComponentInChildren<LeftHandPos>();
        if (left)
        {
            leftHandPos = left.transform;
        }
        dragHandler = GetComponent<DragHandler>();

        pickup = GetComponent<Pickup>();
    }
    public void OnHold(Player player)
    {
        m_player = player;
    }
    public void OnDrop()
    {
        m_player = null;
    }
    void Update ()
    {
		// Runs every frame and needs a DragHandler on the same object.
		if(isHeld)
        {
            dragHandler.dragAmount = 1f;
        }
        else
        {
            dragHandler.dragAmount = 0f;
        }
	}
}
