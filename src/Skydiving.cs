/*
 * Moves a ragdoll player through a skydive. Launch, or NetworkLaunch, which also broadcasts an
 * effect, arms the component and calls Init. Init caches body parts, turns off Gravity and
 * SetAnimationByInput, and starts the flight loop sound; for the player with control it also
 * switches world streaming to skydiving mode. FixedUpdate then applies accelerations each physics
 * step: steering from camera and input, constant lift, a torque that swings the torso toward
 * face-down, and a downward pull that grows with time airborne, plus noise and shake. Land undoes
 * Init's changes and, for the controlling player, reports the landing over the network;
 * NetworkLand does the same for copies without control.
 */
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using Landfall.Network;

/// <summary>
/// Pairs a rigidbody with its own force scale; Skydiving and Standing multiply their per-body
/// accelerations by it.
/// </summary>
[System.Serializable]
public class RigidbodyMovment
{
    public Rigidbody rig;
    public float force;
}

public class Skydiving : MonoBehaviour
{
    public RigidbodyMovment[] rigs;
    /// <summary>
    /// Bodies pushed along movementDirection; element 0's speed also sets the shake size, so the
    /// array needs at least one entry.
    /// </summary>
    public RigidbodyMovment[] rigsToMove;
    public RigidbodyMovment[] rigsToLift;
    Rigidbody torso;
    StandingDataHandler standingData;
    Transform mainCam;
    InputHandler inputHandler;
    public float multiplier = 1;
    public float gravityMultiplier = 1;

    /// <summary>
    /// Drops to 0.5 while Space is held, halving the downward pull and noise on rigs, and returns
    /// to 1 on release.
    /// </summary>
    float breakMulti = 1;
    public float torqueMultiplier = 1;
    /// <summary>
    /// Maps how far the camera looks down, 0 for level or up to 1 for straight down, to the share
    /// of steering taken from the camera instead of input.
    /// </summary>
    public AnimationCurve downwardsControlCurve;

    float counter = 1;

    WobbleShake shake;
    PositionShake positionShake;
    Rigidbody legLeft;
    Rigidbody legRight;
    Rigidbody armLeft;
    Rigidbody armRight;

    public PostProcessingBehaviour uiCam;
    public PostProcessingProfile uiProf;
    public PostProcessingProfile uiProfSky;

    private HasControl hasControl;
    private FMODUnity.StudioEventEmitter swishSound;
	
	private Player2dSFX player2dSFX;

    public bool launchOnStart;

	/// <summary>
	/// Counted up in Update; FixedUpdate ignores ground contact until this passes 0.34 s, so
	/// touching the ground at launch does not end the dive at once.
	/// </summary>
	public float timeSinceLaunch;
    public bool isOnTruck;

    public bool hasStarted;

    private SkydivingStreamTweaker m_streamTweaker = null;
	
    private RagdollHandler ragdoll;
	
    private Landfall.Network.NetworkPlayer m_NetworkPlayer;

    /// <summary>
    /// Accumulated steering: each step adds the steer direction and then keeps 97%, so steady input
    /// settles near 1/0.03, about 33 times the unit direction. Launch adds forward × 100, which
    /// decays to about 22 after 50 steps.
    /// </summary>
    private Vector3 movementDirection;

    /// <summary>
    /// Set at the end of Init; NetworkLand does nothing before then, since it relies on hasControl
    /// and swishSound, which Init fills.
    /// </summary>
    private bool hasInit = false;

    public void Launch(Vector3 forward)
    {
        enabled = true;
        counter = 0;
        // Adds to any leftover steering rather than replacing it.
        movementDirection += forward * 100;
        isOnTruck = false;
        hasStarted = true;
		timeSinceLaunch = 0;
		
        Init();

        if (PhotonServerConnector.IsNetworkMatch)
        {
            InitNetworkPlayer();
        }
    }

    public void Start()
    {
    }

	void Update()
	{
		timeSinceLaunch += Time.deltaTime;
	}
	
