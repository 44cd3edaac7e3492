using System;
using Landfall.Network;
using UnityEngine;
using TABGInput;

public class InputHandler : MonoBehaviour
{
    private bool m_DidJump;
    public Vector3 inputMovementDirection;
    public Vector3 lastInputDirection;
    public bool isStrafing;
    public bool isSpringting;
    public bool isWalkingForward;
    public bool isWalkingBackward;
    public bool isCrouching;
    public bool isProne;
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
    private FiringMode m_NetworkFireMode;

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
        bool flag = this.death && this.death.dead;
        if (!flag)
        {
            bool flag2 = this.hasControl && this.hasControl.hasControl;
            if (flag2)
            {
                this.isWalkingForward = false;
                this.isWalkingBackward = false;
                this.isStrafing = false;
                bool flag3 = this.m_playerActions.InputType != InputMode.Constant;
                if (flag3)
                {
                    this.isSpringting = false;
                }
                this.inputMovementDirection = Vector3.zero;
                bool inChat = TABGChat.inChat;
                if (inChat)
                {
                    return;
                }
                bool wasPressed = this.m_playerActions.Crouch.WasPressed;
                if (wasPressed)
                {
                    bool flag4 = !this.swimming || !this.swimming.isSwimming;
                    if (flag4)
                    {
                        this.isCrouching = !this.isCrouching;
                        this.isProne = false;
                    }
                }
                bool wasPressed2 = this.m_playerActions.Prone.WasPressed;
                if (wasPressed2)
                {
                    bool flag5 = !this.swimming || !this.swimming.isSwimming;
                    if (flag5)
                    {
                        this.isProne = !this.isProne;
                        this.isCrouching = false;
                    }
                }

                if (this.m_playerActions.Gangsta.WasPressed)
                {
                    this.holding.isGMode = !holding.isGMode;
                }

                bool isPressed = this.m_playerActions.MoveUp.IsPressed;
                if (isPressed)
                {
                    this.inputMovementDirection += this.movementData.groundedForward;
                    this.isWalkingForward = true;
                }
                bool isPressed2 = this.m_playerActions.MoveDown.IsPressed;
                if (isPressed2)
                {
                    this.inputMovementDirection += this.movementData.groundedBack;
                    this.isWalkingBackward = true;
                    bool flag6 = this.m_playerActions.InputType == InputMode.Constant;
                    if (flag6)
                    {
                        this.isSpringting = false;
                    }
                }
                bool flag7 = this.m_playerActions.MoveRight.Value > 0.3f && this.allowStrafe;
                if (flag7)
                {
                    bool flag8 = !this.isWalkingForward;
                    if (flag8)
                    {
                        this.isStrafing = true;
                    }
                    this.inputMovementDirection += this.movementData.right;
                }
                bool flag9 = this.m_playerActions.MoveLeft.Value > 0.3f && this.allowStrafe;
                if (flag9)
                {
                    bool flag10 = !this.isWalkingForward;
                    if (flag10)
                    {
                        this.isStrafing = true;
                    }
                    this.inputMovementDirection += this.movementData.left;
                }
                bool flag11 = !this.cameraMovement || !this.cameraMovement.ADS;
                if (flag11)
                {
                    bool flag12 = !this.isStrafing && !this.m_playerActions.Fire.IsPressed && !this.isWalkingBackward;
                    if (flag12)
                    {
                        bool wasPressed3 = this.m_playerActions.Sprint.WasPressed;
                        if (wasPressed3)
                        {
                            this.isCrouching = false;
                            this.isProne = false;
                        }
                        bool flag13 = !this.isProne && !this.isCrouching;
                        if (flag13)
                        {
                            bool flag14 = this.m_playerActions.InputType == InputMode.Constant;
                            if (flag14)
                            {
                                bool wasPressed4 = this.m_playerActions.Sprint.WasPressed;
                                if (wasPressed4)
                                {
                                    this.isSpringting = true;
                                }
                            }
                            else
                            {
                                bool isPressed3 = this.m_playerActions.Sprint.IsPressed;
                                if (isPressed3)
                                {
                                    this.isSpringting = true;
                                }
                            }
                        }
                    }
                }
                this.inputMovementDirection = this.inputMovementDirection.normalized;
                bool flag15 = this.movement && this.m_playerActions.Jump.WasPressed;
                if (flag15)
                {
                    this.movement.Jump();
                    this.isCrouching = false;
                    this.isProne = false;
                    this.m_DidJump = true;
                }
                bool flag16 = Player.localPlayer && this.weaponHandler && !Player.localPlayer.m_inUI && !Landfall.Network.MapHandler.isMiniMap && !this.death.isDown;
                if (flag16)
                {
                    bool isDualWeilding = this.weaponHandler.isDualWeilding;
                    if (isDualWeilding)
                    {
                        bool isPressed4 = this.m_playerActions.AimDownSight.IsPressed;
                        if (isPressed4)
                        {
                            this.weaponHandler.HoldAttack(true, false);
                        }
                        bool wasPressed5 = this.m_playerActions.AimDownSight.WasPressed;
                        if (wasPressed5)
                        {
                            this.weaponHandler.PressAttack(true, false, null, null);
                        }
                        bool isPressed5 = this.m_playerActions.Fire.IsPressed;
                        if (isPressed5)
                        {
                            this.weaponHandler.HoldAttack(false, false);
                        }
                        bool wasPressed6 = this.m_playerActions.Fire.WasPressed;
                        if (wasPressed6)
                        {
                            this.weaponHandler.PressAttack(false, false, null, null);
                        }
                        bool wasPressed7 = this.m_playerActions.NextFiringMode.WasPressed;
                        if (wasPressed7)
                        {
                            this.weaponHandler.SwitchFireMode();
                        }
                    }
                    else
                    {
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
                        bool flag20 = this.m_playerActions.Fire.IsPressed;
                        if (flag20)
                        {
                            this.isSpringting = false;
                            this.weaponHandler.HoldAttack(true, this.cameraMovement.ADS);
                            bool flag21 = this.weaponHandler.rightWeapon && this.weaponHandler.rightWeapon.gun;
                            if (flag21)
                            {
                                bool flag22 = this.weaponHandler.rightWeapon.gun.bullets <= 0;
                                if (flag22)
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
                        bool wasPressed8 = this.m_playerActions.Fire.WasPressed;
                        if (wasPressed8)
                        {
                            this.isSpringting = false;
                            this.weaponHandler.PressAttack(true, this.cameraMovement.ADS, null, null);
                        }
                        bool wasPressed9 = this.m_playerActions.NextFiringMode.WasPressed;
                        if (wasPressed9)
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
            bool flag23 = !this.hasControl.hasControl && PhotonServerConnector.IsNetworkMatch && this.m_NetworkFireMode == FiringMode.FullAutoStart;
            if (flag23)
            {
                bool flag24 = this.weaponHandler.rightWeapon != null && this.weaponHandler.rightWeapon.gun;
                if (flag24)
                {
                    this.weaponHandler.rightWeapon.gun.currentFireMode = 2;
                }
                this.weaponHandler.HoldAttack(true, this.cameraMovement.ADS);
            }
            bool flag25 = this.inputMovementDirection != Vector3.zero;
            if (flag25)
            {
                this.lastInputDirection = this.inputMovementDirection;
            }
        }
    }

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

    public void NetworkShoot(FiringMode mode, ShootDirectionWrapper wrap = null)
    {
        this.m_NetworkFireMode = mode;
        bool flag = this.weaponHandler.rightWeapon != null && this.weaponHandler.rightWeapon.gun;
        if (flag)
        {
            this.weaponHandler.rightWeapon.gun.currentFireMode = 0;
        }
        this.weaponHandler.PressAttack(true, this.cameraMovement.ADS, new Action(this.StopRemoteNetworkShoot), wrap);
    }

    public void NetworkJump()
    {
        bool flag = this.movement;
        if (flag)
        {
            this.movement.Jump();
        }
    }

    public bool allowStrafe = true;
}
