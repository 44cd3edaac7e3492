/*
 * Spawns, holsters and removes the visible weapon objects for a player, and routes attack, reload,
 * fire-mode and aim input to the weapons held in each hand. Setting CurrentWeapon (from key input
 * in Update or from other code) destroys every spawned weapon through KillAllWeapons and then
 * rebuilds them: unequipped slots go to back holster points, and the chosen slot is spawned active
 * and equipped, together with the other of slots 2 and 3 when dual wielding. Remote players are
 * rebuilt instead by NetworkChangeWeapons from item ids and attachment ids. Shots are stored
 * through the SetNetworkShoot callback and read out once by DidShoot.
 */
using Landfall.Network;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using TABGInput;
using UnityEngine;

/// <summary>
/// Responsibilities:
/// - Handles weapons and melee
/// - handles accordingly in network/locally
/// - using the player attributes
/// </summary>
public class WeaponHandler : MonoBehaviour
{
    #region Fields
    /// <summary>
    /// Which hand throws the next unarmed punch; it is flipped after every punch, so punches
    /// alternate right, left, right.
    /// </summary>
    private bool punchRight = true;
    /// <summary>
    /// Backing field of CurrentWeapon. Update compares against it directly, so pressing the key for
    /// the slot already held does nothing.
    /// </summary>
    private Pickup.EquipSlots currentWeapon = Pickup.EquipSlots.WeaponSlot01;

    /// <summary>
    /// Weapons in the main (right) and off (left) hand, set by SetWeapon. Both are cleared before
    /// every rebuild, and left only gets a value from the off-hand equip path.
    /// </summary>
    [HideInInspector] public Weapon leftWeapon, rightWeapon;
    /// <summary>
    /// Transform of the main weapon's ScopeADS child, else its ADS child, else null.
    /// </summary>
    [HideInInspector] public Transform gunADS;
    [HideInInspector] public float ADSFOV;
    [HideInInspector] public float SCOPEADSFOV;

    /// <summary>
    /// Camera culling masks: the full mask is used when the main weapon is not aimed, the ads mask
    /// while it is.
    /// </summary>
    public LayerMask m_fullMask;
    public LayerMask m_adsMask;

    Camera m_camera;
    private Player player;
    private Holding m_holding;
    private InteractionHandler interactionHandler;

    private Transform weapon01OnBack, weapon02OnBack, weapon03OnBack;


    private CameraMovement camMove;

    private MeleeWeapon leftPunch, rightPunch;
    private PlayerDeath death;
    private ProgressBar progress;

    /// <summary>
    /// Visual-only copy of the equipped throwable, parented to the right hand. While it exists and
    /// the throwable slot is current, Update and FixedUpdate forward per-frame throw handling to
    /// the interaction handler.
    /// </summary>
    private Transform m_throwingObjectPreview;

    Swimming swimming;

    public bool isDualWeilding;
    #endregion

    /// <summary>
    /// Listeners added through AddOnChangedWeaponAction, called at the end of every OnWeaponChanged
    /// with the new slot.
    /// </summary>
    private Action<Pickup.EquipSlots> m_OnChangedWeaponAction;

    //Cached
    private TABGInput.PlayerActions m_PlayerActions;

    #region EditorFunctions
    /// <summary>
    /// Caches components from this object and its children; PlayerCamera is searched including
    /// inactive children.
    /// </summary>
    private void Awake()
    {
        death = GetComponent<PlayerDeath>();
        interactionHandler = GetComponent<InteractionHandler>();
        player = GetComponent<Player>();
        camMove = GetComponentInChildren<CameraMovement>();
        rightPunch = GetComponentInChildren<HandRight>().GetComponent<MeleeWeapon>();
        leftPunch = GetComponentInChildren<HandLeft>().GetComponent<MeleeWeapon>();
        progress = this.GetComponentInChildren<ProgressBar>();
        swimming = GetComponent<Swimming>();
        m_camera = GetComponentInChildren<PlayerCamera>(true).GetComponent<Camera>();
        m_holding = GetComponent<Holding>();
    }

    private void Start()
    {
        m_PlayerActions = TABGInput.PlayerActions.Instance;
    }

