/*
 * Describes a world item and the two ways its GameObject is reduced for other uses. Each instance
 * registers with PickupManager on creation, in Awake for network matches and in Start otherwise,
 * and unregisters when destroyed. Strip turns an item into a back-worn model by removing its
 * Rigidbody and most scripts. SpawnStrip reduces it to a static prop: it removes physics, camera,
 * audio and holding components, switches off shadows and every remaining script, then drops the
 * object onto the ground below. Static fields share the ground layer mask across all instances.
 */
using System;
using UnityEngine;
using UnityEngine.PostProcessing;
using Landfall.Network;

public class Pickup : MonoBehaviour
{
	/// <summary>
	/// Bit flags, so slots combine; for example, WeaponSlot01 | WeaponSlot03 is 5.
	/// </summary>
	[Flags]
	public enum EquipSlots
	{
		None = 0,
		WeaponSlot01 = 1,
		WeaponSlot02 = 2,
		WeaponSlot03 = 4,
		ThrowableSlot = 8,
		HeadSlot = 16,
		ArmorSlot = 32,
		HolsterSlot = 64
	}

    public enum WeaponType
    {
        Health,
        Grenade,
        WeaponAttatchment,
        Weapon,
        OtherConsumable,
        Armor,
        Ammo
    }

    public enum AttatchSlot
    {
        None,
        Barrel,
        Scope,
        Mag,
        Underbarrel,
        SideBarrel
    }

    /// <summary>
    /// Shared by every Pickup. SpawnStrip builds staticLayermask from the Map and Terrain layers
    /// the first time it runs and sets hasLayers, so later calls reuse the mask.
    /// </summary>
    public static bool hasLayers = false;
    public static LayerMask staticLayermask;

    public EquipSlots equipSlots = EquipSlots.None;
    public AttatchSlot attatchSlot = AttatchSlot.None;
    public WeaponType weaponType = WeaponType.Weapon;

    public bool canExistInInventory = false;
    public bool bulletProofOnBack = false;
    public bool shouldNotBeCulled;
    public string itemName = string.Empty;
    public bool canExistAttatchedOrEquiped = true;
    public EquipSlots prefredSlot = EquipSlots.None;
    public bool stackable = true;
    public bool canInteract = true;

    /// <summary>
    /// Set through InitNetworkIndex and exposed read-only. It is serialized, so a value set on a
    /// prefab or scene object is kept.
    /// </summary>
    [SerializeField]
    private int m_NetworkIndex;
    public int NetworkIndex { get { return m_NetworkIndex; } }
    public int m_itemIndex;

    [Range(1, 1000)]
    public int m_quanitity = 1;

    [HideInInspector]
    public bool onBack = false;

    [HideInInspector]
    public CircleHandler m_circleHandler;

    private EquipableCamera equipablecamera;
    private bool m_isHidden = false;

    public LayerMask mask;
    /// <summary>
    /// Found on first access on this object or its children, then cached. It is searched for again
    /// only while the cache compares equal to null, for example after the camera is destroyed.
    /// </summary>
    public EquipableCamera Equipablecamera
    {
        get
        {
            if (equipablecamera == null)
            {
                equipablecamera = GetComponentInChildren<EquipableCamera>();
            }
            return equipablecamera;
        }
    }

    internal void TurnOn()
    {
        gameObject.SetActive(true);
    }

    internal void TurnOff()
    {
        gameObject.SetActive(false);
    }

    public void DisableInteraction() { canInteract = false; }
    public void Kill() { Destroy(gameObject); }

    void Awake()
    {
        // Network matches register as early as Awake, while local games wait until Start; in
        // either case OnDestroy unregisters.
        if (PhotonServerConnector.IsNetworkMatch)
        {
            PickupManager.RegisterPickup(this);
        }
    }

    void Start()
    {
        if (!PhotonServerConnector.IsNetworkMatch)
        {
            PickupManager.RegisterPickup(this);
        }
    }

    void OnDestroy()
    {
        PickupManager.UnregisterPickup(this);
    }

    public void InitNetworkIndex(int index)
    {
        m_NetworkIndex = index;
    }

    public void KillAllCollisions()
    {
        // GetComponentsInChildren skips inactive children by default, so colliders on inactive
        // children survive.
        var col = GetComponentsInChildren<Collider>();
        for (int i = 0; i < col.Length; i++)
        {
            Destroy(col[i]);
        }
    }

    /// <summary>
    /// Unlike Equipablecamera, these properties look up the component on every access.
    /// </summary>
    public Gun Gun { get { return transform.GetComponent<Gun>(); } }

    public TABGWeapon TABGWeapon { get { return transform.GetComponent<TABGWeapon>(); } }

