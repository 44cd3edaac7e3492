/*
 * Attaches one or two held objects to a physics-driven player's hands and keeps them posed.
 * StartHolding fills the main slot first and the off-hand slot second. It then pins the object to
 * the grabbing base every frame through HoldweaponStill, and after two frames starts Grab, which
 * pushes each needed hand toward its grip point until ConnectRig joins them with a
 * ConfigurableJoint. The shared isGrabbing flag ends those coroutines together: Update clears it
 * once every required joint exists, and Drop clears it on release. Only then does FixedUpdate
 * steer the objects with their PID toward a pose relative to baseTransform.
 */
using UnityEngine;

public class Holding : MonoBehaviour
{
    [HideInInspector]
    public HoldableObject heldObject;
    [HideInInspector]
    public HoldableObject heldObjectOffHand;
    [HideInInspector]
    public Transform baseTransform;
    /// <summary>
    /// Frame HoldweaponStill pins the object to while the hands are still reaching for it.
    /// </summary>
    private Transform grabbingBaseTransform;
    private Rigidbody rightHand;
    private Rigidbody leftHand;
    /// <summary>
    /// Set by ConnectRig; a live joint here means that hand has finished grabbing, which Update and
    /// Grab test.
    /// </summary>
    [HideInInspector]
    public ConfigurableJoint leftHandJoint;
    [HideInInspector]
    public ConfigurableJoint rightHandJoint;
    /// <summary>
    /// Scale of the acceleration ReachForPoint applies to a reaching hand, before the frame-time
    /// factor.
    /// </summary>
    public float grabForce;
    /// <summary>
    /// True from StartHolding until every required hand joint exists or Drop runs; while true the
    /// Grab and HoldweaponStill loops run and FixedUpdate skips the PID hold.
    /// </summary>
    [HideInInspector]
    public bool isGrabbing;
    /// <summary>
    /// Replaced in Awake by the Map layer, so an inspector value does not survive.
    /// </summary>
    public LayerMask mask = default(LayerMask);
    private Transform rotaionTarget;
    /// <summary>
    /// Decides which slot the next StartHolding call fills; only Drop resets it.
    /// </summary>
    private bool hasMainHandWeapon;
    private Player m_player;
    private WeaponHandler weapons;
    private Sitting sitting;
    private PlayerDeath death;
    private Strength str;
    private PID leftHandPID;
    private PID rightHandPID;
    private StandingDataHandler standingData;
    [FMODUnity.EventRef]
    public string soundEvent;
    /// <summary>
    /// Copied from Strength each Update while an object is held and passed to the PID; 1 until
    /// then.
    /// </summary>
    private float strength = 1f;
    private Skydiving skydiving;
    private bool isgmode;
    private ProgressBar progress;
    private Swimming swimming;
    /// <summary>
    /// The setter forces false while the player is down or dead, and refreshes the sound only when
    /// the stored value really changes: setting true twice in a row refreshes it once.
    /// </summary>
    public bool isGMode
    {
        get
        {
            return this.isgmode;
        }
        set
        {
            if (this.m_player.m_playerDeath.isDown || this.m_player.m_playerDeath.dead)
            {
                value = false;
            }
            bool wasGMode = this.isgmode;
            this.isgmode = value;
            if (wasGMode != this.isgmode)
            {
                GlobalInstance<GangstaModeHandler>.Instance.UpdateSound(this.m_player);
            }
        }
    }

    /// <summary>
    /// The child lookups use their result directly, so HoldingBaseTransform (unless baseTransform
    /// is preassigned), GrabbingBaseTransform, HandRight, HandLeft, RotationTarget and both hand
    /// Rigidbodies must exist or Awake throws.
    /// </summary>
    private void Awake()
    {
        this.death = base.GetComponent<PlayerDeath>();
        this.sitting = base.GetComponent<Sitting>();
        this.weapons = base.GetComponent<WeaponHandler>();
        this.standingData = base.GetComponent<StandingDataHandler>();
        this.str = base.GetComponent<Strength>();
        if (!this.baseTransform)
        {
            this.baseTransform = base.GetComponentInChildren<HoldingBaseTransform>().transform;
        }
        this.grabbingBaseTransform = base.GetComponentInChildren<GrabbingBaseTransform>().transform;
        this.rightHand = base.GetComponentInChildren<HandRight>().GetComponent<Rigidbody>();
        this.leftHand = base.GetComponentInChildren<HandLeft>().GetComponent<Rigidbody>();
        this.rotaionTarget = base.transform.GetComponentInChildren<RotationTarget>().transform;
        this.mask = LayerMask.GetMask(new string[]
        {
            "Map"
        });
        this.leftHandPID = this.leftHand.GetComponent<PID>();
        this.rightHandPID = this.rightHand.GetComponent<PID>();
        this.m_player = base.GetComponent<Player>();
        this.progress = base.transform.GetComponentInChildren<ProgressBar>();
        this.swimming = base.GetComponent<Swimming>();
        this.skydiving = base.GetComponent<Skydiving>();
    }

