/*
 * Keeps a rigidbody's drag at its starting values times dragAmount. Pickups not on the back get
 * this set every update, scaled by ADSMultiplier while the weapon aims. Objects without a Pickup
 * ease toward it instead. Pickups without shouldNotBeCulled skip both base Start and base
 * OnDestroy.
 */
using Landfall.Network;
using UnityEngine;
using Sirenix.OdinInspector;


public class DragHandler : ManagedUpdateObject
{
	private float drag;
	private float angularDrag;
	public float dragAmount = 1f;
	public float ADSMultiplier = 1f;

	private Rigidbody rig;

	private Pickup pickup;

	private Weapon weapon;
	protected override void Start ()
	{
		rig = GetComponent<Rigidbody> ();
		pickup = GetComponent<Pickup> ();
		// These starting values are the base for all later scaling, so changes to rig.drag made
		// elsewhere do not change the base.
		drag = rig.drag;
        angularDrag = rig.angularDrag;

		weapon = GetComponent<Weapon> ();

		if (pickup && !pickup.shouldNotBeCulled) {


			return;
		}
		base.Start ();

	}

	protected override void OnDestroy ()
	{

		if (pickup && !pickup.shouldNotBeCulled) {
			return;
		}

		base.OnDestroy ();
	}

    public float Drag => drag;

    public float AngularDrag => angularDrag;

    public Rigidbody Rig => rig;

    public Pickup Pickup => pickup;

    public Weapon Weapon => weapon;

    public override void ManagedUpdate ()
	{
		// A pickup on the back is left untouched.
		if (pickup && !pickup.onBack) {

			if (rig == null) {
                rig = gameObject.GetComponent<Rigidbody>();
            }
			float ADSFactor = 1f;
			if (weapon && weapon.isADS) {
				ADSFactor = ADSMultiplier;
			}
			rig.drag = drag * dragAmount * ADSFactor;
			rig.angularDrag = angularDrag * dragAmount * ADSFactor;
		} else if (!pickup) {
			if (!rig) {
				return;
			}
			// Lerping at 20 times delta time closes about a third of the gap per frame at 60 fps.
			rig.drag = Mathf.Lerp (rig.drag, drag * dragAmount, Time.deltaTime * 20f);
			rig.angularDrag = Mathf.Lerp (rig.angularDrag, angularDrag * dragAmount, Time.deltaTime * 20f);

		}
	}
}
