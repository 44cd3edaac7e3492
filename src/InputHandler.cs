/*
 * Turns a player's input into movement and stance flags, a unit movement direction and weapon
 * commands each frame. Under HasControl, Update resets the per-frame flags, reads PlayerActions,
 * and drives WeaponHandler, CameraMovement, MovementHandler and Holding. Without control, the
 * flags keep whatever SetMovementFlags, ChangeMovementVector and ChangeADSState wrote, and
 * NetworkShoot plus the full-auto branch of Update fire the weapon. Other code reads the public
 * flags, the DidJump latch and lastInputDirection.
 */
using System;
using Landfall.Network;
using UnityEngine;
using TABGInput;

public class InputHandler : MonoBehaviour
{
    private bool m_DidJump;
    public Vector3 inputMovementDirection;
    /// <summary>
    /// Last nonzero movement direction; it keeps its value when input stops.
    /// </summary>
    public Vector3 lastInputDirection;
    public bool isStrafing;
    /// <summary>
    /// Cleared each frame unless InputType is Constant. There it latches on a sprint press and
    /// stays set until backward input, firing or aiming clears it.
    /// </summary>
    public bool isSpringting;
    public bool isWalkingForward;
    public bool isWalkingBackward;
    public bool isCrouching;
    public bool isProne;
    /// <summary>
    /// Start fills both this field and weaponHandler with the same WeaponHandler component.
    /// </summary>
    private WeaponHandler wepaonHandler;
    private MovementDataHandler movementData;
    private WeaponHandler weaponHandler;
    private CameraMovement cameraMovement;
    private PlayerDeath death;
    private HasControl hasControl;
    private MovementHandler movement;
    private Sitting sitting;
    private Holding holding;
    private Swimming swimming;
    private Rigidbody torso;
    private PlayerActions m_playerActions;
    /// <summary>
    /// Last mode from NetworkShoot; FullAutoStart keeps Update holding the trigger for a player
    /// without control until another mode arrives.
    /// </summary>
    private FiringMode m_NetworkFireMode;

    /// <summary>
    /// Reading consumes the latch: the first read after a jump returns true, and later reads return
    /// false until the next jump.
    /// </summary>
    public bool DidJump
    {
        get
        {
            bool didJump = this.m_DidJump;
            if (didJump)
            {
                this.m_DidJump = false;
            }
            return didJump;
        }
    }

    /// <summary>
    /// Written only in the single-weapon branch: true while fire is held and the right gun has
    /// bullets, false when fire is released, and unchanged while fire is held with no right gun.
    /// </summary>
    public bool IsHoldingFire { get; private set; }

    public bool IsGMode
    {
        get
        {
            return this.holding.isGMode;
        }
    }

    public bool IsADS
    {
        get
        {
            return this.cameraMovement.ADS;
        }
    }

    /// <summary>
    /// Looks up components once; CameraMovement and Torso come from children, and a missing Torso
    /// makes Start throw.
    /// </summary>
    private void Start()
    {
        this.swimming = GetComponent<Swimming>();
        this.death = GetComponent<PlayerDeath>();
        this.sitting = GetComponent<Sitting>();
        this.movement = GetComponent<MovementHandler>();
        this.wepaonHandler = GetComponent<WeaponHandler>();
        this.hasControl = GetComponent<HasControl>();
        this.movementData = GetComponent<MovementDataHandler>();
        this.weaponHandler = GetComponent<WeaponHandler>();
        this.holding = GetComponent<Holding>();
        this.cameraMovement = GetComponentInChildren<CameraMovement>();
        this.torso = GetComponentInChildren<Torso>().GetComponent<Rigidbody>();
        this.m_playerActions = PlayerActions.Instance;
    }