    private void OnEnable()
    {
    }

    private void InitNetworkPlayer()
    {
        m_NetworkPlayer = GetComponent<Landfall.Network.NetworkPlayer>();

        if (m_NetworkPlayer)
        {
            m_NetworkPlayer.StartSkydiving();
        }
    }

    public void Init()
    {
        standingData = GetComponent<StandingDataHandler>();
        ragdoll = GetComponent<RagdollHandler>();
        torso = GetComponentInChildren<Torso>().GetComponent<Rigidbody>();
        // An already cached player2dSFX is kept, so a later launch skips the lookup.
        if (!player2dSFX)
        {
            player2dSFX = GetComponentInChildren<Player2dSFX>();
        }
        
        if (player2dSFX)
        {
            player2dSFX.PlayCatapult();
        }

        // Searches inactive children too, because the flight loop object is activated only here
        // and deactivated on landing.
        swishSound = GetComponentInChildren<FlightLoopTag>(true).GetComponent<FMODUnity.StudioEventEmitter>();
        swishSound.gameObject.SetActive(true);
        swishSound.GetComponent<FMODUnity.StudioEventEmitter>().Play();
        hasControl = GetComponent<HasControl>();

        m_streamTweaker = FindObjectOfType<SkydivingStreamTweaker>();

        if (hasControl.hasControl)
        {
            if (m_streamTweaker == null)
            {
                Debug.LogError("Could not find SkydivingStreamTweaker! Must exist if streaming the world!");
            }
            else
            {
                m_streamTweaker.DoTweakSkydivingStreams();
            }
        }

        inputHandler = GetComponent<InputHandler>();
        // Skydiving forces replace normal gravity and input-driven animation; Land and NetworkLand
        // turn both back on.
        GetComponent<Gravity>().enabled = false;
        GetComponent<SetAnimationByInput>().enabled = false;
        GetComponent<AnimationHandler>().animationState = 0;
        // Without a PlayerCamera, mainCam stays null, and FixedUpdate then stops after the landing
        // check, so such a copy gets no diving forces.
        PlayerCamera playerCam = GetComponentInChildren<PlayerCamera>(true);
        if (playerCam != null)
        {
            mainCam = playerCam.transform;
        }

        shake = GetComponentInChildren<WobbleShake>(true);
        positionShake = GetComponentInChildren<PositionShake>();
        legLeft = GetComponentInChildren<KneeLeft>().GetComponent<Rigidbody>();
        legRight = GetComponentInChildren<KneeRight>().GetComponent<Rigidbody>();
        armLeft = GetComponentInChildren<HandLeft>().GetComponent<Rigidbody>();
        armRight = GetComponentInChildren<HandRight>().GetComponent<Rigidbody>();

        if (hasControl.hasControl)
        {
            shake.AddShake(Random.onUnitSphere * 2, .8f, Vector3.zero, 1);
        }

        hasInit = true;
    }

