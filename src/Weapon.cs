/*
 * Collects a held item's gun, melee, pickup, holdable and rigidbody components in Awake and sends
 * attack input to whichever of the gun or melee weapon is present.
 */
using UnityEngine;
using Landfall.Network;

public class Weapon : MonoBehaviour
{
    [HideInInspector]
    public bool isADS;

    public Gun gun;
    private MeleeWeapon meleeWeapon;
    [HideInInspector]
    public Pickup pickup;
    [HideInInspector]
    public HoldableObject holdable;

    [HideInInspector]
    public Rigidbody rig;

    public float ADSFOV = 60f;

    private void Awake()
    {
        this.rig = base.GetComponent<Rigidbody>();
        this.gun = base.GetComponent<Gun>();
        this.meleeWeapon = base.GetComponent<MeleeWeapon>();
        pickup = GetComponent<Pickup>();
        holdable = GetComponent<HoldableObject>();
        // The true argument also finds an inactive Railing child, and any Railing found is then
        // deactivated.
        Railing componentInChildren = base.GetComponentInChildren<Railing>(true);
        if (componentInChildren)
        {
            componentInChildren.gameObject.SetActive(false);
        }
    }

    public void Attack(Transform actor, bool ADS, bool autoInput, System.Action RemoteStopShooting = null, System.Action<Landfall.Network.ShootWrapper> SetNetworkShoot = null, ShootDirectionWrapper directionWrapper = null)
    {
        // A fresh press always fires the gun, but repeated held input (autoInput) fires only when
        // currentFireMode is above 1; for example, mode 0 with autoInput does not shoot.
        if (this.gun && (this.gun.currentFireMode > 1 || !autoInput))
        {
            this.gun.Shoot(actor, ADS, SetNetworkShoot, false, directionWrapper);
            // In fire mode 0 the remote caller is told to stop after a single shot.
            if (this.gun.currentFireMode == 0 && RemoteStopShooting != null)
            {
                RemoteStopShooting();
            }
        }
        if (!autoInput && this.meleeWeapon)
        {
            // Melee attacks happen only on fresh input, and the second argument is true whenever
            // RemoteStopShooting was supplied.
            this.meleeWeapon.Attack(SetNetworkShoot, !(RemoteStopShooting == null), true);
        }
    }
}