    /// <summary>
    /// Setting this rebuilds the player's weapon objects for the new slot; reading only returns the
    /// stored slot.
    /// </summary>
    public Pickup.EquipSlots CurrentWeapon
    {
        get
        {
            return currentWeapon;
        }
        set
        {
            // Any held throwable preview is removed on every set, even when the set is then
            // refused by ForceHolster.
            if (m_throwingObjectPreview)
            {
                Destroy(m_throwingObjectPreview.gameObject);
            }

            // While the player is forced to holster, the set is ignored and currentWeapon keeps
            // its old value.
            if (player.ForceHolster) { return; }
            // HolsterSlot passes through OnWeaponChanged and then the block below, so its weapons
            // are killed and respawned on the back a second time.
            if (value != Pickup.EquipSlots.ThrowableSlot)
            {
                OnWeaponChanged(value);
            }

            // With a throwable or nothing in hand, all three weapon slots are rebuilt as
            // back-holstered copies and both hand references are cleared.
            if (value == Pickup.EquipSlots.ThrowableSlot || value == Pickup.EquipSlots.HolsterSlot)
            {

                rightWeapon = null;
                leftWeapon = null;
                KillAllWeapons();
                SpawnWeaponOnBack(Pickup.EquipSlots.WeaponSlot01);
                SpawnWeaponOnBack(Pickup.EquipSlots.WeaponSlot02);
                SpawnWeaponOnBack(Pickup.EquipSlots.WeaponSlot03);

                if (value == Pickup.EquipSlots.ThrowableSlot)
                {
                    Pickup grenade = player.m_inventory.GetEquipmentInSlot(Pickup.EquipSlots.ThrowableSlot);

                    // With no throwable equipped no preview is made, so the Update hooks stay
                    // idle.
                    if (grenade)
                    {
                        //Instanstiate a wee copy of this
                        Pickup copy = Pickup.Instantiate(grenade.gameObject).GetComponent<Pickup>();
                        copy.transform.parent = player.m_rightHand.transform;
                        copy.transform.rotation = Quaternion.LookRotation(player.m_rightHand.transform.right);
                        // Placed at the right hand's first child and aimed along the hand's right
                        // axis, then recentered by the interaction handler.
                        copy.transform.position = player.m_rightHand.transform.GetChild(0).position;

                        interactionHandler.RecenterObject(copy.gameObject);
                        if (player == Player.localPlayer)
                        {
                            // Only the local player's preview is moved to layer 13.
                            copy.gameObject.SetLayerRecursively(13);
                        }

                        //Remove physics
                        Rigidbody rb = copy.GetComponent<Rigidbody>();
                        // The Rigidbody is removed so the copy stays parented to the hand instead
                        // of being simulated; the Pickup component is then destroyed too, leaving
                        // only the visual.
                        if (rb) { Destroy(rb); }

                        m_throwingObjectPreview = copy.transform;
                        Destroy(copy);
                    }
                }
            }

            if (player == Player.localPlayer)
            {
                InventoryUI.RepaintInventory();
            }

            // Stored after the rebuild, so while the rebuild runs the field still holds the
            // previous slot.
            currentWeapon = value;
        }
    }

    /// <summary>
    /// Destroys all spawned weapons and respawns them for newSlot: other weapon slots go on the
    /// back, the slot's item is spawned active with its saved ammo and fire mode and equipped in
    /// the main hand, and in dual mode the other of slots 2 and 3 is equipped in the off hand.
    /// </summary>
    public void OnWeaponChanged(Pickup.EquipSlots newSlot)
    {
        rightWeapon = null;
        leftWeapon = null;

        KillAllWeapons();

        // Dual wielding holds only if slots 2 and 3 both hold pickups whose prefredSlot is
        // WeaponSlot03; if either is empty or differs, the inventory flag is switched off as well,
        // so the toggle is undone.
        bool Dual = player.m_inventory.dualWielding;

        if (Dual)
        {
            Pickup slot2 = player.m_inventory.GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot02);
            Pickup slot3 = player.m_inventory.GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot03);

            if (!slot2)
                Dual = false;

            if (!slot3)
                Dual = false;

            if (slot2)
            {
                if (slot2.prefredSlot != Pickup.EquipSlots.WeaponSlot03) { Dual = false; }
            }

            if (slot3)
            {
                if (slot3.prefredSlot != Pickup.EquipSlots.WeaponSlot03) { Dual = false; }
            }