    private void Update()
    {
        // Does nothing while dead, not even updating lastInputDirection.
        if (!(this.death && this.death.dead))
        {
            // Per-frame flags are reset only under control, so values written by SetMovementFlags
            // persist for players without control.
            if (this.hasControl && this.hasControl.hasControl)
            {
                this.isWalkingForward = false;
                this.isWalkingBackward = false;
                this.isStrafing = false;
                if (this.m_playerActions.InputType != InputMode.Constant)
                {
                    this.isSpringting = false;
                }
                this.inputMovementDirection = Vector3.zero;
                // In chat the reset above still applies, so the player stops, and the rest of
                // Update is skipped.
                if (TABGChat.inChat)
                {
                    return;
                }
                // Crouch and prone toggle and exclude each other; both are ignored while swimming.
                if (this.m_playerActions.Crouch.WasPressed)
                {
                    if (!this.swimming || !this.swimming.isSwimming)
                    {
                        this.isCrouching = !this.isCrouching;
                        this.isProne = false;
                    }
                }
                if (this.m_playerActions.Prone.WasPressed)
                {
                    if (!this.swimming || !this.swimming.isSwimming)
                    {
                        this.isProne = !this.isProne;
                        this.isCrouching = false;
                    }
                }

                // Toggles through Holding.isGMode, whose setter may force it back to false.
                if (this.m_playerActions.Gangsta.WasPressed)
                {
                    this.holding.isGMode = !holding.isGMode;
                }

                if (this.m_playerActions.MoveUp.IsPressed)
                {
                    this.inputMovementDirection += this.movementData.groundedForward;
                    this.isWalkingForward = true;
                }
                if (this.m_playerActions.MoveDown.IsPressed)
                {
                    this.inputMovementDirection += this.movementData.groundedBack;
                    this.isWalkingBackward = true;
                    if (this.m_playerActions.InputType == InputMode.Constant)
                    {
                        this.isSpringting = false;
                    }
                }
                // Strafe needs the axis past 0.3 and allowStrafe. It counts as strafing only
                // without forward input, so forward plus side still allows sprinting.
                if (this.m_playerActions.MoveRight.Value > 0.3f && this.allowStrafe)
                {
                    if (!this.isWalkingForward)
                    {
                        this.isStrafing = true;
                    }
                    this.inputMovementDirection += this.movementData.right;
                }
                if (this.m_playerActions.MoveLeft.Value > 0.3f && this.allowStrafe)
                {
                    if (!this.isWalkingForward)
                    {
                        this.isStrafing = true;
                    }
                    this.inputMovementDirection += this.movementData.left;
                }
                // Sprinting requires no aiming, no strafing, no fire button and no backward input.
                // A sprint press first clears crouch and prone, so the same press can start the
                // sprint. Constant mode latches on the press; other modes sprint only while the
                // key is held.
                if (!this.cameraMovement || !this.cameraMovement.ADS)
                {
                    if (!this.isStrafing && !this.m_playerActions.Fire.IsPressed && !this.isWalkingBackward)
                    {
                        if (this.m_playerActions.Sprint.WasPressed)
                        {
                            this.isCrouching = false;
                            this.isProne = false;
                        }
                        if (!this.isProne && !this.isCrouching)
                        {
                            if (this.m_playerActions.InputType == InputMode.Constant)
                            {
                                if (this.m_playerActions.Sprint.WasPressed)
                                {
                                    this.isSpringting = true;
                                }
                            }
                            else
                            {
                                if (this.m_playerActions.Sprint.IsPressed)
                                {
                                    this.isSpringting = true;
                                }
                            }
                        }
                    }
                }
                // Normalizing keeps diagonal input from being longer than straight input; a zero
                // vector stays zero.
                this.inputMovementDirection = this.inputMovementDirection.normalized;
                // Jumping also stands the player up and sets the DidJump latch.
                if (this.movement && this.m_playerActions.Jump.WasPressed)
                {
                    this.movement.Jump();
                    this.isCrouching = false;
                    this.isProne = false;
                    this.m_DidJump = true;
                }
                // Weapon input needs a local player outside UI and the minimap, and this player
                // not downed; otherwise aiming is switched off.
                if (Player.localPlayer && this.weaponHandler && !Player.localPlayer.m_inUI && !Landfall.Network.MapHandler.isMiniMap && !this.death.isDown)
                {
                    // Dual wielding: the aim button and the fire button each call HoldAttack every
                    // held frame and PressAttack on the press frame, with different first
                    // arguments and without ADS.
                    if (this.weaponHandler.isDualWeilding)
                    {
                        if (this.m_playerActions.AimDownSight.IsPressed)
                        {
                            this.weaponHandler.HoldAttack(true, false);
                        }
                        if (this.m_playerActions.AimDownSight.WasPressed)
                        {
                            this.weaponHandler.PressAttack(true, false, null, null);
                        }
                        if (this.m_playerActions.Fire.IsPressed)
                        {
                            this.weaponHandler.HoldAttack(false, false);
                        }
                        if (this.m_playerActions.Fire.WasPressed)
                        {
                            this.weaponHandler.PressAttack(false, false, null, null);
                        }
                        if (this.m_playerActions.NextFiringMode.WasPressed)
                        {
                            this.weaponHandler.SwitchFireMode();
                        }
                    }
                    else
                    {
                        // Aiming is blocked while seated, swimming or prone, and it stops
                        // sprinting; Sitting is used without a null check, so it must exist.
                        bool canAim = this.m_playerActions.AimDownSight.IsPressed && !this.sitting.isSeated && (!this.swimming || !this.swimming.isSwimming) && !this.isProne;
                        if (canAim)
                        {
                            this.isSpringting = false;
                            this.cameraMovement.ADS = true;
                        }
                        else
                        {
                            this.cameraMovement.ADS = false;
                        }
                        // Held fire calls HoldAttack every frame, and the press frame also calls
                        // PressAttack; both stop sprinting.
                        if (this.m_playerActions.Fire.IsPressed)
                        {
                            this.isSpringting = false;
                            this.weaponHandler.HoldAttack(true, this.cameraMovement.ADS);
                            if (this.weaponHandler.rightWeapon && this.weaponHandler.rightWeapon.gun)
                            {
                                if (this.weaponHandler.rightWeapon.gun.bullets <= 0)
                                {
                                    this.IsHoldingFire = false;
                                }
                                else
                                {
                                    this.IsHoldingFire = true;
                                }
                            }
                        }
                        else
                        {
                            this.IsHoldingFire = false;
                        }
                        if (this.m_playerActions.Fire.WasPressed)
                        {
                            this.isSpringting = false;
                            this.weaponHandler.PressAttack(true, this.cameraMovement.ADS, null, null);
                        }
                        if (this.m_playerActions.NextFiringMode.WasPressed)
                        {
                            this.weaponHandler.SwitchFireMode();
                        }
                    }
                }
                else
                {
                    this.cameraMovement.ADS = false;
                }
            }
            // Outside the control branch: for a player without control in a network match whose
            // last NetworkShoot mode was FullAutoStart, sets the right gun's fire mode to 2 and
            // holds the trigger every frame. HasControl is used here without a null check.
            if (!this.hasControl.hasControl && PhotonServerConnector.IsNetworkMatch && this.m_NetworkFireMode == FiringMode.FullAutoStart)
            {
                if (this.weaponHandler.rightWeapon != null && this.weaponHandler.rightWeapon.gun)
                {
                    this.weaponHandler.rightWeapon.gun.currentFireMode = 2;
                }
                this.weaponHandler.HoldAttack(true, this.cameraMovement.ADS);
            }
            // Only nonzero directions are remembered.
            if (this.inputMovementDirection != Vector3.zero)
            {
                this.lastInputDirection = this.inputMovementDirection;
            }
        }
    }