    void FixedUpdate()
    {
        if (!hasStarted)
        {
            return;
        }

        // Landing is checked before the camera check so that copies without a camera still land;
        // sinceGrounded under 0.3 s means the body touched ground recently.
        if (standingData.sinceGrounded < .3f && timeSinceLaunch > .34f) {

			Land ();
		}

		if (!mainCam)
        {
            return;
        }

        // Time airborne, capped at 10 s, scales the torso torque and downward pull: 0.5 s in the
        // air gives half the force of 1 s.
        float minDistance = standingData.sinceGrounded;
        minDistance = Mathf.Clamp(minDistance, 0, 10);

        ragdoll.timeToFall = -2;

        // A camera looking straight down (forward.y = -1) samples the curve at 1; looking level or
        // up samples it at 0.
        float controlMulti = downwardsControlCurve.Evaluate(Mathf.Clamp(-mainCam.transform.forward.y, 0, 1));


        float forwardForceMire = 1 - controlMulti;
        // Blends camera forward and input direction by controlMulti; for example, controlMulti
        // 0.25 takes a quarter from the camera and three quarters from input before normalizing.
        Vector3 moveDir = (mainCam.transform.forward * controlMulti + inputHandler.inputMovementDirection * forwardForceMire).normalized;
        // Removes any upward part so steering never lifts the player.
        moveDir.y = Mathf.Clamp(moveDir.y, -99999, 0);

        float limbMul = 1;

        // Holding Space brakes: limbs are pulled into an X around the torso, noise and shake grow
        // fivefold, the pull halves, and a small downward nudge replaces steering.
        if (Input.GetKey(KeyCode.Space))
        {
            limbMul = 5;
            breakMulti = .5f;
            movementDirection += Vector3.down * .2f;
            AddForceTowards(armLeft, torso.transform.position + torso.transform.up - torso.transform.right);
            AddForceTowards(armRight, torso.transform.position + torso.transform.up + torso.transform.right);

            AddForceTowards(legLeft, torso.transform.position - torso.transform.up - torso.transform.right);
            AddForceTowards(legRight, torso.transform.position - torso.transform.up + torso.transform.right);
        }
        else
        {
            limbMul = 1;
            breakMulti = 1;
            movementDirection += moveDir;
        }

        movementDirection *= 0.97f;

        // Below height 110 the vertical part is turned into horizontal speed of the same size, so
        // (3, -4, 0) becomes (5, 0, 0); a purely vertical vector becomes zero.
        if (torso.transform.position.y < 110)
        {
            movementDirection = new Vector3(movementDirection.x, 0, movementDirection.z).normalized * movementDirection.magnitude;
        }

        foreach (RigidbodyMovment rigMove in rigsToMove)
        {
            rigMove.rig.AddForce(rigMove.force * movementDirection * 1.7f * multiplier, ForceMode.Acceleration);
        }

        foreach (RigidbodyMovment rigsLift in rigsToLift)
        {
            rigsLift.rig.AddForce(rigsLift.force * Vector3.up * multiplier, ForceMode.Acceleration);
        }

        float multi = 1;

        // Walking backward flips the torque target from down to up.
        if (inputHandler.isWalkingBackward)
        {
            multi = -1;
        }
        // The axis is forward × target and the magnitude is the angle in degrees, so the torso
        // swings its forward toward the target; a level forward gives 90 × torqueMultiplier ×
        // minDistance.
        torso.AddTorque(torqueMultiplier * minDistance * (Vector3.Cross(torso.transform.forward, multi * Vector3.down).normalized * Vector3.Angle(torso.transform.forward, multi * Vector3.down)), ForceMode.Acceleration);

        float noiseScale = .5f;
        // Perlin noise sampled from the torso position and shifted by 0.5 so that each component
        // sits around zero.
        Vector3 randomVect = new Vector3(Mathf.PerlinNoise(torso.transform.position.x * noiseScale, torso.transform.position.y * noiseScale) - .5f, Mathf.PerlinNoise(torso.transform.position.y * noiseScale, torso.transform.position.y * noiseScale) - .5f, Mathf.PerlinNoise(torso.transform.position.z * noiseScale, torso.transform.position.y * noiseScale) - .5f);

        if (hasControl.hasControl)
        {
            // Shake grows with speed to the power 2.6, so doubling speed gives about 6 times the
            // shake; only the controlling player's wobble camera gets it, while positionShake gets
            // it for everyone.
            shake.AddShakeWorld(randomVect * limbMul * Mathf.Pow(rigsToMove[0].rig.velocity.magnitude, 2.6f) * Time.deltaTime * .001f * .2f, .5f, Vector3.zero, 1);
        }
        positionShake.AddShakeWorld(randomVect * limbMul * Mathf.Pow(rigsToMove[0].rig.velocity.magnitude, 2.6f) * Time.deltaTime * .001f * .2f, .5f, Vector3.zero);

        noiseScale = 3;

        foreach (RigidbodyMovment rm in rigs)
        {
            rm.rig.AddForce(rm.force * breakMulti * gravityMultiplier * minDistance * (-Vector3.up) * multiplier, ForceMode.Acceleration);
            Vector3 randomGravVect = new Vector3(Mathf.PerlinNoise(rm.rig.transform.position.x * noiseScale, rm.rig.transform.position.y * noiseScale) - .5f, Mathf.PerlinNoise(rm.rig.transform.position.y * noiseScale, rm.rig.transform.position.y * noiseScale) - .5f, Mathf.PerlinNoise(rm.rig.transform.position.z * noiseScale, rm.rig.transform.position.y * noiseScale) - .5f);
            // Unlike the other forces this uses ForceMode.Force, so heavier bodies are moved less.
            rm.rig.AddForce(rm.force * limbMul * breakMulti * gravityMultiplier * randomGravVect * 50 * multiplier, ForceMode.Force);
        }
    }

