/*
 * Connects one character rig to the network handler, in both directions. For the locally
 * controlled player, Update adds up frame time and, about 20 times a second, reads input, hip
 * position, look angles and shooting from sibling components and sends them through
 * PhotonServerHandler. For remote players, Update and LateUpdate move all of the rig's rigidbodies
 * toward the position stored in the TABGPlayerClient record: they lerp each frame and snap when
 * the gap grows too large. Public methods take events already decoded from the server (damage,
 * healing, weapons, seats, reviving, spectating) and pass them to the matching sibling components.
 * GetControl, or Start in simulation mode, must run first, because m_inited gates all per-frame
 * work.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TABG;
using UnityEngine;
using UnityEngine.PostProcessing;

namespace Landfall.Network
{
    public class NetworkPlayer : MonoBehaviour
    {
        /// <summary>
        /// When ticked, Start binds this rig to the simulated local player and drives it as a
        /// remote rig, with no control.
        /// </summary>
        [SerializeField]
        private bool m_SIMULATE;
        /// <summary>
        /// Seconds between outgoing updates, set in Awake from MSG_PER_SECOND: 1 / 20 = 0.05 s.
        /// </summary>
        private float m_SendRate;
        /// <summary>
        /// Time gathered since the last update was sent. Only a completed send resets it.
        /// </summary>
        private float m_Counter;
        private Vector3 m_Position;
        private Transform m_Hip;
        private Transform m_Yrot;
        private Transform m_Xrot;
        /// <summary>
        /// Child transform used only as scratch space. ApplyRemoteUpdates writes the received Euler
        /// angles to it, then reads back a quaternion to lerp toward.
        /// </summary>
        private Transform m_SpectateHaxRotator;
        /// <summary>
        /// Per-frame lerp factors for remote position. They are chosen again each frame in
        /// ApplyRemoteUpdates, depending on skydiving.
        /// </summary>
        private float m_LerpSpeedY;
        private float m_LerpSpeedXZ;
        public PhotonServerHandler m_NetworkManager;
        private TABGPlayerClient m_Player;
        private readonly int MSG_PER_SECOND = 20;
        /// <summary>
        /// Cleared by HaltNetwork and set by OpenNetwork. When false, TickSendCounter never calls
        /// SendUpdate.
        /// </summary>
        private bool m_SendPackages = true;
        /// <summary>
        /// Copied from the player record in GetControl, and used as this player's id in damage and
        /// effect messages.
        /// </summary>
        private byte m_Index;
        private HasControl m_ControlObject;
        private InteractionHandler m_PickupHandler;
        private InputHandler m_InputHandler;
        private PlayerDeath m_PlayerDeath;
        private Resurection m_Resurection;
        private TABGChat m_ChatHandler;
        private InteractionHandler m_InteractionHandler;
        private WeaponHandler m_Weaponhandler;
        private CharacterGearHandler m_GearHandler;
        private Healing m_Healing;
        private Standing m_Standing;
        private Rigidbody[] m_Rigidbodies;
        private Transform m_Camera;
        private Sitting m_Sitting;
        private Car m_CurrentCar;
        private Seat m_CurrentSeat;
        private bool m_IsDriving;
        private bool m_IsInsideCar;
        public byte Index => m_Index;
        /// <summary>
        /// False until GetControl or the simulation Start runs. Also cleared when OnDamaged finds
        /// the player dead. Update and LateUpdate do nothing while it is false.
        /// </summary>
        private bool m_inited;
        private bool m_HasControl;
        private bool m_IsSkydiving;
        private bool m_IsSpectatingThis;
        [SerializeField]
        private int m_chunkX;
        [SerializeField]
        private int m_chunkY;
        [SerializeField]
        private float m_positionCheckTime = 0.5f;
        /// <summary>
        /// Set by StartRegHealth. Cleared when health reaches 100 or any damage arrives.
        /// </summary>
        private bool m_ReggingHealth;
        /// <summary>
        /// True between sending FullAutoStart and FullAutoStop. It keeps a held trigger from
        /// resending the start message on every tick.
        /// </summary>
        private bool m_IsCurrentlyFullAuto;
        /// <summary>
        /// Bullet count taken when full auto started, plus one. HandleShooting subtracts the
        /// current count from it to report how many rounds the burst used.
        /// </summary>
        private int m_AmmoWhenStartedFullAuto;
        /// <summary>
        /// InitReferences must run before InitListeners, because the listeners attach to the weapon
        /// and gear handlers it looks up.
        /// </summary>
        private void Awake()
        {
            m_SendRate = 1f / MSG_PER_SECOND;
            InitReferences();
            InitListeners();
        }
        private void Start()
        {
            if (m_SIMULATE)
            {
                m_Player = SimulateMovementController.LocalPlayer;
                GetComponent<HasControl>().ChangeControl(false);
                m_inited = true;
                m_HasControl = false;
                m_PlayerDeath.AddOnDamageEvent(new Action<Vector3, ForceWrapper, byte>(OnSimulatedDamaged));
            }
        }
        /// <summary>
        /// Reads every sibling and child component once. m_PickupHandler and m_InteractionHandler
        /// both refer to the same InteractionHandler component.
        /// </summary>
        private void InitReferences()
        {
            m_Hip = GetComponentInChildren<Hip>().transform;
            m_Yrot = transform.GetComponentInChildren<MouseYLook>().transform;
            m_Xrot = transform.GetComponentInChildren<RotateByMouseInput>().transform;
            m_Camera = transform.GetComponentInChildren<PlayerCamera>(true).transform;
            m_SpectateHaxRotator = transform.FindChildRecursively("SpectateHaxRotator");
            m_PickupHandler = GetComponent<InteractionHandler>();
            m_InputHandler = GetComponent<InputHandler>();
            m_PlayerDeath = GetComponent<PlayerDeath>();
            m_Sitting = GetComponent<Sitting>();
            m_Resurection = GetComponent<Resurection>();
            m_ChatHandler = GetComponent<TABGChat>();
            m_InteractionHandler = GetComponent<InteractionHandler>();
            m_Weaponhandler = GetComponent<WeaponHandler>();
            m_GearHandler = GetComponent<CharacterGearHandler>();
            m_Healing = GetComponent<Healing>();
            m_Standing = GetComponent<Standing>();
            m_ControlObject = GetComponent<HasControl>();
            InitRigidbodies();
        }
        /// <summary>
        /// Runs only for remote rigs, from GetControl. It turns off the IgnoreLocalAxis component
        /// under the yaw transform, if one exists.
        /// </summary>
        private void DisableUnwantedThings()
        {
            IgnoreLocalAxis ignoreLocalAxis = m_Xrot.GetComponentInChildren<IgnoreLocalAxis>(true);
            if (ignoreLocalAxis)
            {
                ignoreLocalAxis.enabled = false;
            }
        }
        /// <summary>
        /// Numbers the rigidbodies in the order GetComponentsInChildren returns them and stores
        /// each number on its RigidBodyIndex component. Addforce later receives that number over
        /// the network and uses it to index m_Rigidbodies, so both ends need the same child order.
        /// </summary>
        private void InitRigidbodies()
        {
            Rigidbody[] rigidbodies = GetComponentsInChildren<Rigidbody>();
            int count = rigidbodies.Length;
            m_Rigidbodies = new Rigidbody[count];
            for (byte b = 0; b < count; b++)
            {
                Rigidbody rigidbody = rigidbodies[b];
                rigidbody.gameObject.FetchComponent<RigidBodyIndex>().Init(b);
                m_Rigidbodies[b] = rigidbody;
            }
        }
        private void InitListeners()
        {
            m_Weaponhandler.AddOnChangedWeaponAction(new Action<Pickup.EquipSlots>(OnWeaponChanged));
            m_GearHandler.AddOnAttachedGearAction(new Action(OnChangedGear));
        }

        /// <summary>
        /// Main entry point once the server has assigned this rig. It stores the player record and
        /// manager, switches input control on or off, subscribes OnDamaged to PlayerDeath and
        /// starts the per-frame loop. For remote rigs it also turns off visual control and the
        /// local-only axis component.
        /// </summary>
        public void GetControl(PhotonServerHandler manager, bool control, TABGPlayerClient player)
        {
            m_Player = player;
            m_Index = m_Player.PlayerIndex;
            m_ControlObject.ChangeControl(control);
            m_NetworkManager = manager;
            m_inited = true;
            m_HasControl = control;
            m_PlayerDeath.AddOnDamageEvent(new Action<Vector3, ForceWrapper, byte>(OnDamaged));
            GetComponent<Player>().Initialize(control);
            if (!control)
            {
                DisableUnwantedThings();
                m_ControlObject.ChangeVisualControl(false);
            }
        }
        /// <summary>
        /// The local player sends and remote players receive. Health regeneration then runs for
        /// both.
        /// </summary>
        private void Update()
        {
            if (!m_inited)
            {
                return;
            }
            if (m_HasControl)
            {
                TickSendCounter();
            }
            else
            {
                ApplyRemoteUpdates();
            }
            // Regeneration adds 2.5 health per second. Going from 50 to 100 takes 20 s. The last
            // step can go slightly past 100, and the next frame then sees >= 100 and stops.
            if (m_ReggingHealth)
            {
                float health = m_Player.Health;
                if (health >= 100f)
                {
                    m_ReggingHealth = false;
                    return;
                }
                health += 2.5f * Time.deltaTime;
                m_Player.UpdateHealth(health);
                m_PlayerDeath.AssignNewHealth(health);
            }
        }
        /// <summary>
        /// Only a Taser effect is sent to the server, as WeaponEffect.Tase with its multiplier.
        /// Other effect types are ignored.
        /// </summary>
        public void DoEffect(PlayerEffect effect, float multiplier)
        {
            if (effect is Taser)
            {
                WeaponEffect w = WeaponEffect.Tase;
                m_NetworkManager.ClientDoEffect(m_Index, w, multiplier);
            }
        }
        public void ShowChatMessage(string message)
        {
            m_ChatHandler.NetworkShowChatMessage(message);
        }
        public void UpdateFireState(FiringMode mode, ShootDirectionWrapper wrap)
        {
            m_InputHandler.NetworkShoot(mode, wrap);
        }
        /// <summary>
        /// PlayerDeath calls this after it has applied damage. The new health is reported to the
        /// server and regeneration is cancelled. A specificAttacker of 255 (byte.MaxValue) means no
        /// particular attacker.
        /// </summary>
        private void OnDamaged(Vector3 dir, ForceWrapper forceWrap, byte specificAttacker = 255)
        {
            float health = m_PlayerDeath.health;
            m_NetworkManager.DamageEntity(m_Index, health, dir, forceWrap, specificAttacker);
            m_ReggingHealth = false;
            // Only the first drop to zero or below, while not already down, runs Kill(false).
            // Afterwards PlayerDeath is either dead, which stops all per-frame work, or down.
            if (health <= 0f && !m_PlayerDeath.isDown)
            {
                m_PlayerDeath.Kill(false);
                if (m_PlayerDeath.dead)
                {
                    m_inited = false;
                }
                else if (m_PlayerDeath.isDown)
                {
                    m_Player.Down();
                    // The wording depends on who sees it. The controlled player sees who downed
                    // them, or a self-down message when there is no attacker. A remote rig going
                    // down is shown to the local viewer as their own kill.
                    if (m_HasControl)
                    {
                        if (specificAttacker != byte.MaxValue)
                        {
                            TABGPlayerClient player = m_NetworkManager.GetPlayer(specificAttacker);
                            m_NetworkManager.ShowDownEvent("YOU WERE DOWNED BY " + player.PlayerName);
                        }
                        else
                        {
                            m_NetworkManager.ShowDownEvent("YOU DOWNED: YOURSELF!");
                        }
                    }
                    else
                    {
                        m_NetworkManager.ShowDownEvent("YOU DOWNED: " + m_Player.PlayerName);
                    }
                }
            }
        }
        private void OnSimulatedDamaged(Vector3 dir, ForceWrapper wrapper, byte specificAttacker)
        {
            _ = m_PlayerDeath.health;
        }
        /// <summary>
        /// Remote-only per-frame step. If no packet arrived in the last 0.2 s the rig is left alone
        /// rather than moved toward stale data.
        /// </summary>
        private void ApplyRemoteUpdates()
        {
            if (m_Player.TimeSinceLastPackage() > 0.2f)
            {
                return;
            }
            Vector2 playerRotation = m_Player.PlayerRotation;
            m_SpectateHaxRotator.eulerAngles = new Vector3(playerRotation.x, playerRotation.y, 0f);
            // Lerp factor of deltaTime * 4. At 60 fps that is about 0.067, so roughly 7% of the
            // remaining turn is closed each frame.
            m_Xrot.rotation = Quaternion.Lerp(m_Xrot.rotation, m_SpectateHaxRotator.rotation, Time.deltaTime * 4f);
            // Inside a car only the look rotation is applied. The car carries the body, and
            // LateUpdate copies the hip back into the record.
            if (m_IsInsideCar)
            {
                return;
            }
            if (m_IsSkydiving)
            {
                m_LerpSpeedY = 1f;
                m_LerpSpeedXZ = 1f;
            }
            else
            {
                m_LerpSpeedY = 5f;
                m_LerpSpeedXZ = 10f;
            }
            // Horizontal and vertical use separate factors. At 60 fps on foot, XZ closes about 17%
            // of the gap per frame (10 * 0.0167) and Y about 8% (5 * 0.0167). While skydiving both
            // close about 1.7%.
            Vector3 lerpedXZ = Vector3.Lerp(m_Hip.position, m_Player.PlayerPosition, Time.deltaTime * m_LerpSpeedXZ);
            Vector3 lerpedY = Vector3.Lerp(m_Hip.position, m_Player.PlayerPosition, Time.deltaTime * m_LerpSpeedY);
            // One delta, taken from the hip, is applied to every rigidbody, so the whole ragdoll
            // shifts together and keeps its pose.
            Vector3 moveDelta = new Vector3(lerpedXZ.x, lerpedY.y, lerpedXZ.z) - m_Hip.position;
            // Only a simulated rig that is down skips the move. Every non-simulated rig moves
            // whether down or not.
            if (!m_SIMULATE || !m_PlayerDeath.isDown)
            {
                Rigidbody[] rigidbodies = GetComponentsInChildren<Rigidbody>();
                foreach (Rigidbody rigidbody in rigidbodies)
                {
                    rigidbody.MovePosition(rigidbody.position + moveDelta);
                }
            }
            // Decodes bits 0 to 6 in the same order SendUpdate packs them. Bit 7, the jump bit, is
            // not read here.
            byte movementType = m_Player.MovementType;
            bool isWalkingForward = movementType.IsBitSet(0);
            bool isWalkingBackward = movementType.IsBitSet(1);
            bool isStrafing = movementType.IsBitSet(2);
            bool isSpringting = movementType.IsBitSet(3);
            bool isCrouching = movementType.IsBitSet(4);
            bool isProne = movementType.IsBitSet(5);
            bool isGMode = movementType.IsBitSet(6);
            m_InputHandler.SetMovementFlags(isWalkingForward, isWalkingBackward, isStrafing, isSpringting, isCrouching, isProne, isGMode);
            Vector3 movementDirection = m_Player.MovementDirection;
            m_InputHandler.ChangeMovementVector(movementDirection);
            // ADS state is applied only to the rig currently being spectated.
            if (m_IsSpectatingThis)
            {
                bool adsState = m_Player.IsADS;
                m_InputHandler.ChangeADSState(adsState);
            }
        }
        /// <summary>
        /// Runs after the lerp in Update and corrects large gaps for remote rigs.
        /// </summary>
        private void LateUpdate()
        {
            if (!m_inited)
            {
                return;
            }
            if (!m_HasControl)
            {
                // In a car, the record's position follows the hip that the car moves, instead of
                // the other way round.
                if (m_IsInsideCar)
                {
                    m_Player.UpdatePosition(m_Hip.position);
                    return;
                }
                if (m_Player.TimeSinceLastPackage() > 0.2f)
                {
                    return;
                }
                float distance = Vector3.Distance(m_Hip.position, m_Player.PlayerPosition);
                float snapDistance;
                if (m_IsSkydiving)
                {
                    snapDistance = 50f;
                }
                else
                {
                    snapDistance = 5f;
                }
                // The snap threshold is 5 m on foot and 50 m skydiving. A 8 m gap on the ground
                // teleports every rigidbody by the full offset. The same gap while skydiving is
                // left to the lerp.
                if (distance > snapDistance)
                {
                    Vector3 offset = m_Player.PlayerPosition - m_Hip.position;
                    Rigidbody[] rigidbodies = GetComponentsInChildren<Rigidbody>();
                    foreach (Rigidbody rigidbody in rigidbodies)
                    {
                        rigidbody.MovePosition(rigidbody.position + offset);
                    }
                }
            }
        }
        /// <summary>
        /// This and the other Request/Send methods below forward only from the controlling client.
        /// Calls on remote rigs are dropped.
        /// </summary>
        public void RequestThrow(int index, int count, Vector3 pos, Vector3 rot)
        {
            if (m_HasControl)
            {
                m_NetworkManager.ClientRequestThrow(index, count, pos, rot);
            }
        }
        public void RequestDrop(int index, int count, Vector3 pos)
        {
            if (m_HasControl)
            {
                m_NetworkManager.ClientRequestDrop(index, count, pos);
            }
        }
        public void RequestPickUp(Pickup gun, byte slot)
        {
            if (m_HasControl)
            {
                m_NetworkManager.ClientRequestPickUp(gun, slot);
            }
        }
        public void SendEffect(WeaponEffect w)
        {
            if (m_HasControl)
            {
                m_NetworkManager.ClientDoEffect(m_Index, w, 0f);
            }
        }
        /// <summary>
        /// The network sends the slot as a byte, which is cast straight back to EquipSlots.
        /// </summary>
        public void PickupWeapon(Pickup gun, byte slot)
        {
            m_PickupHandler.PickUp(gun, true, (Pickup.EquipSlots)slot, -1);
        }
        /// <summary>
        /// Sitting records the seat, its parent Car and whether this is the driver seat: a seat
        /// with an inputHandler makes this player the driver. GetOut clears all four. Any other
        /// action changes no state here but still reaches Sitting.
        /// </summary>
        public void Sit(Seat s, SeatAction a, Vector3 carPosExtra, Quaternion carRotExtra)
        {
            if (a == SeatAction.Sit)
            {
                if (s == null)
                {
                    throw new Exception("Player wants to sit in a null seat!");
                }
                m_IsInsideCar = true;
                m_CurrentSeat = s;
                m_CurrentCar = s.GetComponentInParent<Car>();
                m_IsDriving = s.inputHandler != null;
            }
            else if (a == SeatAction.GetOut)
            {
                m_CurrentCar = null;
                m_IsDriving = false;
                m_IsInsideCar = false;
                m_CurrentSeat = null;
            }
            m_Sitting.NetworkForceSit(s, a);
        }
        /// <summary>
        /// The car reference is kept in a local before ResetCar, then the realigned root is placed
        /// at the given pose.
        /// </summary>
        private void AdjustCar(Vector3 carPos, Quaternion carRot)
        {
            Component currentCar = m_CurrentCar;
            ResetCar();
            currentCar.transform.position = carPos;
            currentCar.transform.rotation = carRot;
        }
        /// <summary>
        /// Moves the car's root transform onto its mainRig pose without moving anything visible.
        /// Children are detached keeping their world pose, the root is moved, and they are
        /// reattached. Children are gathered into an array first, because detaching changes the
        /// child indices that GetChild relies on.
        /// </summary>
        private void ResetCar()
        {
            Transform[] children = new Transform[m_CurrentCar.transform.childCount];
            for (int i = 0; i < children.Length; i++)
            {
                children[i] = m_CurrentCar.transform.GetChild(i);
            }
            for (int j = 0; j < children.Length; j++)
            {
                children[j].SetParent(null, true);
            }
            m_CurrentCar.transform.position = m_CurrentCar.mainRig.position;
            m_CurrentCar.transform.rotation = m_CurrentCar.mainRig.rotation;
            for (int k = 0; k < children.Length; k++)
            {
                children[k].SetParent(m_CurrentCar.transform, true);
            }
        }
        /// <summary>
        /// The counter is reset only after a successful send. After HaltNetwork it keeps growing,
        /// so the first frame after OpenNetwork sends at once.
        /// </summary>
        private void TickSendCounter()
        {
            m_Counter += Time.deltaTime;
            if (m_Counter >= m_SendRate && m_SendPackages)
            {
                SendUpdate();
            }
        }
        /// <summary>
        /// Dead players send nothing and do not reset the counter.
        /// </summary>
        private void SendUpdate()
        {
            if (m_PlayerDeath.dead)
            {
                return;
            }
            // In a car, only the driver sends car pose, steering input and state flags. Every
            // occupant, driver included, then sends a passenger look update instead of a player
            // update.
            if (m_IsInsideCar)
            {
                if (m_IsDriving)
                {
                    Vector3 carPos = m_CurrentCar.mainRig.position;
                    Quaternion carRot = m_CurrentCar.mainRig.transform.rotation;
                    Vector3 inputDirection = m_CurrentSeat.inputHandler.inputDirection;
                    bool space = m_CurrentSeat.inputHandler.space;
                    bool pressedH = m_CurrentSeat.inputHandler.pressedH;
                    CarDrivingState carDrivingState = CarDrivingState.None;
                    if (space)
                    {
                        carDrivingState |= CarDrivingState.TokyoDrift;
                    }
                    if (pressedH)
                    {
                        carDrivingState |= CarDrivingState.Honking;
                    }
                    m_NetworkManager.SendCarUpdate(carPos, carRot, inputDirection, carDrivingState);
                }
                // x is pitch from the X Euler angle of m_Yrot and y is yaw from the Y Euler angle
                // of m_Xrot. SendUpdate uses the same layout below.
                Vector2 rot = new Vector2(m_Yrot.rotation.eulerAngles.x, m_Xrot.rotation.eulerAngles.y);
                m_NetworkManager.SendPassangerUpdate(rot);
                HandleShooting();
                ResetCounter();
                return;
            }
            bool adsState = m_InputHandler.IsADS;
            Vector3 inputMovementDirection = m_InputHandler.inputMovementDirection;
            // One bit per movement state. SetBit returns a new byte, so each result must be
            // reassigned. Example: walking forward while sprinting sets bits 0 and 3, giving 9.
            byte movementType = 0;
            if (m_InputHandler.isWalkingForward)
            {
                movementType = movementType.SetBit(0);
            }
            if (m_InputHandler.isWalkingBackward)
            {
                movementType = movementType.SetBit(1);
            }
            if (m_InputHandler.isStrafing)
            {
                movementType = movementType.SetBit(2);
            }
            if (m_InputHandler.isSpringting)
            {
                movementType = movementType.SetBit(3);
            }
            if (m_InputHandler.isCrouching)
            {
                movementType = movementType.SetBit(4);
            }
            if (m_InputHandler.isProne)
            {
                movementType = movementType.SetBit(5);
            }
            if (m_InputHandler.IsGMode)
            {
                movementType = movementType.SetBit(6);
            }
            if (m_InputHandler.DidJump)
            {
                movementType = movementType.SetBit(7);
            }
            Vector2 lookRotation = new Vector2(m_Yrot.rotation.eulerAngles.x, m_Xrot.rotation.eulerAngles.y);
            m_NetworkManager.SendPlayerUpdate(m_Hip.position, lookRotation, inputMovementDirection, movementType, adsState);
            HandleShooting();
            ResetCounter();
        }
        /// <summary>
        /// Called once per send tick. DidShoot returns null when nothing was fired since the last
        /// call. Melee and guns each map to a FiringMode, with optional payload bytes.
        /// </summary>
        private void HandleShooting()
        {
            ShootWrapper shootWrapper = m_InputHandler.DidShoot();
            if (shootWrapper != null)
            {
                // With no right-hand weapon the shot is still reported, as Semi with no payload.
                if (m_Weaponhandler.rightWeapon == null)
                {
                    m_NetworkManager.SendPlayerFireUpdate(FiringMode.Semi, null);
                    return;
                }
                if (shootWrapper.WeaponType == WeaponType.Gun)
                {
                    int currentFireMode = m_Weaponhandler.rightWeapon.gun.currentFireMode;

                    // Fire mode 0 is semi. When the shot carries a direction, the payload is 7
                    // floats of 4 bytes each, 28 bytes: position x, y, z, then direction x, y, z,
                    // w, written little-endian by BinaryWriter. Without a direction it is an empty
                    // array, not null.
                    if (currentFireMode == 0)
                    {
                        byte[] shotData = new byte[0];
                        if (shootWrapper.HasDirection)
                        {
                            shotData = new byte[28];
                            using (MemoryStream output = new MemoryStream(shotData))
                            {
                                using (BinaryWriter binaryWriter = new BinaryWriter(output))
                                {
                                    binaryWriter.Write(shootWrapper.Position.x);
                                    binaryWriter.Write(shootWrapper.Position.y);
                                    binaryWriter.Write(shootWrapper.Position.z);
                                    binaryWriter.Write(shootWrapper.Direction.x);
                                    binaryWriter.Write(shootWrapper.Direction.y);
                                    binaryWriter.Write(shootWrapper.Direction.z);
                                    binaryWriter.Write(shootWrapper.Direction.w);
                                }
                            }
                        }
                        FiringMode firingMode = FiringMode.Semi;
                        // The ContainsDirection bit tells the receiver that the 28-byte payload is
                        // present.
                        if (shootWrapper.HasDirection)
                        {
                            firingMode |= FiringMode.ContainsDirection;
                        }
                        m_NetworkManager.SendPlayerFireUpdate(firingMode, shotData);
                        return;
                    }
                    if (currentFireMode == 1)
                    {
                        m_NetworkManager.SendPlayerFireUpdate(FiringMode.Burst, null);
                        return;
                    }
                    // In fire mode 2, only the first shot of a held trigger sends FullAutoStart.
                    // Later shots while m_IsCurrentlyFullAuto is set send nothing. The baseline
                    // stored is bullets + 1.
                    if (currentFireMode == 2 && !m_IsCurrentlyFullAuto)
                    {
                        m_NetworkManager.SendPlayerFireUpdate(FiringMode.FullAutoStart, null);
                        m_IsCurrentlyFullAuto = true;
                        m_AmmoWhenStartedFullAuto = checked(m_Weaponhandler.rightWeapon.gun.bullets + 1);
                    }
                }
                else if (shootWrapper.WeaponType == WeaponType.Melee)
                {
                    m_NetworkManager.SendPlayerFireUpdate(FiringMode.Semi, null);
                }
            }
            else if (m_IsCurrentlyFullAuto && !m_InputHandler.IsHoldingFire)
            {
                int bullets = (m_Weaponhandler.rightWeapon != null && m_Weaponhandler.rightWeapon.gun != null) ? m_Weaponhandler.rightWeapon.gun.bullets : m_AmmoWhenStartedFullAuto;
                byte[] data = BitConverter.GetBytes(checked(m_AmmoWhenStartedFullAuto - bullets));
                m_NetworkManager.SendPlayerFireUpdate(FiringMode.FullAutoStop, data);
                m_IsCurrentlyFullAuto = false;
            }
        }
        private void ResetCounter()
        {
            m_Counter = 0f;
        }
        /// <summary>
        /// Registered in InitListeners. Only the controlling client sends its full gear list.
        /// </summary>
        private void OnChangedGear()
        {
            if (m_HasControl)
            {
                int[] allGearIndices = m_GearHandler.GetAllGearIndices();
                m_NetworkManager.ClientChangeGear(allGearIndices);
            }
        }
        public void RequestHeal(int healItemIndex)
        {
            m_NetworkManager.ClientRequestHeal(healItemIndex);
        }
        /// <summary>
        /// Registered in InitListeners. It sends all three weapon slots at once, with -1 for an
        /// empty slot, whichever slot changed. It reads from Player.localPlayer's inventory, which
        /// the m_HasControl guard limits to the local rig.
        /// </summary>
        private void OnWeaponChanged(Pickup.EquipSlots equipSlot)
        {
            if (!m_HasControl)
            {
                return;
            }
            Pickup equipmentInSlot = Player.localPlayer.m_inventory.GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot01);
            int firstItemIndex = (equipmentInSlot == null) ? -1 : equipmentInSlot.m_itemIndex;
            equipmentInSlot = Player.localPlayer.m_inventory.GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot02);
            int secondItemIndex = (equipmentInSlot == null) ? -1 : equipmentInSlot.m_itemIndex;
            equipmentInSlot = Player.localPlayer.m_inventory.GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot03);
            int thirdItemIndex = (equipmentInSlot == null) ? -1 : equipmentInSlot.m_itemIndex;
            // The flag is normally just the changed slot. ChangeWeapons on the receiving side maps
            // 1, 2 and 4 to the first, second and third weapon.
            byte slotFlag = checked((byte)equipSlot);
            // When dual wielding, the flag combines slots 02 and 03, plus ThrowableSlot if slot 02
            // changed. No single-slot case in ChangeWeapons matches it, so receivers skip
            // ChangeWeaponType and pass the flag only to NetworkChangeWeapons.
            if (m_Weaponhandler.isDualWeilding)
            {
                Pickup.EquipSlots equipSlots = Pickup.EquipSlots.WeaponSlot02 | Pickup.EquipSlots.WeaponSlot03;
                if (equipSlot == Pickup.EquipSlots.WeaponSlot02)
                {
                    equipSlots |= Pickup.EquipSlots.ThrowableSlot;
                }
                slotFlag = checked((byte)equipSlots);
            }
            // Each slot adds exactly two entries, so the array is always six ints, in slot order
            // 01, 02, 03.
            List<int> allAttachments = new List<int>();
            Pickup.AttatchSlot[] allAttatchedSlots = Player.localPlayer.m_inventory.GetAllAttatchedSlots(Pickup.EquipSlots.WeaponSlot01, out int[] attach);
            allAttachments.AddRange(GetAttachmentsForNetworkSend(attach, allAttatchedSlots));
            allAttatchedSlots = Player.localPlayer.m_inventory.GetAllAttatchedSlots(Pickup.EquipSlots.WeaponSlot02, out attach);
            allAttachments.AddRange(GetAttachmentsForNetworkSend(attach, allAttatchedSlots));
            allAttatchedSlots = Player.localPlayer.m_inventory.GetAllAttatchedSlots(Pickup.EquipSlots.WeaponSlot03, out attach);
            allAttachments.AddRange(GetAttachmentsForNetworkSend(attach, allAttatchedSlots));
            switch (equipSlot)
            {
                case Pickup.EquipSlots.WeaponSlot01:
                    m_Player.ChangeWeaponType(firstItemIndex);
                    break;
                case Pickup.EquipSlots.WeaponSlot02:
                    m_Player.ChangeWeaponType(secondItemIndex);
                    break;
                case Pickup.EquipSlots.WeaponSlot03:
                    m_Player.ChangeWeaponType(thirdItemIndex);
                    break;
            }
            m_NetworkManager.ClientChangedWeapon(firstItemIndex, secondItemIndex, thirdItemIndex, slotFlag, allAttachments.ToArray());
        }
        /// <summary>
        /// Always returns two entries: [barrel, other], with -1 for a missing one. Examples: no
        /// attachments gives [-1, -1]. A single sight gives [-1, sight]. Two attachments with the
        /// barrel listed second give [attach[1], attach[0]]. Entries past the second are ignored.
        /// </summary>
        private List<int> GetAttachmentsForNetworkSend(int[] attach, Pickup.AttatchSlot[] slots)
        {
            List<int> list = new List<int>(2);
            if (attach.Length == 0)
            {
                list.Add(-1);
                list.Add(-1);
                return list;
            }
            if (attach.Length == 1)
            {
                if (slots[0] == Pickup.AttatchSlot.Barrel)
                {
                    list.Add(attach[0]);
                    list.Add(-1);
                }
                else
                {
                    list.Add(-1);
                    list.Add(attach[0]);
                }
                return list;
            }
            if (slots[0] == Pickup.AttatchSlot.Barrel)
            {
                list.Add(attach[0]);
                list.Add(attach[1]);
            }
            else
            {
                list.Add(attach[1]);
                list.Add(attach[0]);
            }
            return list;
        }
        /// <summary>
        /// Update then adds 2.5 health per second until 100, or until WasDamaged or OnDamaged
        /// clears the flag.
        /// </summary>
        public void StartRegHealth()
        {
            m_ReggingHealth = true;
        }
        /// <summary>
        /// Both local and remote rigs copy the record's health into PlayerDeath. Only the local rig
        /// also runs Healing's network-heal step.
        /// </summary>
        public void WasHealed()
        {
            if (m_HasControl)
            {
                m_Healing.NetworkHealed();
            }
            float health = m_Player.Health;
            m_PlayerDeath.AssignNewHealth(health);
        }
        /// <summary>
        /// Receives damage the server has already applied to m_Player.Health and replays it
        /// locally. Damage is old local health minus new. Example: 80 to 65 gives 15. If the new
        /// value is higher, Clamp returns 0, so health is set but no damage is dealt.
        /// </summary>
        public void WasDamaged(Vector3 dir = default(Vector3))
        {
            m_ReggingHealth = false;
            float health = m_Player.Health;
            float damage = m_PlayerDeath.health - health;
            damage = Mathf.Clamp(damage, 0f, damage);
            m_PlayerDeath.AssignNewHealth(health);
            m_PlayerDeath.DamagePlayer(damage, dir);
            // Kill(false) runs on any non-positive health. The record is marked down, and its
            // health reset to 100, only if this call is what moved the player from up to down.
            if (health <= 0f)
            {
                bool isDown = m_PlayerDeath.isDown;
                m_PlayerDeath.Kill(false);
                if (!isDown && m_PlayerDeath.isDown)
                {
                    m_Player.Down();
                    m_Player.UpdateHealth(100f);
                }
            }
        }
        /// <summary>
        /// Forces PlayerDeath to match the server's view. Each of three flag combinations maps to
        /// one alive state. downed and dead both true changes nothing. Current health is kept.
        /// </summary>
        public void CorrectState(bool downed, bool dead)
        {
            if (downed && !dead)
            {
                m_PlayerDeath.SetAliveState(false, true, m_PlayerDeath.health);
            }
            else if (dead && !downed)
            {
                m_PlayerDeath.SetAliveState(true, false, m_PlayerDeath.health);
            }
            else if (!downed && !dead)
            {
                m_PlayerDeath.SetAliveState(false, false, m_PlayerDeath.health);
            }
        }
        /// <summary>
        /// Tase uses the sender's range multiplier on PhysicsEffects. Skydiving is applied only to
        /// remote rigs, which are enabled and launched upward. Other effects only reach the log.
        /// </summary>
        public void AddEffect(WeaponEffect w, float rangeMultiplier)
        {
            if (w != WeaponEffect.Tase)
            {
                if (w == WeaponEffect.Skydiving)
                {
                    if (m_HasControl)
                    {
                        return;
                    }
                    Skydiving skydiving = GetComponent<Skydiving>();
                    if (skydiving)
                    {
                        skydiving.enabled = true;
                        skydiving.Launch(Vector3.up);
                    }
                }
            }
            else
            {
                PhysicsEffects physicsEffects = GetComponent<PhysicsEffects>();
                if (physicsEffects)
                {
                    physicsEffects.Tase(rangeMultiplier);
                }
            }
            Debug.Log("Adding PLayer Effect: " + w.ToString() + " To PLayer: " + m_Index);
        }
        public void RequestSeat(Seat seat, SeatAction action)
        {
            if (m_HasControl)
            {
                m_NetworkManager.ClientRequestSeat(seat, action);
            }
        }
        /// <summary>
        /// Kills the rig, removes input control and disables this component, so Update and
        /// LateUpdate stop.
        /// </summary>
        public void StripForRespawn()
        {
            m_PlayerDeath.Kill(true);
            GetComponent<HasControl>().ChangeControl(false);
            enabled = false;
        }
        /// <summary>
        /// Health arrives as a byte from the network and is widened to float for Resurection.
        /// </summary>
        public void StartReviving(TABGPlayerClient revivedPlayer, byte startHealth)
        {
            float health = startHealth;
            Transform playerHip = revivedPlayer.PlayerHip;
            m_Resurection.NetworkStartRessing(playerHip, health);
        }
        public void FinishedReviving(TABGPlayerClient revivedPlayer)
        {
            GameObject playerObject = revivedPlayer.PlayerObject;
            m_Resurection.NetworkFinishedRessing(playerObject);
        }
        /// <summary>
        /// Sets m_inited again, because OnDamaged cleared it when the player died.
        /// </summary>
        public void GetRevived()
        {
            m_PlayerDeath.Ressurect();
            m_inited = true;
        }
        /// <summary>
        /// For remote rigs only this component is destroyed. The body stays in the scene.
        /// </summary>
        public void Die()
        {
            m_PlayerDeath.GetDowned();
            m_PlayerDeath.Kill(true);
            if (!m_HasControl)
            {
                Destroy(this);
            }
        }
        /// <summary>
        /// Refused for remote rigs. The kill goes to the server only if the record is not already
        /// dead, which keeps it from being reported twice.
        /// </summary>
        public void DieLocal()
        {
            if (!m_HasControl)
            {
                Debug.LogError("Calling DieLocal on remoteplayer, not allowed..");
                return;
            }
            if (!m_Player.IsDead)
            {
                m_NetworkManager.KillLocalPlayer();
                m_PlayerDeath.GetDowned();
                m_PlayerDeath.Kill(true);
            }
            Debug.Log("Calling Die Local!");
        }
        public void ChangeGear(int[] gear)
        {
            m_GearHandler.AttachGear(gear);
        }
        public Pickup ThrowItem(int itemIdentifier, int newIndex, int quantity, Vector3 pos, Vector3 rot)
        {
            return m_InteractionHandler.NetworkThrow(itemIdentifier, newIndex, quantity, pos, rot, m_Index, transform);
        }
        public void ThrowChatMessage(Vector3 pos, Vector2 rot, string text)
        {
            m_ChatHandler.ThrowNetworkMessage(pos, rot, text);
        }
        /// <summary>
        /// Decodes the slot flag that OnWeaponChanged builds. A combined dual-wield flag matches no
        /// case, so only the weapon handler is updated.
        /// </summary>
        public void ChangeWeapons(int first, int second, int third, byte slotFlag, int[] attach)
        {
            switch (slotFlag)
            {
                case 1:
                    m_Player.ChangeWeaponType(first);
                    break;
                case 2:
                    m_Player.ChangeWeaponType(second);
                    break;
                case 4:
                    m_Player.ChangeWeaponType(third);
                    break;
            }
            m_Weaponhandler.NetworkChangeWeapons(first, second, third, slotFlag, attach);
        }
        public void HaltNetwork()
        {
            m_SendPackages = false;
        }
        public void OpenNetwork()
        {
            m_SendPackages = true;
        }
        public void StopBeingRevived()
        {
            m_Resurection.NetworkStopBeingRessed();
        }
        public void StartBeingRevived(byte health)
        {
            float numHealth = health;
            m_Resurection.NetworkStartBeingRessed(numHealth);
        }
        /// <summary>
        /// rigIndex 255 means no particular body. Otherwise it indexes the array built in
        /// InitRigidbodies, and the byte is cast straight to ForceMode.
        /// </summary>
        public void Addforce(byte rigIndex, Vector3 force, byte forceMode)
        {
            if (rigIndex == byte.MaxValue)
            {
                return;
            }
            m_Rigidbodies[(int)rigIndex].AddForce(force, (ForceMode)forceMode);
            // The stagger time is force magnitude / 500, clamped to 0 to 4 s, and it only ever
            // raises the current value. Example: magnitude 1000 gives 2 s, and 3000 gives 6,
            // clamped to 4.
            float forceCapTime = force.magnitude / 500f;
            forceCapTime = Mathf.Clamp(forceCapTime, 0f, 4f);
            if (m_Standing.forceCapTime < forceCapTime)
            {
                m_Standing.forceCapTime = forceCapTime;
            }
        }
        public void NetworkJump()
        {
            m_InputHandler.NetworkJump();
        }
        /// <summary>
        /// Counts teammates who are neither downed nor dead.
        /// </summary>
        public int GetVeryAliveTeamMateCount()
        {
            TABGPlayerClient[] teamMates = m_NetworkManager.GetTeamMates(false, false);
            if (teamMates.Length == 0)
            {
                return 0;
            }
            int count = 0;
            foreach (TABGPlayerClient teamMate in teamMates)
            {
                if (!teamMate.IsDowned && !teamMate.IsDead)
                {
                    count = checked(count + 1);
                }
            }
            return count;
        }
        public void SendSkydivingLand(Vector3 pos)
        {
            m_NetworkManager.ClientSkydivingLand(pos);
        }
        /// <summary>
        /// Skydiving changes the lerp speeds and snap distance that remote rigs use.
        /// </summary>
        public void StartSkydiving()
        {
            m_IsSkydiving = true;
        }
        public void StopSkydiving()
        {
            m_IsSkydiving = false;
        }
        /// <summary>
        /// Turns off input and visual control, then destroys the Player and PlayerDeath components
        /// and this component. The rig stays in the scene without them.
        /// </summary>
        public void LoseControl()
        {
            Debug.Log("Losing control of local player");
            m_ControlObject.ChangeVisualControl(false);
            m_ControlObject.ChangeControl(false);
            Player player = GetComponent<Player>();
            if (player)
            {
                Destroy(player);
            }
            if (m_PlayerDeath)
            {
                Destroy(m_PlayerDeath);
            }
            Destroy(this);
        }
        /// <summary>
        /// Makes this rig the viewpoint: camera and visual control on, then post-processing and the
        /// FMOD listener on that camera. Each missing component is logged rather than treated as an
        /// error.
        /// </summary>
        public void StartSpectating()
        {
            EnableCamera();
            ChangeSpectatingControl(true);
            m_IsSpectatingThis = true;
            PostProcessingBehaviour postProcessing = m_Camera.GetComponent<PostProcessingBehaviour>();
            if (postProcessing)
            {
                Debug.Log("Starting to spectate: " + name + " Enabling Post: ", postProcessing);
                postProcessing.enabled = true;
            }
            else
            {
                Debug.Log("Could not find postprocessing on: " + name, this);
            }
            FMODUnity.StudioListener listener = m_Camera.GetComponent<FMODUnity.StudioListener>();
            if (listener)
            {
                Debug.Log("Starting to spectate: " + name + " Enabling Studiolistener: ", listener);
                listener.enabled = true;
                return;
            }
            Debug.Log("Could not find listener on: " + name, this);
        }
        /// <summary>
        /// Undoes StartSpectating. Post-processing and the listener are found by searching children
        /// rather than through m_Camera.
        /// </summary>
        public void StopSpectating()
        {
            m_IsSpectatingThis = false;
            DisableCamera();
            ChangeSpectatingControl(false);
            PostProcessingBehaviour postProcessing = GetComponentInChildren<PostProcessingBehaviour>();
            if (postProcessing)
            {
                postProcessing.enabled = false;
            }
            FMODUnity.StudioListener listener = GetComponentInChildren<FMODUnity.StudioListener>();
            if (listener)
            {
                listener.enabled = false;
            }
        }
        /// <summary>
        /// m_Camera is looked up once in InitReferences, including inactive objects, so it can be
        /// switched on here later.
        /// </summary>
        private void EnableCamera()
        {
            if (m_Camera == null)
            {
                Debug.LogError("Trying to enable camera on player: " + m_Player.PlayerName + " But camera object is null?");
                return;
            }
            m_Camera.gameObject.SetActive(true);
            m_Camera.GetComponent<Camera>().enabled = true;
        }
        private void DisableCamera()
        {
            if (m_Camera == null)
            {
                return;
            }
            m_Camera.gameObject.SetActive(false);
            m_Camera.GetComponent<Camera>().enabled = false;
        }
        private void ChangeSpectatingControl(bool control)
        {
            m_ControlObject.ChangeVisualControl(control);
        }
        /// <summary>
        /// Reads the record's state flags. Ript and Transcendant each apply their effect when set,
        /// and nothing here removes them.
        /// </summary>
        public void UpdatePlayerState()
        {
            if (m_Player.PlayerState.HasFlag(PlayerState.Ript))
            {
                GetComponent<Gains>().GetRipt();
            }
            if (m_Player.PlayerState.HasFlag(PlayerState.Transcendant))
            {
                m_InteractionHandler.hasTranscended = true;
            }
        }
        public void GetRiptDawg()
        {
            m_NetworkManager.RipShitUp();
        }
        public void TranscendBro()
        {
            m_NetworkManager.TranscendToGod();
        }
    }
}
