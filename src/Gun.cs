/*
 * Runs a held firearm. Shoot checks the fire-rate timer and the magazine, then spawns and
 * configures a projectile, applies recoil, screen shake and sound, and passes a ShootWrapper to an
 * optional network callback. Update advances that timer, fires the remaining rounds of a burst and
 * decays the spread factor. The Reload coroutines move ammo from the player's inventory into the
 * magazine after half of reloadTime and copy the count into the inventory's weapon slot.
 * LookForAttachments has to be called after attachments change so that muzzle, damage, recoil and
 * projectile follow them, and registered System.Action callbacks observe shots, bursts, the last
 * round and reloads.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class Gun : TABGWeapon
{
    /// <summary>
    /// Stays -1 until the first ChangeFireMode call. Values 0, 1 and 2 match hasSingleFire,
    /// hasBurst and hasFullAuto, and only mode 1 starts a burst in Shoot.
    /// </summary>
    [HideInInspector] public int currentFireMode = -1;
    public bool hasSingleFire = true;
    public bool hasBurst = true;
    public bool hasFullAuto = true;
    public GameObject projectile;
    public GameObject alienProjectile;
    /// <summary>
    /// Rounds per burst in fire mode 1. A value of 0 disables bursts.
    /// </summary>
    public int burst;
    /// <summary>
    /// Rounds of the current burst still to fire. Update keeps calling Shoot while this is above 0,
    /// and Reload(Player) resets it to 0.
    /// </summary>
    private int burstsLeft;
    /// <summary>
    /// Rounds in the magazine. Shoot lowers it by one per shot and mirrors it into the inventory's
    /// weapon slot.
    /// </summary>
    [HideInInspector] public int bullets;
    [HideInInspector] public bool reloading;
    /// <summary>
    /// Copied from AttachmentStats in LookForAttachments and multiplied into each ProjectileHit's
    /// damage.
    /// </summary>
    float damageMultiplier = 1f;
    private HoldableObject m_holdableObject;
    private Landfall.Network.NetworkPlayer m_NetworkOwner;
    [HideInInspector] public Rigidbody rig;
    private Transform shootPosition;
    private Recoil recoil;
    bool supressed;
    AddScreenShake shake;
    /// <summary>
    /// Seconds since the last shot. A shot can fire only once this reaches rateOfFire.
    /// </summary>
    float counter;
    public float extraSpread;
    public float rateOfFire = 0.1f;
    public int bulletsInMag = 30;
    public float reloadTime = 0.5f;
    public bool OnlyInvokeOutOfBulletEvents;
    /// <summary>
    /// Makes outOfBulletsEvent fire once per magazine. Shoot clears it on the last round, and both
    /// Reload overloads set it again.
    /// </summary>
    private bool PlayOutOfBulletsEvent = true;
    ParticleSystem part;
    GunSFX sfx;
    public float ShootEventDelayNumber;
    public UnityEvent shootEvent;
    public float OutOfBulletsEventDelayNumber;
    public UnityEvent outOfBulletsEvent;
    public float ReloadEventDelayNumber;
    public UnityEvent reloadEvent;
    public GameObject m_ammoType;
    private Pickup m_ammoPickup;
    private string m_WeaponType;
    [Header("--PARTICLES--")]
    public float shellDelay;
    ParticleSystem shellParticle;
    /// <summary>
    /// Scales the added spread. It is 0 after a pause, rises by 0.5 per shot up to 1, and decays
    /// toward 0 in Update.
    /// </summary>
    private float firstShotMultiplier = 0f;
    private GenericInputHandler inputHandler;
    /// <summary>
    /// True when a GenericInputHandler is attached. In that case Update fires on its space flag,
    /// and an ongoing reload does not block Shoot.
    /// </summary>
    private bool standalone;

    private AttachmentShootPosition attachmentShootPosition;
    /// <summary>
    /// ADS flag of the most recent shot, reused for the follow-up burst rounds that Update fires.
    /// </summary>
    bool LastShotWasADS;

    void Awake()
    {
        ShellParticle shell = GetComponentInChildren<ShellParticle>();
        if(shell)
        {
            shellParticle = shell.GetComponent<ParticleSystem>();
        }

        rig = GetComponent<Rigidbody>();
        sfx = GetComponent<GunSFX>();
        recoil = GetComponent<Recoil>();
        shake = GetComponent<AddScreenShake>();
        // Default muzzle point. LookForAttachments may replace it with an attachment's shoot
        // position.
        shootPosition = GetComponentInChildren<ShootPosition>().transform;
        part = GetComponentInChildren<ParticleSystem>();

        if (m_ammoType)
        {
            m_ammoPickup = m_ammoType.GetComponent<Pickup>();
        }
        Pickup pickup = GetComponent<Pickup>();
        // The lowercased prefab name from the loot database is the string that
        // WeaponNeedsExtraInfo matches against.
        ItemDataEntry weapon = LootDatabase.Instance.GetDataEntry(pickup.m_itemIndex);
        m_WeaponType = weapon.prefab.name.ToLower();

        m_holdableObject = GetComponent<HoldableObject>();

        inputHandler = GetComponent<GenericInputHandler>();
        if (inputHandler)
        {
            standalone = true;
        }
    }

    private void Start()
    {
        // When the holding player lacks control, the first child ParticleSystem has its scale
        // doubled once at start.
        if (m_holdableObject && m_holdableObject.m_player && !m_holdableObject.m_player.m_hasControl.hasControl
            && part)
        {
            part.transform.localScale *= 2f;
        }
    }

    /// <summary>
    /// Re-reads the attached parts and applies their effect. Call it whenever attachments change.
    /// </summary>
    public void LookForAttachments()
    {
        attachmentShootPosition = GetComponentInChildren<AttachmentShootPosition>();
        // MoveParticleSystems must run before shootPosition is replaced, because it finds muzzle
        // effects by their distance to the old shoot position.
        if (attachmentShootPosition)
        {
            MoveParticleSystems();
            shootPosition = attachmentShootPosition.transform;
        }

        ScopeADS scope = GetComponentInChildren<ScopeADS>();
        if (scope)
        {
            // Passing true also finds an inactive Railing, so mounting a scope switches the
            // railing on.
            Railing r = GetComponentInChildren<Railing>(true);
            if (r)
            {
                r.gameObject.SetActive(true);
            }
        }

        attachment = GetComponentInChildren<AttachmentStats>();
        // The multipliers and suppressor flag change only when an AttachmentStats is found.
        // Without one, the previous values stay.
        if (attachment)
        {
            damageMultiplier = attachment.damageMultiplier;
            recoil.multiplier = attachment.recoilMultiplier;
            supressed = attachment.suppressor;

            // An alien attachment swaps in alienProjectile when one is set. Otherwise Shoot
            // converts every hit of each shot into a pass-through ray.
            if(attachment.alien && alienProjectile)
            {
                projectile = alienProjectile;
            }
        }
    }

    private void MoveParticleSystems()
    {
        ParticleSystem[] parts = GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < parts.Length; i++)
        {
            // Any particle system within 0.1 units of the current muzzle moves to the attachment's
            // muzzle. If the attachment removes the muzzle, that system is deactivated first.
            if (Vector3.Distance(parts[i].transform.position, shootPosition.position) < 0.1f)
            {
                if (attachmentShootPosition.removeMuzzle)
                {
                    parts[i].gameObject.SetActive(false);
                }

                parts[i].transform.position = attachmentShootPosition.transform.position;
            }
        }
    }

    void Update()
    {
        // While dual wielding and not reloading, the gun reloads by itself when the magazine is
        // empty. For a full magazine, Reload returns at once unless bulletsInMag is 0.
        if (isDualWeilding)
        {
            if (!reloading)
            {
                if (bullets == bulletsInMag || bullets <= 0)
                {
                    ReloadGun();
                }
            }
        }

        counter += Time.deltaTime;
        // Follow-up burst rounds pass burstShot as true so that Shoot does not restart the burst.
        // Each one still waits for counter to reach rateOfFire, so burst rounds come rateOfFire
        // seconds apart.
        if (burstsLeft > 0)
        {
            Shoot(null, LastShotWasADS, null, true);
        }

        if (firstShotMultiplier > 0)
        {
            // Lerp with 5 times deltaTime removes that fraction each frame. At 60 fps that is
            // about 8% per frame, leaving under 1% after one second.
            firstShotMultiplier = Mathf.Lerp(firstShotMultiplier, 0, Time.deltaTime * 5f);
        }

        if(inputHandler && inputHandler.space)
        {
            Attack();
        }
    }
    private void OnEnable()
    {
        // Starting the timer at rateOfFire lets the first shot after enabling fire at once.
        counter = rateOfFire;
    }

    public void Attack()
    {
        // Fires from the hip, with no shooter transform and no network callback.
        Shoot(null, false);
    }

    public void Shoot(Transform shooter, bool ADS, System.Action<Landfall.Network.ShootWrapper> networkShootAction = null, bool burstShot = false, Landfall.Network.ShootDirectionWrapper directionWrapper = null)
    {
        bool offlinePlay = false;
        if (m_holdableObject)
        {
            // If the holding player lacks control, the reload and magazine checks below are
            // skipped, so ammo never blocks those shots.
            offlinePlay = !m_holdableObject.m_player.m_hasControl.hasControl;
        }
        if (counter >= rateOfFire)
        {
            if (offlinePlay == false)
            {
                if (reloading && !standalone) return;
                if (bullets <= 0)
                {
                    // The empty click plays only on the frame the fire action was pressed, so
                    // holding the trigger on an empty magazine does not repeat it.
                    if (TABGInput.PlayerActions.Instance.Fire.WasPressed)
                    {
                        sfx.PlayEmptySound();
                    }
                    return;
                }
            }

            if(burst > 0)
            {
                // Example with burst 3 in mode 1: burstsLeft becomes 3, the decrement below makes
                // it 2, and Update fires the other two rounds.
                if(!burstShot)
                {
                    if(currentFireMode == 1)
                    {
                        burstsLeft = burst;
                    }
                }
            }

            if (burstsLeft > 0)
            {
                burstsLeft--;
            }

            if (shellParticle)
            {
                shellParticle.Play();
            }

            // bullets still holds the pre-shot count here, so a value of 1 means this shot empties
            // the magazine. This callback runs on every such shot, not only once per magazine.
            if(bullets == 1)
            {
                if(m_OutOfBulletsAction != null)
                    m_OutOfBulletsAction();
            }

            // On the last round, shootEvent is suppressed when OnlyInvokeOutOfBulletEvents is set,
            // and outOfBulletsEvent fires, delayed if a delay is configured.
            if (PlayOutOfBulletsEvent && bullets == 1)
            {
                if (OnlyInvokeOutOfBulletEvents == false)
                {
                    //Checks if a delay has been added then counts the seconds untill it invokes the event or just invokes it directly
                    if (0 < ShootEventDelayNumber)
                    {
                        StartCoroutine(ShootEventdelay());
                    }
                    else
                    {
                        shootEvent.Invoke();
                    }
                }

                //Checks if a delay has been added then counts the seconds untill it invokes the event or just invokes it directly
                if (0 < OutOfBulletsEventDelayNumber)
                {
                    StartCoroutine(OutOfBulletsEventdelay());
                }
                else
                {
                    outOfBulletsEvent.Invoke();
                }

                
                PlayOutOfBulletsEvent = false;
            }
            else
            {
                //Checks if a delay has been added then counts the seconds untill it invokes the event or just invokes it directly
                if (0 < ShootEventDelayNumber)
                {
                    StartCoroutine(ShootEventdelay());
                }
                else
                {
                    shootEvent.Invoke();
                }
            }

            // The decrement comes after the event checks above, which rely on the pre-shot count.
            bullets--;


            if (m_OnShootAction != null)
            {
                m_OnShootAction();
            }

            if(m_OnBurstStartAction != null && !burstShot)
            {
                if(currentFireMode == 1)
                    m_OnBurstStartAction();
            }

            // Keeps the ammo stored for this weapon slot equal to the magazine contents.
            if (m_holdableObject)
            {
                m_holdableObject.m_player.m_inventory.SetWeaponAmmo(weaponSlot, bullets);
            }

            if (player == Player.localPlayer)
            {
                InventoryUI.RepaintInventory();
            }
            counter = 0;

            if (part)
            {
                part.Play();
            }

            // Ownership given to each hit: the holder's control flag, or true when no
            // HoldableObject is attached.
            bool hasControl = false;
            if (m_holdableObject)
                hasControl = m_holdableObject.m_player.m_hasControl.hasControl;
            else
                hasControl = true;

            GameObject newProjectile = null;
            if (projectile)
            {
                Vector3 positon = shootPosition.position;
                Quaternion rotation = shootPosition.rotation;
                // A direction wrapper replaces the muzzle pose with the position and rotation it
                // carries.
                if(directionWrapper != null)
                {
                    positon = directionWrapper.Position;
                    rotation = directionWrapper.Direction;
                }
                newProjectile = Instantiate(projectile, positon, rotation);
                // Moves the projectile 0.05 units back along its own forward axis.
                newProjectile.transform.position += newProjectile.transform.forward * -0.05f;

                if(directionWrapper != null)
                {
                    // Wrapped shots tag the projectile with the holder's NetworkPlayer index. The
                    // lookup is cached in m_NetworkOwner and reused by later shots.
                    m_NetworkOwner = m_holdableObject.m_player.GetComponent<Landfall.Network.NetworkPlayer>();
                    if(m_NetworkOwner != null)
                    {
                        byte index = m_NetworkOwner.Index;
                        newProjectile.AddComponent<NetworkOwner>().Init(index, null);
                    } 
                }

                CountEvent countEvent = newProjectile.GetComponent<CountEvent>();
                if (countEvent)
                {
                    countEvent.enabled = true;
                    // Projectiles with a CountEvent get a NetworkOwner from the cached player when
                    // none was added above, including on shots without a wrapper once the cache is
                    // set.
                    if (m_NetworkOwner != null && newProjectile.GetComponent<NetworkOwner>() == null)
                    {
                        m_NetworkOwner = m_holdableObject.m_player.GetComponent<Landfall.Network.NetworkPlayer>();
                        byte index = m_NetworkOwner.Index;
                        newProjectile.AddComponent<NetworkOwner>().Init(index, null);
                    }
                }
                TrejectoryCalculator l_TrejCal = newProjectile.GetComponent<TrejectoryCalculator>();
                if (l_TrejCal)
                {
                    l_TrejCal.enabled = true;

                }

                Pickup p = newProjectile.GetComponent<Pickup>();
                if (p)
                {
                    p.shouldNotBeCulled = true;
                }

                ProjectileHit[] hits = newProjectile.GetComponentsInChildren<ProjectileHit>();
                for (int i = 0; i < hits.Length; i++)
                {
                    if (attachment)
                    {
                        if (attachment.bulletMaterial)
                        {
                            MeshRenderer r = hits[i].GetComponentInChildren<MeshRenderer>();
                            if (r)
                            {
                                r.sharedMaterial = attachment.bulletMaterial;
                            }
                        }
                        if (attachment.addedEffect)
                        {
                            newEffect = Instantiate(attachment.addedEffect, hits[i].transform.position, hits[i].transform.rotation);
                            newEffect.transform.parent = hits[i].transform;
                        }

                        // With an alien attachment but no alienProjectile, each hit is rebuilt in
                        // place. Its trails are swapped for a RaycastAllTrail, it survives impacts
                        // and passes through everything, and it flies straight with a forward
                        // force of 2000 and no gravity.
                        if (attachment.alien && !alienProjectile)
                        {
                            if(newEffect)
                                newEffect.GetComponentInChildren<TrailAnimation>().parent = attachment.transform;
                            RaycastTrail trail = hits[i].GetComponent<RaycastTrail>();
                            if (trail)
                            {
                                Destroy(trail);
                            }
                            BouncyRayCastTrail trail2 = hits[i].GetComponent<BouncyRayCastTrail>();
                            if (trail2)
                            {
                                Destroy(trail2);
                            }

                            hits[i].gameObject.AddComponent<RaycastAllTrail>();
                            hits[i].destroyOnHit = false;
                            hits[i].goThroughAll = true;

                            MoveTransform trans = hits[i].GetComponent<MoveTransform>();
                            if (trans)
                            {
                                trans.gravity = 0;
                                trans.startForce = Vector3.forward * 2000f;
                                trans.startForceWorld = Vector3.zero;
                            }
                        }
                    }

                    // Scales the damage of this spawned instance's hit by the attachment
                    // multiplier.
                    hits[i].damage *= damageMultiplier;
                    hits[i].gunThatShotMe = transform;
                    hits[i].SetOwnership(hasControl);

                    // All three trail types receive the same fixed layer mask.
                    RaycastTrail trail3 = hits[i].GetComponent<RaycastTrail>();
                    if (trail3)
                    {
                        trail3.mask = 132005887;
                    }
                    BouncyRayCastTrail trail4 = hits[i].GetComponent<BouncyRayCastTrail>();
                    if (trail4)
                    {
                        trail4.mask = 132005887;
                    }
                    RaycastAllTrail trail5 = hits[i].GetComponent<RaycastAllTrail>();
                    if (trail5)
                    {
                        trail5.mask = 132005887;
                    }



                }

                LastShotWasADS = ADS;

                RandomizeRotation rotator = newProjectile.GetComponent<RandomizeRotation>();
                float aimerSpread = 0;
                if(!ADS)
                {
                    aimerSpread = 2;
                }
                if (rotator)
                {
                    // Example: with extraSpread 1 and hip fire the base is 3. Three quick shots
                    // add 0, 1.5 and 3, because the multiplier is read before it rises at the end
                    // of Shoot.
                    rotator.spread += (extraSpread + aimerSpread) * firstShotMultiplier;
                }

                SpawnerHolder spawnerHolder = newProjectile.GetComponent<SpawnerHolder>();
                if(spawnerHolder)
                {
                    if(shooter)
                    {
                        spawnerHolder.spawner = shooter;
                    }
                }
            }
            if (recoil)
            {
                recoil.AddRecoil(ADS);
            }

            if (shake)
            {
                // Aiming down sights halves the screen shake.
                if (ADS)
                {
                    shake.DoShake(0.5f);
                }
                else
                {
                    shake.DoShake(1f);
                }
            }

            if (sfx)
            {
                if (!supressed)
                {
                    sfx.PlayShootSound(shootPosition.position);
                }
                else
                {
                    sfx.PlaySupressedSound(shootPosition.position);
                }
            }

            Landfall.Network.ShootWrapper wrapper;
            // Weapons matched by WeaponNeedsExtraInfo send the muzzle position and rotation. All
            // others send a wrapper built from true and the default WeaponType.
            if (WeaponNeedsExtraInfo())
            {
                wrapper = new Landfall.Network.ShootWrapper(shootPosition.position, shootPosition.rotation);
                Debug.Log(shootPosition.position + " " + shootPosition.rotation);
            }
            else
            {
                wrapper = new Landfall.Network.ShootWrapper(true, default(WeaponType));
            }

            //NETWORK
            if (networkShootAction != null)
            {
                networkShootAction(wrapper);
            }

            // Each shot adds 0.5 to the spread factor, clamped to 1, so the third quick shot
            // reaches full spread.
            firstShotMultiplier = Mathf.Clamp(firstShotMultiplier + 0.5f, 0f, 1f);
        }
    }

    private bool WeaponNeedsExtraInfo()
    {
        // Compares the lowercased prefab name from Awake. Only the two listed names return true.
        switch(m_WeaponType)
        {
            case "rocket launcher":
                return true;
            case "mgl":
                return true;
            default:
                break;
        }

        return false;
    }

    #region Inventory
    /// <summary>
    /// Always returns 0. The reload itself uses the count passed in.
    /// </summary>
    public int ReloadGun(int b)
    {
        StartCoroutine(Reload(player, b));
        return 0;
    }

    public int ReloadGun()
    {
        StartCoroutine(Reload(player));
        //Calculate the ammo left over
        int comUpAmmo = player.m_inventory.HowManyExistsInInventoryOfType(m_ammoPickup.m_itemIndex);
        // Counted before the coroutine removes any ammo, because RemoveItem runs only after the
        // wait. Example: 50 in inventory, mag 30, 10 loaded gives 50 - 20 = 30, and 5 in inventory
        // gives -15.
        return comUpAmmo - (bulletsInMag - bullets);
    }

    /// <summary>
    /// Reads the available ammo from the inventory itself. Its guards run in order: no ammo,
    /// already reloading, magazine already full.
    /// </summary>
    public IEnumerator Reload(Player player)
    {
        int ammo = player.m_inventory.HowManyExistsInInventoryOfType(m_ammoPickup.m_itemIndex);
        if (ammo <= 0)
        {
            yield break;
        }

        if (reloading) yield break;
        if (bullets == bulletsInMag && bulletsInMag != 0) yield break;

        if(m_OnReloadAction != null)
        {
            m_OnReloadAction();
        }

        int bulletsToAdd = bulletsInMag - bullets;

        if (sfx)
        {
            sfx.PlayReloadSound();
        }

        // Reloading cancels the rest of a burst.
        if(burstsLeft > 0)
        {
            burstsLeft = 0;
        }

        //Checks if a delay has been added then counts the seconds untill it invokes the event or just invokes it directly
        if (0 < ReloadEventDelayNumber)
        {
            StartCoroutine(ReloadEventdelay());
        }
        else
        {
            reloadEvent.Invoke();
        }

        //Resets out or bullets event
        PlayOutOfBulletsEvent = true;

        // Example: mag 30 with 12 loaded needs 18. With 50 in inventory it asks for 18; with 10 it
        // asks for 10, giving 22 loaded.
        if (ammo > bulletsToAdd)
        {
            ammo = bulletsToAdd;
        }

        reloading = true;
        // reloading stays true through the wait, which blocks non-standalone Shoot calls and
        // further reloads.
        yield return new WaitForSeconds(reloadTime * 0.5f);
        // Only the count that RemoveItem reports as removed is added to the magazine.
        int SuccessfullyAdded = player.m_inventory.RemoveItem(m_ammoPickup.m_itemIndex, ammo);

        if(SuccessfullyAdded > 0)
        {
            bullets += SuccessfullyAdded;
            player.m_inventory.SetWeaponAmmo(weaponSlot, bullets);
        }

        reloading = false;
        InventoryUI.RepaintInventory();

        if(m_DoneReloadIngAction != null)
        {
            m_DoneReloadIngAction();
        }
    }

    /// <summary>
    /// Takes the available ammo as an argument instead of counting the inventory. It caps the
    /// refill at that amount and adds bulletsToAdd after the wait, rather than RemoveItem's result.
    /// </summary>
    public IEnumerator Reload(Player player, int ammo)
    {
        if (ammo <= 0)
        {
            yield break;
        }

        if (reloading) yield break;
        if (bullets == bulletsInMag && bulletsInMag != 0) yield break;

        int bulletsToAdd = bulletsInMag - bullets;

        if(bulletsToAdd > ammo)
        {
            bulletsToAdd = ammo;
        }

        if (sfx)
        {
            sfx.PlayReloadSound();
        }

        //Checks if a delay has been added then counts the seconds untill it invokes the event or just invokes it directly
        if (0 < ReloadEventDelayNumber)
        {
            StartCoroutine(ReloadEventdelay());
        }
        else
        {
            reloadEvent.Invoke();
        }

        //Resets out or bullets event
        PlayOutOfBulletsEvent = true;

        if (m_OnReloadAction != null)
        {
            m_OnReloadAction();
        }

        reloading = true;
        yield return new WaitForSeconds(reloadTime * 0.5f);
        player.m_inventory.RemoveItem(m_ammoPickup.m_itemIndex, bulletsToAdd);
        bullets += bulletsToAdd;

        reloading = false;
        player.m_inventory.SetWeaponAmmo(weaponSlot, bullets);
        InventoryUI.RepaintInventory();

        if (m_DoneReloadIngAction != null)
        {
            m_DoneReloadIngAction();
        }
    }

    /// <summary>
    /// Moves the slot's stored rounds back into the inventory as ammo items, then empties both the
    /// slot and the magazine.
    /// </summary>
    public void ReturnBulletsInMag(Pickup.EquipSlots equipSlot, Inventory invetory)
    {
        invetory.AddItem(m_ammoType.GetComponent<Pickup>().m_itemIndex, invetory.GetWeaponAmmo(equipSlot));
        invetory.SetWeaponAmmo(equipSlot, 0);
        bullets = 0;
    }
    #endregion

    /// <summary>
    /// Steps through modes 0, 1 and 2, skipping disabled ones and wrapping to 0. The guard above
    /// this ensures the recursive calls always find an enabled mode.
    /// </summary>
    public int ChangeFireMode(bool changeByForce = true)
    {
        if(hasSingleFire == false && hasBurst == false && hasFullAuto == false)
        {
            Debug.LogError("WHAT UP FAM. YOU THOUGH YOU WOULD GIVE YOUR GUN NO FIRE MODES. THINK AGAIN");
            return -1;
        }

        // Every mode change also pops the gun upward with a velocity change of 2.
        rig.AddForce(Vector3.up * 2f, ForceMode.VelocityChange);
        if(changeByForce)
        {
            currentFireMode++;
        }

        if(currentFireMode == 0 && hasSingleFire == false)
        {
            currentFireMode++;
        }

        if(currentFireMode == 1 && hasBurst == false)
        {
            currentFireMode++;
        }

        // Example with only burst enabled: mode 1 advances to 2, resets to 0, and the recursive
        // call steps past the disabled mode 0 back to 1, which is returned.
        if(currentFireMode == 2 && hasFullAuto == false)
        {
            currentFireMode = 0;
            ChangeFireMode(false);
        }
        if(currentFireMode > 2)
        {
            currentFireMode = 0;
            ChangeFireMode(false);
        }

        return currentFireMode;
    }


    #region Events
    /// <summary>
    /// Each delay coroutine waits its configured number of seconds and then invokes the matching
    /// UnityEvent.
    /// </summary>
    private IEnumerator ShootEventdelay()
    {
        yield return new WaitForSeconds(ShootEventDelayNumber);
        shootEvent.Invoke();
    }
    private IEnumerator OutOfBulletsEventdelay()
    {
        yield return new WaitForSeconds(OutOfBulletsEventDelayNumber);
        outOfBulletsEvent.Invoke();
    }
    private IEnumerator ReloadEventdelay()
    {
        yield return new WaitForSeconds(ReloadEventDelayNumber);
        reloadEvent.Invoke();
    }
    #endregion

    #region Actions
    /// <summary>
    /// Handlers are combined with +=, so several listeners can register and each one runs per call.
    /// </summary>
    public void AddReloadAction(System.Action action)
    {
        m_OnReloadAction += action;
    }
    public void AddShootAction(System.Action action)
    {
        m_OnShootAction += action;
    }
    public void AddBurstStartAction(System.Action action)
    {
        m_OnBurstStartAction += action;
    }
    public void AddOutOfBulletsAction(System.Action action)
    {
        m_OutOfBulletsAction += action;
    }
    public void AddDoneReloadingAction(System.Action action)
    {
        m_DoneReloadIngAction += action;
    }

    /// <summary>
    /// Drops every registered callback when the gun is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        m_DoneReloadIngAction = null;
        m_OutOfBulletsAction = null;
        m_OnShootAction = null;
        m_OnBurstStartAction = null;
        m_OnReloadAction = null;
    }
    #endregion

    #region Variables
    private AttachmentStats attachment;
    /// <summary>
    /// Most recently spawned attachment effect. It is kept across shots.
    /// </summary>
    private GameObject newEffect;
    private System.Action m_OnReloadAction;
    private System.Action m_OnShootAction;
    private System.Action m_OnBurstStartAction;
    private System.Action m_DoneReloadIngAction;
    private System.Action m_OutOfBulletsAction;
    #endregion
}
