/*
 * Gathers references to the parts and helper components of one player character and sets it up as
 * either the local or a remote player. In a local game, Awake calls Initialize with the HasControl
 * flag; in a network match, Awake does not call it. In both cases every player then gets a fresh
 * Inventory. Initialize caches components, enables audio listening and post processing only for
 * the local player, publishes it as localPlayer, and spawns the inventory UI outside the main
 * menu. Start and OnDestroy register and unregister the player with GangstaModeHandler.
 */
using UnityEngine;
using UnityEngine.VR;
using Photon;
using Landfall.TABG;
using UnityEngine.PostProcessing;
using TABGPhoton.Common;
using Landfall.Network;
using FMODUnity;

public class Player : MonoBehaviour
{
    public static Player spectatingPlayer;
    public static Player localPlayer;

    [HideInInspector]
    public Inventory m_inventory;

    [HideInInspector]
    public bool m_inUI = false;

    bool m_forceHolster;
    /// <summary>
    /// Setting true also switches the weapon handler to the holster slot, so m_weaponHandler must
    /// already be assigned. Setting false only clears the flag and selects no weapon.
    /// </summary>
    public bool ForceHolster
    {
        get
        {
            return m_forceHolster;
        }
        set
        {
            if (value)
            {
                m_weaponHandler.CurrentWeapon = Pickup.EquipSlots.HolsterSlot;
            }
            m_forceHolster = value;
        }
    }

    [HideInInspector]
    public Sitting m_sitting;
    [HideInInspector]
    public InteractionHandler m_interactionHandler;
    [HideInInspector]
    public PlayerCamera m_playerCamera;
    [HideInInspector]
    public HasControl m_hasControl;
    [HideInInspector]
    public Torso m_torso;
    [HideInInspector]
    public Healing m_healing;
    [HideInInspector]
    public CharacterGearHandler m_characterGearHandler;
    [HideInInspector]
    public HandRight m_rightHand;
    [HideInInspector]
    public Head m_head;
    [HideInInspector]
    public StudioListener m_studioListener;
    [HideInInspector]
    public PlayerDeath m_playerDeath;
    [HideInInspector]
    public Resurection m_resurection;

    [HideInInspector]
    public Hip m_hip;

    [HideInInspector]
    public Holding m_holding;
    [HideInInspector]
    public GroundPickup m_groundPickup;
    [HideInInspector]
    public WeaponDebugger m_weaponDebugger;
    [HideInInspector]
    public WeaponHandler m_weaponHandler;

    [HideInInspector]
    public CameraMovement m_cameraMovement;


    /// <summary>
    /// Searched on every access, unlike m_torso, which Initialize caches once; LockPlayer uses this
    /// form.
    /// </summary>
    public Torso Torso
    {
        get
        {
            return transform.GetComponentInChildren<Torso>();
        }
    }

    public Hip Hip
    {
        get
        {
            return transform.GetComponentInChildren<Hip>();
        }
    }

    [SerializeField]
    private GameObject m_SpawnedInventory;

    [SerializeField]
    public Player2dSFX m_player2dSFX;

    public Damagable bodyDamagable;
    public Damagable headDamagable;

    [SerializeField]
    private GameObject m_inventoryPrefab;
    private Transform m_playerModel;
    private UICharacterCamera m_characterCamera;





    void Awake()
    {
        HasControl h = GetComponent<HasControl>();
        // Initialize runs here only outside network matches. In a network match, m_weaponDebugger
        // is disabled only if it is already assigned.
        if (!PhotonServerConnector.IsNetworkMatch)
        {
            if (h.hasControl)
            {
                Initialize(true);
            }
            else
            {
                Initialize(false);
            }
        }
        else if (m_weaponDebugger)
        {
            m_weaponDebugger.enabled = false;
        }

        // Created in both branches, and after Initialize when it runs, so Initialize must not rely
        // on m_inventory.
        m_inventory = new Inventory();
        m_inventory.Initialize(this);
    }

    public void Initialize(bool local)
    {
        m_sitting = GetComponent<Sitting>();
        m_interactionHandler = GetComponent<InteractionHandler>();
        m_playerModel = TransformExtension.FindChildRecursively(transform, "TabsUnit");
        // Passing true includes inactive children, so a camera that starts disabled is still
        // found. It must carry both a StudioListener and a PostProcessingBehaviour, since both are
        // switched on or off just below.
        m_playerCamera = GetComponentInChildren<PlayerCamera>(true);
        m_hasControl = GetComponent<HasControl>();
        m_torso = GetComponentInChildren<Torso>();
        m_hip = GetComponentInChildren<Hip>();
        m_holding = GetComponent<Holding>();
        m_weaponDebugger = GetComponent<WeaponDebugger>();
        m_weaponHandler = GetComponent<WeaponHandler>();
        m_healing = GetComponent<Healing>();
        m_characterGearHandler = GetComponent<CharacterGearHandler>();
        m_rightHand = GetComponentInChildren<HandRight>();
        m_head = GetComponentInChildren<Head>();
        m_playerDeath = GetComponent<PlayerDeath>();

        m_studioListener = m_playerCamera.GetComponent<StudioListener>();
        var post = m_playerCamera.GetComponent<PostProcessingBehaviour>();
        m_player2dSFX = GetComponentInChildren<Player2dSFX>();
        m_resurection = GetComponent<Resurection>();
        m_cameraMovement = GetComponentInChildren<CameraMovement>();


        m_studioListener.enabled = local;
        post.enabled = local;

        if (local)
        {
            // The local player's head, including its children, and the player model go to layer
            // 13.
            m_head.gameObject.SetLayerRecursively(13);

            localPlayer = this;
            m_playerModel.gameObject.layer = 13;
            m_characterCamera = GetComponentInChildren<UICharacterCamera>();
            m_characterCamera.Initialize();


            // The inventory UI is spawned only outside the MainMenu scene and only if none exists
            // yet, so a repeated local Initialize does not duplicate it.
            if (Application.loadedLevelName != "MainMenu")
            {
                if (InventoryUI.instance == null)
                {
                    Instantiate(m_inventoryPrefab);
                }
            }




        }

    }

    void Start()
    {
        // Players started while no inventory UI exists are not registered with GangstaModeHandler
        // here.
        if (InventoryUI.instance == null)
        {
            return;
        }

        GlobalInstance<GangstaModeHandler>.Instance.RegisterNewPlayer(this);
    }


    public void LockPlayer()
    {
        // Does nothing unless an AssignAllStreamers exists in the scene. If one does, it hands the
        // hip to it, makes the torso Rigidbody kinematic and turns off Gravity on the root object.
        var stream = FindObjectOfType<AssignAllStreamers>();
        if (stream)
        {
            stream.AssignToStreamer(m_hip.transform);
            Torso.GetComponent<Rigidbody>().isKinematic = true;
            transform.root.GetComponent<Gravity>().enabled = false;
        }
    }

    void OnDestroy()
    {
        // Checked first so that teardown still works when no handler instance exists.
        if (GlobalInstance<GangstaModeHandler>.HasInstance)
        {
            GlobalInstance<GangstaModeHandler>.Instance.UnregisterPlayer(this);
        }

        if (m_SpawnedInventory != null)
        {
            GameObject.Destroy(m_SpawnedInventory);
        }
    }
}
