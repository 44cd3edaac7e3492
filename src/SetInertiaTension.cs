/*
 * Blends a held object's rigidbody inertia tensor between a uniform Vector3.one and its original
 * value, based on a decaying collision score. Collisions raise collisionValue, except those with
 * the object's own root, its holder, or other objects held by the same holder. Update lets the
 * score fade back toward zero and uses the clamped score as the blend point. With onlyWhileADS
 * set, the original inertia is used whenever the camera is not aiming down sights.
 */
using UnityEngine;

public class SetInertiaTension : MonoBehaviour {

	private Rigidbody rig;
	[HideInInspector]
	public Vector3 defaultInertia;
    public float collisionValue;
    private Vector3 stableInertia = Vector3.one;
    private HoldableObject holdable;

    public bool onlyWhileADS;
    private CameraMovement camMovement;

	void Awake () {
		rig = GetComponent<Rigidbody>();
		defaultInertia = rig.inertiaTensor;
	}

    void Start()
    {
        holdable = GetComponent<HoldableObject>();
        if (Player.localPlayer)
        {
            camMovement = Player.localPlayer.GetComponentInChildren<CameraMovement>();
        }
    }

    void Update () {
        // Lerp clamps t, so at 60 fps each frame keeps about 88% of the value (t = 7/60 ≈ 0.117).
        collisionValue = Mathf.Lerp(collisionValue, 0, Time.deltaTime * 7);

        float minValue = 0;

        if (camMovement && onlyWhileADS)
        {
            if (!camMovement.ADS)
            {
                // A minimum of 1 forces the full default inertia.
                minValue = 1;
            }
        }

        if (rig)
        {
            // Example: a collisionValue of 0.5 lands halfway between Vector3.one and
            // defaultInertia; any value of 1 or more gives defaultInertia.
            rig.inertiaTensor = Vector3.Lerp(stableInertia, defaultInertia, Mathf.Clamp(collisionValue, minValue, 1));
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (!holdable || collision.transform.root == transform.root || (holdable && collision.transform.root == holdable.holder))
        {
            return;
        }
        HoldableObject rootholdable = collision.transform.root.GetComponent<HoldableObject>();
        if (rootholdable && rootholdable.holder == holdable.holder)
        {
            return;
        }
        // Example: a hit at a relative speed of 5 adds 2; OnCollisionStay adds half that rate on
        // each contact step.
        collisionValue += collision.relativeVelocity.magnitude * 0.4f;
    }

    private void OnCollisionStay(Collision collision)
    {
        if (!holdable || collision.transform.root == transform.root || (holdable && collision.transform.root == holdable.holder))
        {
            return;
        }
        HoldableObject rootholdable = collision.transform.root.GetComponent<HoldableObject>();
        if (rootholdable && rootholdable.holder == holdable.holder)
        {
            return;
        }
        collisionValue += collision.relativeVelocity.magnitude * 0.2f;
    }
}