    public void Strip(Player player)
    {
        //Turn off all components but the Equipable camera.

        onBack = true;
        Destroy(GetComponent<Rigidbody>());

        // Type checks compare exact types, so a subclass of any kept type is destroyed like any
        // other script.
        var comps = GetComponentsInChildren<MonoBehaviour>();
        for (int i = 0; i < comps.Length; i++)
        {
            if (comps[i].GetType() == typeof(EquipableCamera))
            {
                continue;
            }
            if (comps[i].GetType() == typeof(Pickup))
            {
                // Pickups on this object or its children survive but stop accepting interaction.
                Pickup pickup = (Pickup)comps[i];
                if (pickup)
                {
                    pickup.canInteract = false;
                    continue;
                }
            }

            if (comps[i].GetType() == typeof(WeaponModelRoot))
            {
                continue;
            }

            Destroy(comps[i]);
        }

        // Colliders stay only when the item is bulletproof on the back and the wearer is neither
        // the local player nor seated. A bulletproof item passed a null player also keeps them.
        if (!bulletProofOnBack
            || (player && (Player.localPlayer && player == Player.localPlayer || player.m_sitting.isSeated))
            )
        {
            var colliders = GetComponentsInChildren < Collider>();
            for (int i = 0; i < colliders.Length; i++)
            {
                Destroy(colliders[i]);
            }
        }

        var red = GetComponentsInChildren<RedDot>();
        for (int i = 0; i < red.Length; i++)
        {
            Destroy(red[i]);
        }
    }

    public void SpawnStrip()
    {
        if (!hasLayers)
        {
            staticLayermask = (1 << LayerMask.NameToLayer("Map")) | (1 << LayerMask.NameToLayer("Terrain"));
            hasLayers = true;
        }

        Rigidbody b = GetComponent<Rigidbody>();
        if (b)
        {
            Destroy(b);
        }

        // Shadows off.
        var rends = GetComponentsInChildren<Renderer>();

        for (int i = 0; i < rends.Length; i++)
        {
            rends[i].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        }

        var AudioListeners = GetComponentsInChildren<AudioListener>();

        for (int i = 0; i < AudioListeners.Length; i++)
        {
            Destroy(AudioListeners[i]);
        }

        var GUILayers = GetComponentsInChildren<GUILayer>();

        for (int i = 0; i < GUILayers.Length; i++)
        {
            Destroy(GUILayers[i]);
        }

        var postPro = GetComponentsInChildren<PostProcessingBehaviour>();

        for (int i = 0; i < postPro.Length; i++)
        {
            Destroy(postPro[i]);
        }

        var flare = GetComponentsInChildren<FlareLayer>();

        for (int i = 0; i < flare.Length; i++)
        {
            Destroy(flare[i]);
        }

        var cams = GetComponentsInChildren<Camera>();

        for (int i = 0; i < cams.Length; i++)
        {
            Destroy(cams[i]);
        }

        var physFake = GetComponentsInChildren<PhysicsFaker>();

        for (int i = 0; i < physFake.Length; i++)
        {
            Destroy(physFake[i]);
        }

        var holds = GetComponentsInChildren<HoldableObject>();

        for (int i = 0; i < holds.Length; i++)
        {
            Destroy(holds[i]);
        }

        var eqcam = GetComponentsInChildren<EquipableCamera>();

        for (int i = 0; i < eqcam.Length; i++)
        {
            Destroy(eqcam[i]);
        }

        var pid = GetComponentsInChildren<PID>();

        for (int i = 0; i < pid.Length; i++)
        {
            Destroy(pid[i]);
        }

        var drag = GetComponentsInChildren<DragHandler>();

        for (int i = 0; i < drag.Length; i++)
        {
            Destroy(drag[i]);
        }

        var wobb = GetComponentsInChildren<SetWobblerIfHeld>();

        for (int i = 0; i < wobb.Length; i++)
        {
            Destroy(wobb[i]);
        }

        var altHold = GetComponentsInChildren<AlternativeHoldingData>();

        for (int i = 0; i < altHold.Length; i++)
        {
            Destroy(altHold[i]);
        }

        var red = GetComponentsInChildren<RedDot>();

        for (int i = 0; i < red.Length; i++)
        {
            Destroy(red[i]);
        }


        var rec = GetComponentsInChildren<Recoil>();

        for (int i = 0; i < rec.Length; i++)
        {
            Destroy(rec[i]);
        }
        var set = GetComponentsInChildren<SetInertiaTension>();

        for (int i = 0; i < set.Length; i++)
        {
            Destroy(set[i]);
        }

        // This runs after the destroy loops, and Destroy takes effect at the end of the frame. It
        // therefore also disables scripts queued for destruction and this Pickup itself, while the
        // rest of the method still runs.
        var comps = GetComponentsInChildren<MonoBehaviour>();
        for (int i = 0; i < comps.Length; i++)
        {
            comps[i].enabled = false;
        }

        RaycastHit hit;
        // Snaps the prop onto the first Map or Terrain surface within 100 units straight down,
        // placing it 0.1 above that surface. With no hit, it stays where it was.
        if (Physics.Raycast(new Ray(transform.position, Vector3.down), out hit, 100f, staticLayermask))
        {
            transform.position = hit.point + (Vector3.up * 0.1f);
        }
    }
}