    /// <summary>
    /// Update does not overwrite these flags while the player lacks control; gangsta mode goes
    /// through Holding so its rules apply.
    /// </summary>
    public void SetMovementFlags(bool forward, bool backward, bool strafing, bool sprinting, bool crouching, bool proneing, bool gangstaMode)
    {
        this.isWalkingForward = forward;
        this.isWalkingBackward = backward;
        this.isStrafing = strafing;
        this.isSpringting = sprinting;
        this.isCrouching = crouching;
        this.isProne = proneing;
        this.holding.SetGangstaMode(gangstaMode);
    }

    public void ChangeADSState(bool ads)
    {
        this.cameraMovement.ADS = ads;
    }

    /// <summary>
    /// Stored as given, without normalizing.
    /// </summary>
    public void ChangeMovementVector(Vector3 move)
    {
        this.inputMovementDirection = move;
    }

    public ShootWrapper DidShoot()
    {
        return this.weaponHandler.DidShoot();
    }

    private void StopRemoteNetworkShoot()
    {
    }

    /// <summary>
    /// Remembers the mode for the full-auto branch of Update, sets the right gun's fire mode to 0,
    /// and presses the trigger once with the current ADS state, an empty stop callback and the
    /// optional direction.
    /// </summary>
    public void NetworkShoot(FiringMode mode, ShootDirectionWrapper wrap = null)
    {
        this.m_NetworkFireMode = mode;
        if (this.weaponHandler.rightWeapon != null && this.weaponHandler.rightWeapon.gun)
        {
            this.weaponHandler.rightWeapon.gun.currentFireMode = 0;
        }
        this.weaponHandler.PressAttack(true, this.cameraMovement.ADS, new Action(this.StopRemoteNetworkShoot), wrap);
    }

    public void NetworkJump()
    {
        if (this.movement)
        {
            this.movement.Jump();
        }
    }

    /// <summary>
    /// Gates both strafe inputs in Update.
    /// </summary>
    public bool allowStrafe = true;
}