    /// <summary>
    /// Ends the dive on copies without control at a landing position the caller supplies; the
    /// controlling player lands through Land instead.
    /// </summary>
    public void NetworkLand(Vector3 pos)
    {
        if (!hasInit)
        {
            return;
        }

        if (hasControl != null && hasControl.hasControl)
        {
            return;
        }

        enabled = false;
        GetComponent<Gravity>().enabled = true;
        GetComponent<SetAnimationByInput>().enabled = true;

        Debug.Log("SPAWN TOUCHDOWN EFFECT");
        if (swishSound.gameObject)
        {
            swishSound.gameObject.SetActive(false);
            swishSound.GetComponent<FMODUnity.StudioEventEmitter>().Stop();
        }
        ParticlePlayer.PlayEffect(6, pos, Vector3.up);

        if (!hasControl.hasControl)
        {
            if (m_NetworkPlayer)
            {
                m_NetworkPlayer.StopSkydiving();
            }
            return;
        }
    }

    public void Land()
    {
        enabled = false;
        GetComponent<Gravity>().enabled = true;
        GetComponent<SetAnimationByInput>().enabled = true;

        Debug.Log("SPAWN TOUCHDOWN EFFECT");
        if (swishSound.gameObject)
        {
            swishSound.gameObject.SetActive(false);
            swishSound.GetComponent<FMODUnity.StudioEventEmitter>().Stop();
        }
        Vector3 pos = GetComponentInChildren<Torso>().transform.position;
        ParticlePlayer.PlayEffect(6, pos, Vector3.up);

        // Copies without control only leave the network skydiving state.
        if (!hasControl.hasControl)
        {
            if (m_NetworkPlayer)
            {
                m_NetworkPlayer.StopSkydiving();
            }
            return;
        }

        // The controlling player sends its torso position over the network for the landing.
        if (m_NetworkPlayer)
        {
            m_NetworkPlayer.SendSkydivingLand(pos);
        }

        // Init may not have found a tweaker, so it is looked up again; if it is still missing,
        // grounded streaming is not set.
        if (m_streamTweaker == null)
        {
            m_streamTweaker = FindObjectOfType<SkydivingStreamTweaker>();

            if (m_streamTweaker == null)
            {
                Debug.LogError("Could not find SkydivingStreamTweaker! Must exist if streaming the world!");
                return;
            }
        }

        m_streamTweaker.DoTweakGroundedStreams();
    }

    /// <summary>
    /// Spring-like pull: the acceleration is 100 times the offset, so a limb 0.5 m from its target
    /// gets 50.
    /// </summary>
    void AddForceTowards(Rigidbody rig, Vector3 pos)
    {
        Vector3 forceDir = pos - rig.position;
        rig.AddForce(forceDir * 100, ForceMode.Acceleration);
    }

    /// <summary>
    /// Launches locally, then sends the skydiving effect; this needs a NetworkPlayer on the same
    /// object.
    /// </summary>
    public void NetworkLaunch(Vector3 dir)
    {
        Launch(dir);
        GetComponent<Landfall.Network.NetworkPlayer>().SendEffect(WeaponEffect.Skydiving);
    }
}