            if (!Dual) { player.m_inventory.dualWielding = false; }
        }

        // Spawn back gun/gear
        if (newSlot != Pickup.EquipSlots.WeaponSlot01)
        { SpawnWeaponOnBack(Pickup.EquipSlots.WeaponSlot01); }
        else //Spawn correct weapon
        { Dual = false; }

        // Choosing slot 1 ends dual mode for this rebuild, but the inventory flag is left as it
        // was.
        isDualWeilding = Dual;

        // In dual mode neither slot 2 nor slot 3 goes on the back, since both are spawned into the
        // hands below.
        if (newSlot != Pickup.EquipSlots.WeaponSlot02 && !Dual)
        { SpawnWeaponOnBack(Pickup.EquipSlots.WeaponSlot02); }

        if (newSlot != Pickup.EquipSlots.WeaponSlot03 && !Dual)
        { SpawnWeaponOnBack(Pickup.EquipSlots.WeaponSlot03); }


        //Spawn prefab and add direct reference
        Pickup pickup = player.m_inventory.GetEquipmentInSlot(newSlot);

        if (pickup)
        {
            // Spawned active, so it is not holstered, and for the local player its attachments are
            // attached active.
            pickup = SpawnWeapon(pickup, newSlot, true);
            pickup.TABGWeapon.Setup(newSlot, Dual, player);

            Gun gun = pickup.Gun;
            if (gun)
            {
                // Ammo and fire mode are kept per slot in the inventory, so they are copied onto
                // each fresh gun instance.
                gun.bullets = player.m_inventory.GetWeaponAmmo(newSlot);
                gun.currentFireMode = player.m_inventory.GetWeaponFireMode(newSlot);
            }

            player.m_inventory.SetEquipmentPickup(newSlot, pickup.gameObject);
            player.m_interactionHandler.Equip(pickup, false);
        }
        else
        {
            // Empty slot: the hand is equipped with nothing, passing the dual flag on.
            player.m_interactionHandler.Equip(null, Dual);
        }

        // The off-hand weapon is the other of slots 2 and 3; for example, newSlot 3 puts slot 2 in
        // the off hand and newSlot 2 puts slot 3 there.
        if (Dual)
        {
            Pickup.EquipSlots otherSlot = Pickup.EquipSlots.WeaponSlot03;
            if (newSlot == Pickup.EquipSlots.WeaponSlot03)
            { otherSlot = Pickup.EquipSlots.WeaponSlot02; }

            pickup = player.m_inventory.GetEquipmentInSlot(otherSlot);
            if (pickup)
            {
                pickup = SpawnWeapon(pickup, otherSlot, true);
                InvertThis inv = pickup.GetComponentInChildren<InvertThis>();
                if (inv)
                {
                    // An InvertThis child is mirrored on X so the off-hand copy is flipped.
                    inv.transform.localScale = new Vector3(-1, 1, 1);
                }
                pickup.TABGWeapon.Setup(otherSlot, Dual, player);


                Gun gun = pickup.Gun;
                if (gun)
                {
                    gun.bullets = player.m_inventory.GetWeaponAmmo(otherSlot);
                    gun.currentFireMode = player.m_inventory.GetWeaponFireMode(otherSlot);
                }

                TABGWeapon weapon = pickup.TABGWeapon;
                if (weapon)
                {
                    player.m_inventory.SetEquipmentPickup(otherSlot, pickup.gameObject);
                    // Equip2 receives the off-hand weapon, where Equip above received the main
                    // one.
                    player.m_interactionHandler.Equip2(pickup);
                }
            }
        }

        if (m_OnChangedWeaponAction != null)
        { m_OnChangedWeaponAction.Invoke(newSlot); }
    }

    /// <summary>
    /// Destroys the spawned instance of each of the three weapon slots and clears its reference in
    /// the inventory; the inventory items themselves stay. The throwable preview is not touched
    /// here.
    /// </summary>
    public void KillAllWeapons()
    {
        //Kill prefabs directly
        GameObject prefab = player.m_inventory.GetEquipmentPickup(Pickup.EquipSlots.WeaponSlot01);
        if (prefab) { GameObject.Destroy(prefab); }
        player.m_inventory.SetEquipmentPickup(Pickup.EquipSlots.WeaponSlot01, null);

        prefab = player.m_inventory.GetEquipmentPickup(Pickup.EquipSlots.WeaponSlot02);
        if (prefab) { GameObject.Destroy(prefab); }
        player.m_inventory.SetEquipmentPickup(Pickup.EquipSlots.WeaponSlot02, null);

        prefab = player.m_inventory.GetEquipmentPickup(Pickup.EquipSlots.WeaponSlot03);
        if (prefab) { GameObject.Destroy(prefab); }
        player.m_inventory.SetEquipmentPickup(Pickup.EquipSlots.WeaponSlot03, null);

    }

    /// <summary>
    /// Spawns a holstered copy of the slot's item, registers it as the slot's spawned instance and
    /// calls Strip on it; an empty slot spawns nothing.
    /// </summary>
    public void SpawnWeaponOnBack(Pickup.EquipSlots slot)
    {
        Pickup pickup = player.m_inventory.GetEquipmentInSlot(slot);
        if (!pickup) { return; }

        Pickup pick = SpawnWeapon(pickup, slot);
        player.m_inventory.SetEquipmentPickup(slot, pick.gameObject);
        pick.Strip(player);
    }

    /// <summary>
    /// Instantiates a copy of p at the origin for slot and returns it, or null when p is null.
    /// Attachments are read only for the local player, so a remote player's copy gets none here. An
    /// inactive copy is holstered at the back point that matches its slot; slots other than the
    /// three weapon slots match no case.
    /// </summary>
    private Pickup SpawnWeapon(Pickup p, Pickup.EquipSlots slot, bool active = false)
    {
        if (!p) { return null; }

        //Instanstiate a wee copy of this
        Pickup copy = Pickup.Instantiate(p.gameObject, Vector3.zero, Quaternion.identity).GetComponent<Pickup>();
        copy.shouldNotBeCulled = true;
        copy.GetComponent<Rigidbody>().isKinematic = false;
        if (player == Player.localPlayer)
        {
            copy.Equipablecamera.On(slot);
        }

        // The empty defaults keep the attachment loop from running for remote players.
        int[] attachIDs = new int[0];
        Pickup.AttatchSlot[] attachments = new Pickup.AttatchSlot[0];
        if (player == Player.localPlayer)
            attachments = player.m_inventory.GetAllAttatchedSlots(slot, out attachIDs);

        for (int i = 0; i < attachments.Length; i++)
        {
            // attachIDs[i] is the item index for attachments[i]. Each one is a new instance
            // attached to the copy, and it is active only when the copy itself is active.
            WeaponAttatchment att = Pickup.Instantiate(player.m_inventory.GetPickupFromIndex(attachIDs[i]).gameObject).GetComponent<WeaponAttatchment>();

            if (Player.localPlayer == this.player)
            {
                copy.TABGWeapon.Attatch(att, active);
            }
            else
            {
                copy.TABGWeapon.Attatch(att, false);
            }
        }

        // The local player's copies go on layer 14, 15 or 16 for slot 1, 2 or 3.
        if (player == Player.localPlayer)
        {
            switch (slot)
            {
                case Pickup.EquipSlots.WeaponSlot01:
                    copy.gameObject.SetLayerRecursively(14);
                    break;
                case Pickup.EquipSlots.WeaponSlot02:
                    copy.gameObject.SetLayerRecursively(15);
                    break;
                case Pickup.EquipSlots.WeaponSlot03:
                    copy.gameObject.SetLayerRecursively(16);
                    break;
            }
        }

        if (!active)
        {
            switch (slot)
            {
                case Pickup.EquipSlots.WeaponSlot01:
                    copy.TABGWeapon.Holster(player, TABGWeapon.GunHolsterPoint.Slot01);
                    break;
                case Pickup.EquipSlots.WeaponSlot02:
                    copy.TABGWeapon.Holster(player, TABGWeapon.GunHolsterPoint.Slot02);
                    break;
                case Pickup.EquipSlots.WeaponSlot03:
                    copy.TABGWeapon.Holster(player, TABGWeapon.GunHolsterPoint.Slot03);
                    break;
            }
        }



        return copy;
    }
    #endregion


    #region UpdateFunctions
    /// <summary>
    /// Throw physics steps run here and frame steps in Update, both only while a preview exists and
    /// the throwable slot is current.
    /// </summary>
    private void FixedUpdate()
    {
        if (m_throwingObjectPreview && CurrentWeapon == Pickup.EquipSlots.ThrowableSlot)
        {
            player.m_interactionHandler.OnHoldingThrowObjectFixedUpdate();
        }
    }

    /// <summary>
    /// Runs the throw hooks for any player, then handles the local player's slot, grenade, reload
    /// and aim input, skipping all of it while down, dead or typing in chat.
    /// </summary>
    private void Update()
    {
        if (m_throwingObjectPreview && CurrentWeapon == Pickup.EquipSlots.ThrowableSlot)
        {
            player.m_interactionHandler.OnHoldingThrowObjectUpdate();
        }

        if (Player.localPlayer == null || player != Player.localPlayer)
        { return; }
        if (death.isDown || death.dead)
        { return; }
        if (TABGChat.inChat)
        {
            return;
        }

        if (m_PlayerActions.ToggleDualWield.WasPressed)
        {
            player.m_inventory.dualWielding = !player.m_inventory.dualWielding;
            // Assigning the same slot again rebuilds the weapons so the toggled dual flag takes
            // effect; OnWeaponChanged switches it back off if slots 2 and 3 don't qualify.
            CurrentWeapon = CurrentWeapon;
        }

        // The else-if chain allows at most one slot change per frame, checked in the order slot 1,
        // 2, 3, grenade, holster.
        if (m_PlayerActions.PrimarySlot.WasPressed && currentWeapon != Pickup.EquipSlots.WeaponSlot01)
        {
            CurrentWeapon = Pickup.EquipSlots.WeaponSlot01;
            InventoryUI.RepaintInventory();
        }
        else if (m_PlayerActions.SecondarySlot.WasPressed && currentWeapon != Pickup.EquipSlots.WeaponSlot02)
        {
            CurrentWeapon = Pickup.EquipSlots.WeaponSlot02;
            InventoryUI.RepaintInventory();
        }
        else if (m_PlayerActions.ThirdSlot.WasPressed && currentWeapon != Pickup.EquipSlots.WeaponSlot03)
        {
            CurrentWeapon = Pickup.EquipSlots.WeaponSlot03;
            InventoryUI.RepaintInventory();
        }
        else if (m_PlayerActions.GrenadeSlot.WasPressed)
        {
            Pickup grenade = Player.localPlayer.m_inventory.GetEquipmentInSlot(Pickup.EquipSlots.ThrowableSlot);
            // With an empty throw slot, the first grenade type found in the inventory is moved
            // into it with its full inventory count; if there is none the slot stays empty, and
            // the switch below still happens.
            if (!grenade)
            {
                //Try to set throwing slot to the first grenade in your inventory
                var grens = Player.localPlayer.m_inventory.GetAllGrenadeTypesInInventory();
                Pickup nextGrenadePickup = null;
                // The loop runs at most once and takes grens[0].
                for (int i = 0; i < grens.Length; i++)
                {
                    nextGrenadePickup = LootDatabase.Instance.GetDataEntry(grens[0]).pickup;
                    InventoryUI.RepaintInventory();
                    break;
                }

                if (nextGrenadePickup)
                {
                    Player.localPlayer.m_inventory.PutObjectsInThrowSlot(
                        nextGrenadePickup.m_itemIndex,
                        Player.localPlayer.m_inventory.GetCountOfItemInInventory(nextGrenadePickup.m_itemIndex));
                }
            }
            else
            {
                // Pressing the key again while already holding a grenade cycles types: the current
                // stack goes back to the inventory and the next type in the list takes the slot,
                // wrapping around.
                if (CurrentWeapon == Pickup.EquipSlots.ThrowableSlot && grenade.GetComponent<Grenade>())
                {
                    //Change grenades
                    Player.localPlayer.m_inventory.RemoveObjectsInThrowSlot(
                        grenade.m_itemIndex,
                        Player.localPlayer.m_inventory.GetCountInThrowSlot(grenade.m_itemIndex));

                    var grens = Player.localPlayer.m_inventory.GetAllGrenadeTypesInInventory();

                    Pickup nextGrenadePickup = null;
                    bool foundGrenade = false;
                    // Example with grens A, B, C: holding B, i=1 finds B and takes grens[2]=C;
                    // holding C, i=2 is the last index, so it wraps to grens[0]=A; with a single
                    // type, grens[0] is always picked.
                    for (int i = 0; i < grens.Length; i++)
                    {
                        nextGrenadePickup = LootDatabase.Instance.GetDataEntry(grens[i]).pickup;

                        if (nextGrenadePickup.m_itemIndex == grenade.m_itemIndex)
                        {
                            foundGrenade = true;
                        }

                        // The last-index check comes before the found check, so grens[i + 1] never
                        // reads past the array.
                        if (i == grens.Length - 1)
                        {
                            nextGrenadePickup = LootDatabase.Instance.GetDataEntry(grens[0]).pickup;
                            break;
                        }
                        if (foundGrenade)
                        {
                            nextGrenadePickup = LootDatabase.Instance.GetDataEntry(grens[i + 1]).pickup;
                            break;
                        }
                    }

                    if (nextGrenadePickup)
                    {
                        Player.localPlayer.m_inventory.PutObjectsInThrowSlot(
                            nextGrenadePickup.m_itemIndex,
                            Player.localPlayer.m_inventory.GetCountOfItemInInventory(nextGrenadePickup.m_itemIndex));
                    }
                }
            }

            // The slot is set even when no grenade was found, leaving the hands empty.
            CurrentWeapon = Pickup.EquipSlots.ThrowableSlot;
            InventoryUI.RepaintInventory();
        }
        else if (m_PlayerActions.Holster.WasPressed && currentWeapon != Pickup.EquipSlots.HolsterSlot)
        {
            CurrentWeapon = Pickup.EquipSlots.HolsterSlot;
            InventoryUI.RepaintInventory();
        }

        // The left gun reloads only when the right gun's ReloadGun returned a positive value,
        // which is passed on to it; without a right gun, the left gun is not reloaded.
        if (m_PlayerActions.Reload.WasPressed)
        {
            int value = 0;
            if (rightWeapon && rightWeapon.gun)
            {
                value = rightWeapon.gun.ReloadGun();
            }
            if (leftWeapon && leftWeapon.gun && value > 0)
            {
                leftWeapon.gun.ReloadGun(value);
            }
        }

        // Both weapons copy the camera's ADS flag each frame. The culling mask follows only the
        // main weapon, so with no main weapon it stays as last set.
        if (camMove)
        {
            if (leftWeapon)
            {
                leftWeapon.isADS = camMove.ADS;
            }

            if (rightWeapon)
            {
                rightWeapon.isADS = camMove.ADS;

                if (rightWeapon.isADS)
                {
                    m_camera.cullingMask = m_adsMask;
                }
                else
                {
                    m_camera.cullingMask = m_fullMask;
                }
            }
        }
    }

    /// <summary>
    /// Called per hand when a weapon is equipped; the main hand also refreshes the aim transform
    /// and the FOVs. isDualWeilding becomes true for the off hand and false for the main hand, so
    /// the last call decides it.
    /// </summary>
    public void SetWeapon(Weapon g, bool mainHand)
    {
        if (mainHand)
        {
            rightWeapon = g;

            //Get ADS
            ADS holospot = g.GetComponentInChildren<ADS>();
            ScopeADS scope = g.GetComponentInChildren<ScopeADS>();
            // A scope is preferred over a holo sight for the aim transform.
            if (scope)
            {
                gunADS = scope.transform;
            }
            else if (holospot)
            {
                gunADS = holospot.transform;
            }
            else
            {
                gunADS = null;
            }

            //Change ADSFOV of weapon
            ADSFOV = g.ADSFOV;
            ScopeCam sc = g.GetComponentInChildren<ScopeCam>(false);
            RedDot red = g.GetComponentInChildren<RedDot>();
            // A RedDot sets both FOVs. Otherwise an active ScopeCam's camera fov becomes the scope
            // FOV and the weapon's ADSFOV is kept; with neither, SCOPEADSFOV is 0.
            if (red)
            {
                SCOPEADSFOV = red.FOV;
                ADSFOV = red.FOV;
            }
            else if (sc)
            {
                SCOPEADSFOV = sc.GetComponent<Camera>().fov;
            }
            else
            {
                SCOPEADSFOV = 0;
            }
        }
        else
        {
            leftWeapon = g;
        }

        if (!mainHand)
        {
            isDualWeilding = true;
        }
        else
        {
            isDualWeilding = false;
        }

        //Fetch all rigs so they can be ignored by bullethit
        GetComponent<RigidbodyHolder>().FetchAllRigs();
    }

    /// <summary>
    /// Held attack with the chosen hand's weapon; nothing happens while swimming or when that hand
    /// is empty.
    /// </summary>
    public void HoldAttack(bool shootWithRightGun, bool ADS)
    {
        if (swimming.isSwimming) { return; }

        if (shootWithRightGun)
        {
            if (rightWeapon)
            {
                rightWeapon.Attack(transform.root, ADS, true, null, SetNetworkShoot);
            }
        }
        else
        {
            if (leftWeapon)
            {
                leftWeapon.Attack(transform.root, ADS, true, null, SetNetworkShoot);
            }
        }
    }

    /// <summary>
    /// Single-press attack; only the right weapon receives the direction wrapper. With both hands
    /// empty and no throwable selected, a punch is thrown instead, and a non-null
    /// RemoteStopShooting marks that punch as remote.
    /// </summary>
    public void PressAttack(bool shootWithRightGun, bool ADS, Action RemoteStopShooting = null, ShootDirectionWrapper directionWrapper = null)
    {
        if (swimming.isSwimming) { return; }
        if (shootWithRightGun)
        {
            if (rightWeapon)
            {
                rightWeapon.Attack(transform.root, ADS, false, RemoteStopShooting, SetNetworkShoot, directionWrapper);
            }
        }
        else
        {
            if (leftWeapon)
            {
                leftWeapon.Attack(transform.root, ADS, false, RemoteStopShooting, SetNetworkShoot);
            }
        }

        if (!rightWeapon && !leftWeapon && currentWeapon != Pickup.EquipSlots.ThrowableSlot)
        {
            Punch(RemoteStopShooting != null);
        }

        // An attack press stops any running progress bar action.
        if (progress)
        {
            progress.StopAllProgress(string.Empty);
        }
    }

    /// <summary>
    /// Cycles each held gun's fire mode and saves it in the inventory: the right gun's under
    /// currentWeapon, the left gun's under the other dual slot (slot 3 unless the current slot is
    /// 3, then slot 2).
    /// </summary>
    public void SwitchFireMode()
    {
        if (rightWeapon && rightWeapon.gun)
        {
            player.m_inventory.SetWeaponFireMode(currentWeapon, rightWeapon.gun.ChangeFireMode(true));
        }
        if (leftWeapon && leftWeapon.gun)
        {
            Pickup.EquipSlots otherSlot = currentWeapon == Pickup.EquipSlots.WeaponSlot03 ? Pickup.EquipSlots.WeaponSlot02 : Pickup.EquipSlots.WeaponSlot03;
            player.m_inventory.SetWeaponFireMode(otherSlot, leftWeapon.gun.ChangeFireMode(true));
        }

        if (Player.localPlayer == player)
            InventoryUI.RepaintInventory();
    }

    private void Punch(bool remote)
    {
        if (punchRight)
        {
            rightPunch.Attack(SetNetworkShoot, remote, true);
        }
        else
        {
            leftPunch.Attack(SetNetworkShoot, remote, true);

        }

        punchRight = !punchRight;
    }
    #endregion

    #region Network Stuff


    /// <summary>
    /// Callback passed to every attack. It stores the latest shot until DidShoot collects it, so an
    /// unread earlier shot is replaced.
    /// </summary>
    private void SetNetworkShoot(ShootWrapper wrap)
    {
        m_NetworkShootWrapper = wrap;
        if (m_NetworkShootWrapper.HasDirection)
        {
        }
    }

    private ShootWrapper m_NetworkShootWrapper;
    /// <summary>
    /// Returns the stored shot and clears it, so each shot is reported once and null means no shot
    /// since the previous call.
    /// </summary>
    public ShootWrapper DidShoot()
    {
        var temp = m_NetworkShootWrapper;
        m_NetworkShootWrapper = null;
        return temp;
    }


    /// <summary>
    /// Rebuilds a remote player's weapons from item ids and a flag byte. slot holds EquipSlots
    /// flags, and attachments holds two ids per weapon slot in the order slot 1, 2, 3, with -1 for
    /// none; a negative weapon id spawns nothing.
    /// </summary>
    public void NetworkChangeWeapons(int weapon01, int weapon02, int weapon03, byte slot, int[] attachments)
    {
        rightWeapon = null;
        leftWeapon = null;

        KillAllWeapons();

        Pickup.EquipSlots enumSlot = (Pickup.EquipSlots)slot;

        // Dual when both the slot 2 and slot 3 bits are set; the throwable bit then decides which
        // of the two is the main weapon.
        bool Dual = ((enumSlot & Pickup.EquipSlots.WeaponSlot02) != 0) && ((enumSlot & Pickup.EquipSlots.WeaponSlot03) != 0);
        bool throwSlot = ((enumSlot & Pickup.EquipSlots.ThrowableSlot) != 0);

        int att1, att2;

        int attach01 = -1;
        int attach02 = -1;
        // An empty attachment array is treated as six -1 entries, meaning no attachments on any
        // slot.
        if (attachments.Length == 0)
        {
            attachments = new int[6] { -1, -1, -1, -1, -1, -1 };
        }

        att1 = attachments[0];
        att2 = attachments[1];

        // Spawn back gun/gear
        if (enumSlot != Pickup.EquipSlots.WeaponSlot01)
        { SpawnWeaponOnBackNetworkRemote(Pickup.EquipSlots.WeaponSlot01, weapon01, att1, att2); }
        else //Spawn correct weapon
        {
            Dual = false;

            // The slot that is not put on the back keeps its attachment pair in attach01 and
            // attach02 for the main weapon.
            attach01 = att1;
            attach02 = att2;
        }

        isDualWeilding = Dual;

        att1 = attachments[2];
        att2 = attachments[3];

        if (enumSlot != Pickup.EquipSlots.WeaponSlot02 && !Dual)
        { SpawnWeaponOnBackNetworkRemote(Pickup.EquipSlots.WeaponSlot02, weapon02, att1, att2); }
        else
        {
            // In dual mode slots 2 and 3 both reach their else branches, so slot 3's pair
            // overwrites slot 2's and is the pair used for the main weapon.
            attach01 = att1;
            attach02 = att2;
        }

        att1 = attachments[4];
        att2 = attachments[5];

        if (enumSlot != Pickup.EquipSlots.WeaponSlot03 && !Dual)
        { SpawnWeaponOnBackNetworkRemote(Pickup.EquipSlots.WeaponSlot03, weapon03, att1, att2); }
        else
        {
            attach01 = att1;
            attach02 = att2;
        }

        //Spawn prefab and add direct reference
        int itemIndex = -1;
        // A combined flag value matches none of these, leaving -1 unless the dual branch below
        // sets it.
        if (enumSlot == Pickup.EquipSlots.WeaponSlot01) { itemIndex = weapon01; }
        if (enumSlot == Pickup.EquipSlots.WeaponSlot02) { itemIndex = weapon02; }
        if (enumSlot == Pickup.EquipSlots.WeaponSlot03) { itemIndex = weapon03; }

        // In dual mode the throwable bit makes slot 2 the main weapon, otherwise slot 3; for
        // example, flags 2|3 without the throwable bit give main slot 3 and off-hand slot 2.
        if (isDualWeilding)
        {
            if (throwSlot)
            {
                itemIndex = weapon02;
                enumSlot = Pickup.EquipSlots.WeaponSlot02;
            }
            else
            {
                itemIndex = weapon03;
                enumSlot = Pickup.EquipSlots.WeaponSlot03;
            }
        }

        // Nothing is equipped when the resolved id is negative.
        if (itemIndex < 0) { return; }
        Pickup pickup = LootDatabase.Instance.GetDataEntry(itemIndex).pickup;

        if (pickup)
        {
            pickup = SpawnWeaponNetworkRemote(pickup, enumSlot, attach01, attach02, true);
            pickup.TABGWeapon.Setup(enumSlot, Dual, player);
            player.m_inventory.SetEquipmentPickup(enumSlot, pickup.gameObject);
            player.m_interactionHandler.Equip(pickup, false);
        }
        else
        {
            player.m_interactionHandler.Equip(null, Dual);
        }

        if (Dual)
        {
            Pickup.EquipSlots otherSlot = Pickup.EquipSlots.WeaponSlot03;
            if (enumSlot == Pickup.EquipSlots.WeaponSlot03)
            { otherSlot = Pickup.EquipSlots.WeaponSlot02; }

            // The off-hand pickup is spawned with SpawnWeapon, which for a non-local player adds
            // no attachments and sets no layer.
            if (otherSlot == Pickup.EquipSlots.WeaponSlot03)
            {
                pickup = LootDatabase.Instance.GetDataEntry(weapon03).pickup;
            }
            else if (otherSlot == Pickup.EquipSlots.WeaponSlot02)
            {
                pickup = LootDatabase.Instance.GetDataEntry(weapon02).pickup;
            }

            if (pickup)
            {
                pickup = SpawnWeapon(pickup, otherSlot, true);
                InvertThis inv = pickup.GetComponentInChildren<InvertThis>();
                if (inv)
                {
                    inv.transform.localScale = new Vector3(-1, 1, 1);
                }
                pickup.TABGWeapon.Setup(otherSlot, Dual, player);

                player.m_inventory.SetEquipmentPickup(otherSlot, pickup.gameObject);
                player.m_interactionHandler.Equip2(pickup);
            }
        }
    }

    private List<int> GetAttachmentsForNetworkSend(int[] attach, Pickup.AttatchSlot[] slots)
    {
        List<int> send = new List<int>(2);

        if (attach.Length <= 0)
        {
            send.Add(-1);
            send.Add(-1);
        }
        else if (attach.Length == 1)
        {
            if (slots[0] == Pickup.AttatchSlot.Barrel)
            {
                send.Add(attach[0]);
                send.Add(-1);
            }
            else
            {
                send.Add(-1);
                send.Add(attach[0]);
            }
        }
        else
        {
            if (slots[0] == Pickup.AttatchSlot.Barrel)
            {
                send.Add(attach[0]);
                send.Add(attach[1]);
            }
            else
            {
                send.Add(attach[1]);
                send.Add(attach[0]);
            }
        }

        return send;
    }

    /// <summary>
    /// Listeners accumulate; nothing in this class removes them.
    /// </summary>
    public void AddOnChangedWeaponAction(Action<Pickup.EquipSlots> a)
    {
        m_OnChangedWeaponAction += a;
    }

    /// <summary>
    /// Spawns a holstered copy of item id for a remote player, with up to two attachment ids, and
    /// registers it for slot; a negative id spawns nothing.
    /// </summary>
    public void SpawnWeaponOnBackNetworkRemote(Pickup.EquipSlots slot, int id, int attach1, int attach2)
    {
        if (id < 0) { return; }
        Pickup pickup = LootDatabase.Instance.GetDataEntry(id).pickup;
        pickup.shouldNotBeCulled = true;
        if (!pickup) { return; }

        Pickup pick = SpawnWeaponNetworkRemote(pickup, slot, attach1, attach2, false);
        player.m_inventory.SetEquipmentPickup(slot, pick.gameObject);
        pick.Strip(player);
    }

    /// <summary>
    /// Remote counterpart of SpawnWeapon: attachments come from explicit ids, skipped when negative
    /// and never active, and the layer comes from bulletProofOnBack rather than from the slot.
    /// </summary>
    private Pickup SpawnWeaponNetworkRemote(Pickup p, Pickup.EquipSlots slot, int attach1, int attach2, bool active = false)
    {
        if (!p) { return null; }

        //Instanstiate a wee copy of this
        Pickup copy = Pickup.Instantiate(p.gameObject, Vector3.zero, Quaternion.identity).GetComponent<Pickup>();

        copy.shouldNotBeCulled = true;

        // Layer 27 unless the item is marked bulletProofOnBack, in which case layer 0.
        if (!copy.bulletProofOnBack)
        {
            copy.gameObject.SetLayerRecursively(27);
        }
        else
        {
            copy.gameObject.SetLayerRecursively(0);
        }

        copy.GetComponent<Rigidbody>().isKinematic = false;

        if (attach1 >= 0)
        {
            WeaponAttatchment att = Pickup.Instantiate(player.m_inventory.GetPickupFromIndex(attach1).gameObject).GetComponent<WeaponAttatchment>();

            copy.TABGWeapon.Attatch(att, false);
        }

        if (attach2 >= 0)
        {
            WeaponAttatchment att = Pickup.Instantiate(player.m_inventory.GetPickupFromIndex(attach2).gameObject).GetComponent<WeaponAttatchment>();
            copy.TABGWeapon.Attatch(att, false);
        }

        if (!active)
        {
            switch (slot)
            {
                case Pickup.EquipSlots.WeaponSlot01:
                    copy.TABGWeapon.Holster(player, TABGWeapon.GunHolsterPoint.Slot01);
                    break;
                case Pickup.EquipSlots.WeaponSlot02:
                    copy.TABGWeapon.Holster(player, TABGWeapon.GunHolsterPoint.Slot02);
                    break;
                case Pickup.EquipSlots.WeaponSlot03:
                    copy.TABGWeapon.Holster(player, TABGWeapon.GunHolsterPoint.Slot03);
                    break;
            }
        }



        return copy;
    }

    #endregion

    #region Destroy
    /// <summary>
    /// Destroys the weapons still held in either hand; back-holstered copies are not destroyed
    /// here.
    /// </summary>
    private void OnDestroy()
    {
        if (this.leftWeapon != null)
        {
            GameObject.Destroy(this.leftWeapon.gameObject);
        }

        if (this.rightWeapon != null)
        {
            GameObject.Destroy(this.rightWeapon.gameObject);
        }
    }
    #endregion
}