    /// <summary>
    /// Pushes the initial gangsta-mode state to the sound handler once, since the property setter
    /// only reports changes.
    /// </summary>
    private void Start()
    {
        GlobalInstance<GangstaModeHandler>.Instance.UpdateSound(this.m_player);
    }

    /// <summary>
    /// Ends the grab phase. For the main object and any off-hand object, every grip point the
    /// object defines must already have that hand's joint; hasTranscended skips the check. Because
    /// StartHolding copies the off-hand right point into its left point, such an object needs both
    /// joints. Clearing isGrabbing stops the grab loops and lets FixedUpdate take over.
    /// </summary>
    private void Update()
    {
        if (!this.death.dead)
        {
            if (this.heldObject)
            {
                this.strength = this.str.strength;
                if ((this.rightHandJoint || !this.heldObject.rightHandPos) && (this.leftHandJoint || !this.heldObject.leftHandPos) && (!this.heldObjectOffHand || ((this.rightHandJoint || !this.heldObjectOffHand.rightHandPos) && (this.leftHandJoint || !this.heldObjectOffHand.leftHandPos))) || this.m_player.m_interactionHandler.hasTranscended)
                {
                    if (this.isGrabbing)
                    {
                        this.isGrabbing = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs the PID hold only after grabbing has ended, or when transcended, because during
    /// grabbing HoldweaponStill writes the transforms directly.
    /// </summary>
    private void FixedUpdate()
    {
        if (!this.death.dead)
        {
            if (!this.isGrabbing || this.m_player.m_interactionHandler.hasTranscended)
            {
                if (this.heldObject)
                {
                    this.HoldObjectInPlace(this.heldObject.rig, this.heldObject, false);
                }
                if (this.heldObjectOffHand)
                {
                    this.HoldObjectInPlace(this.heldObjectOffHand.rig, this.heldObjectOffHand, true);
                }
            }
        }
    }

    /// <summary>
    /// Builds one object's target pose in baseTransform space and hands it to the object's PID.
    /// </summary>
    private void HoldObjectInPlace(Rigidbody rigi, HoldableObject held, bool offHand)
    {
        Vector3 targetPosition = held.holdingPosition;
        Vector3 targetRotation = held.holdingRotation;
        Vector3 targetUpRotation = held.holdingUpRotation;
        // Transcended: forward keeps only its Z part and up only its Y part, and the target moves
        // 0.3 further along local Z.
        if (this.m_player.m_interactionHandler.hasTranscended)
        {
            targetRotation.x = 0f;
            targetRotation.y = 0f;
            targetUpRotation.x = 0f;
            targetUpRotation.z = 0f;
            targetPosition.z += 0.3f;
        }
        // The off hand mirrors across the base's X axis: a holdingPosition of (0.3, 1, 0.5)
        // becomes (-0.3, 1, 0.5), and the forward X and the up X and Z flip sign.
        if (offHand)
        {
            targetPosition.x *= -1f;
            targetRotation.x *= -1f;
            targetUpRotation.x *= -1f;
            targetUpRotation.z *= -1f;
        }
        targetPosition = this.baseTransform.TransformPoint(targetPosition);
        Vector3 forwardDirection = this.baseTransform.TransformDirection(targetRotation);
        Vector3 upDirection = this.baseTransform.TransformDirection(targetUpRotation);
        // Gangsta mode points up along the base's side axis and recomputes the position from the
        // raw holdingPosition, raised 0.2 and pushed 0.2 outward. For example, (0.3, 1, 0.5)
        // becomes (0.5, 1.2, 0.5) in the main hand and (-0.5, 1.2, 0.5) in the off hand. Any
        // transcended Z shift is dropped, while forwardDirection is kept.
        if (this.isGMode)
        {
            if (offHand)
            {
                Vector3 holdingPosition = held.holdingPosition;
                holdingPosition.x *= -1f;
                upDirection = this.baseTransform.TransformDirection(Vector3.right);
                targetPosition = this.baseTransform.TransformPoint(holdingPosition + Vector3.up * 0.2f + Vector3.left * 0.2f);
            }
            else
            {
                upDirection = this.baseTransform.TransformDirection(Vector3.left);
                targetPosition = this.baseTransform.TransformPoint(held.holdingPosition + Vector3.up * 0.2f + Vector3.right * 0.2f);
            }
        }
        // The PID gets a busy flag while a progress bar runs or the player swims; Swimming is used
        // without a null check, so the component must be present.
        bool isBusy = false;
        if (progress && progress.isProgressing)
        {
            isBusy = true;
        }

        if (swimming.isSwimming)
        {
            isBusy = true;
        }

        // Teleports the object if it is more than 1 unit (2 while seated) from the target, unless
        // the Skydiving component is enabled; Skydiving must therefore also exist.
        if (Vector3.Distance(rigi.position, targetPosition) > ((this.sitting && this.sitting.isSeated) ? 2f : 1f) && !this.skydiving.enabled)
        {
            rigi.transform.position = targetPosition;
        }
        held.pid.DoPID(targetPosition, forwardDirection, upDirection, this.strength, isBusy);
    }

    /// <summary>
    /// Marks the object held and picks a slot. The first object goes to the main slot: the right
    /// hand reaches for rightHandPos, and the left hand reaches for leftHandPos unless hasOffHand
    /// reserves it. Any later call fills the off-hand slot and grabs with the left hand.
    /// </summary>
    public void StartHolding(HoldableObject holdableObject, bool hasOffHand)
    {
        holdableObject.isHeld = true;
        holdableObject.OnHold(this.m_player);
        this.isGrabbing = true;
        bool isOffHand = false;
        if (!this.hasMainHandWeapon)
        {
            this.hasMainHandWeapon = true;
            this.heldObject = holdableObject;
            if (this.heldObject.rightHandPos)
            {
                base.StartCoroutine(this.GrabAfterAAfewFrames(true, this.rightHand, this.heldObject, false));
            }
            if (this.heldObject.leftHandPos && !hasOffHand)
            {
                base.StartCoroutine(this.GrabAfterAAfewFrames(false, this.leftHand, this.heldObject, false));
            }
        }
        else
        {
            isOffHand = true;
            this.heldObjectOffHand = holdableObject;
            // The left grip point becomes the object's right one, so the left hand grips where a
            // right hand would.
            this.heldObjectOffHand.leftHandPos = this.heldObjectOffHand.rightHandPos;
            if (this.heldObjectOffHand.rightHandPos)
            {
                base.StartCoroutine(this.GrabAfterAAfewFrames(false, this.leftHand, this.heldObjectOffHand, true));
            }
        }
        // StartCoroutine runs the first iteration before returning, so the object is placed within
        // this call.
        base.StartCoroutine(this.HoldweaponStill(isOffHand, holdableObject));
    }

    /// <summary>
    /// Waits for two end-of-frame points before starting Grab; HoldweaponStill has placed the
    /// object on each of those frames.
    /// </summary>
    private System.Collections.IEnumerator GrabAfterAAfewFrames(bool mainHand, Rigidbody hand, HoldableObject held, bool offHand)
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        base.StartCoroutine(this.Grab(mainHand, hand, held, offHand));
        yield break;
    }

    /// <summary>
    /// Each frame, pushes the chosen hand toward its grip point and disables that hand's collider
    /// while the hand lacks a joint. The hand's first child is the grip point used for the force
    /// and for the distance check. The loop keeps running after the joint forms, until isGrabbing
    /// clears or the object is destroyed, and then re-enables both hands' colliders.
    /// </summary>
    private System.Collections.IEnumerator Grab(bool mainHand, Rigidbody hand, HoldableObject held, bool offHand)
    {
        // Re-asserts the shared flag; clearing it from Update or Drop ends this loop and any other
        // running Grab or HoldweaponStill.
        this.isGrabbing = true;
        while (this.isGrabbing && held != null)
        {
            if (mainHand)
            {
                if (!this.rightHandJoint && !this.m_player.m_interactionHandler.hasTranscended)
                {
                    this.ReachForPoint(this.rightHand, this.rightHand.transform.GetChild(0).position, held.rightHandPos, false, held.rig, held, offHand);
                    this.rightHand.GetComponentInChildren<Collider>().enabled = false;
                }
            }
            else
            {
                if (!this.leftHandJoint && !this.m_player.m_interactionHandler.hasTranscended)
                {
                    this.ReachForPoint(this.leftHand, this.leftHand.transform.GetChild(0).position, held.leftHandPos, true, held.rig, held, offHand);
                    this.leftHand.GetComponentInChildren<Collider>().enabled = false;
                }
            }
            yield return null;
        }
        this.leftHand.GetComponentInChildren<Collider>().enabled = true;
        this.rightHand.GetComponentInChildren<Collider>().enabled = true;
        yield break;
    }

    /// <summary>
    /// While grabbing, sets the object's transform each frame to holdingPosition in
    /// grabbingBaseTransform space, with X mirrored for the off hand, facing holdingRotation; the
    /// rotation is not mirrored.
    /// </summary>
    private System.Collections.IEnumerator HoldweaponStill(bool offHand, HoldableObject held)
    {
        while (this.isGrabbing && held != null)
        {
            Vector3 holdingPosition = held.holdingPosition;
            if (offHand)
            {
                holdingPosition.x *= -1f;
            }
            held.rig.transform.position = this.grabbingBaseTransform.TransformPoint(holdingPosition);
            held.rig.transform.rotation = Quaternion.LookRotation(this.grabbingBaseTransform.TransformDirection(held.holdingRotation));
            yield return null;
        }
        yield break;
    }

    /// <summary>
    /// Releases both objects: only the main one gets OnDrop. Each is reset to free physics (gravity
    /// on, no drag, no collider physic materials), and all hold state is cleared.
    /// </summary>
    public void Drop()
    {
        System.Collections.Generic.List<HoldableObject> droppedObjects = new System.Collections.Generic.List<HoldableObject>();
        if (this.heldObject)
        {
            droppedObjects.Add(this.heldObject);
        }
        if (this.heldObjectOffHand)
        {
            droppedObjects.Add(this.heldObjectOffHand);
        }
        if (this.heldObject)
        {
            this.heldObject.OnDrop();
        }
        for (int i = 0; i < droppedObjects.Count; i++)
        {
            droppedObjects[i].holder = null;
            droppedObjects[i].isHeld = false;
            droppedObjects[i].rig.useGravity = true;
            droppedObjects[i].rig.drag = 0f;
            droppedObjects[i].rig.angularDrag = 0f;
            foreach (Collider collider in droppedObjects[i].GetComponentsInChildren<Collider>())
            {
                collider.material = null;
            }
        }
        this.weapons.leftWeapon = null;
        this.weapons.rightWeapon = null;
        this.heldObject = null;
        this.heldObjectOffHand = null;
        this.hasMainHandWeapon = false;
        // Clearing isGrabbing ends the Grab and HoldweaponStill loops on their next frame.
        this.isGrabbing = false;
        // DestroyImmediate removes the joints now; a destroyed joint compares equal to null, so
        // the joint checks in Update and Grab treat the hands as free.
        if (this.rightHandJoint)
        {
            Object.DestroyImmediate(this.rightHandJoint);
        }
        if (this.leftHandJoint)
        {
            Object.DestroyImmediate(this.leftHandJoint);
        }
    }

    /// <summary>
    /// Does nothing without a target. The acceleration is grabForce times the frame time, clamped
    /// to at most 0.1, and is applied at the grip point so it also turns the hand. With grabForce
    /// 500, a 0.02 s frame gives 10, and a 0.25 s hitch is capped at 50. Within 0.5 units the hand
    /// is jointed; Grab stops calling this for a hand once its joint exists.
    /// </summary>
    private void ReachForPoint(Rigidbody rigToReach, Vector3 forcePosition, Transform targetPositionTransform, bool isLeft, Rigidbody rigToGrab, HoldableObject held, bool offHand)
    {
        if (targetPositionTransform != null)
        {
            Vector3 reachDirection = (targetPositionTransform.position - forcePosition).normalized;
            rigToReach.AddForceAtPosition(reachDirection * this.grabForce * Mathf.Clamp(Time.deltaTime, 0f, 0.1f), forcePosition, ForceMode.Acceleration);
            if (Vector3.Distance(targetPositionTransform.position, forcePosition) < 0.5f)
            {
                this.ConnectRig(rigToReach, rigToGrab, targetPositionTransform, isLeft, held, offHand);
            }
        }
    }

    /// <summary>
    /// Snaps the hand onto the grip point and joins it there. The hand takes the grip point's
    /// rotation and is shifted so its first child lands on the point; a ConfigurableJoint to the
    /// object's body then locks all movement and limits rotation.
    /// </summary>
    private void ConnectRig(Rigidbody startRig, Rigidbody targetRig, Transform targetPositionTransform, bool isLeft, HoldableObject held, bool offHand)
    {
        ConfigurableJoint configurableJoint = startRig.gameObject.AddComponent<ConfigurableJoint>();
        if (offHand)
        {
            // For the off hand, the grip point transform itself is mirrored by negating its local
            // Y angle, and the change stays on the object.
            targetPositionTransform.localRotation = Quaternion.Euler(targetPositionTransform.localEulerAngles.x, -targetPositionTransform.localEulerAngles.y, targetPositionTransform.localEulerAngles.z);
        }
        startRig.transform.rotation = targetPositionTransform.rotation;
        startRig.transform.position += targetPositionTransform.position - startRig.transform.GetChild(0).position;
        configurableJoint.connectedBody = targetRig;
        configurableJoint.projectionMode = JointProjectionMode.PositionAndRotation;
        configurableJoint.xMotion = ConfigurableJointMotion.Locked;
        configurableJoint.yMotion = ConfigurableJointMotion.Locked;
        configurableJoint.zMotion = ConfigurableJointMotion.Locked;
        configurableJoint.angularXMotion = ConfigurableJointMotion.Limited;
        configurableJoint.angularYMotion = ConfigurableJointMotion.Limited;
        configurableJoint.angularZMotion = ConfigurableJointMotion.Limited;
        // One SoftJointLimit copy, taken from highAngularXLimit, is reused, so its bounciness and
        // contact distance carry into all four limits. Twist X runs from twistAngles.x (low) to
        // twistAngles.y (high); swing Y and Z take swingAngles.x and .y.
        SoftJointLimit jointLimit = configurableJoint.highAngularXLimit;
        jointLimit.limit = held.twistAngles.y;
        configurableJoint.highAngularXLimit = jointLimit;
        jointLimit.limit = held.twistAngles.x;
        configurableJoint.lowAngularXLimit = jointLimit;
        jointLimit.limit = held.swingAngles.x;
        configurableJoint.angularYLimit = jointLimit;
        jointLimit.limit = held.swingAngles.y;
        configurableJoint.angularZLimit = jointLimit;
        // Likewise the damper from angularXLimitSpring carries into both springs; only the spring
        // strength differs.
        SoftJointLimitSpring limitSpring = configurableJoint.angularXLimitSpring;
        limitSpring.spring = held.twistSpring;
        configurableJoint.angularXLimitSpring = limitSpring;
        limitSpring.spring = held.swingSpring;
        configurableJoint.angularYZLimitSpring = limitSpring;
        // The anchor sits at the grip child, so the hand pivots around the point it holds.
        configurableJoint.anchor = startRig.transform.InverseTransformPoint(startRig.transform.GetChild(0).position);
        // Stored by side, which Update and Grab test to know the hand is done.
        if (isLeft)
        {
            this.leftHandJoint = configurableJoint;
        }
        else
        {
            this.rightHandJoint = configurableJoint;
        }
    }

    /// <summary>
    /// Goes through isGMode, so the dead/down rule and the sound refresh also apply to callers such
    /// as InputHandler.SetMovementFlags.
    /// </summary>
    public void SetGangstaMode(bool gangstaMode)
    {
        this.isGMode = gangstaMode;
    }
}
