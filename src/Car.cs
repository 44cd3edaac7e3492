/*
 * Simulates arcade vehicle handling on mainRig. Each physics step measures what fraction of the
 * wheel checkers are grounded and uses it to scale the drive, steering, drift, braking and
 * sideways grip forces applied at every wheel, then drives engine, skid and brake sounds from
 * speed and slip. A car driven by the local player is simulated here; other cars ease toward the
 * pose last received through NetworkUpdate, and their rigidbodies turn kinematic after 10 seconds
 * without a message. A temporary owner sends its pose five times per second for a set time and
 * then freezes the car.
 */
using System;
using System.Collections;
using Landfall.Network;
using UnityEngine;

public class Car : MonoBehaviour
{
	/// <summary>
	/// If several seats have an input handler, the last one in child order becomes the driver seat.
	/// </summary>
	public Seat driverSeat { get; private set; }

	private void Awake()
	{
		this.allRigs = base.GetComponentsInChildren<Rigidbody>();
		this.checkers = base.GetComponentsInChildren<CollisionChecker>();
		this.seats = base.GetComponentsInChildren<Seat>();
		this.wheels = base.GetComponentsInChildren<Wheel>();
		this.input = base.GetComponent<GenericInputHandler>();
		this.sounds = base.GetComponent<VehicleSoundHandler>();
		this.shake = base.transform.root.GetComponentInChildren<WobbleShake>();
		Transform parent = base.GetComponentInChildren<Wheel>().transform.parent;
		// This takes every collider under the parent of the first Wheel found.
		this.wheelColliders = parent.GetComponentsInChildren<Collider>();
		for (int i = 0; i < this.seats.Length; i++)
		{
			if (this.seats[i].inputHandler)
			{
				this.driverSeat = this.seats[i];
			}
		}
	}

	/// <summary>
	/// Disabling the component stops FixedUpdate and Update, and clearing the shared material
	/// returns the colliders to the default physics material.
	/// </summary>
	public void Die()
	{
		base.enabled = false;
		Collider[] colliders = base.GetComponentsInChildren<Collider>();
		for (int i = 0; i < colliders.Length; i++)
		{
			colliders[i].sharedMaterial = null;
		}
	}

	private void FixedUpdate()
	{
		// This flag is recomputed every physics step and is true only when the driver's root is
		// the local player's root; Update reads it.
		this.isSimulatedByMe = false;
		if (this.driverSeat.occupant && this.driverSeat.occupant)
		{
			if (this.sounds)
			{
				this.sounds.Drive();
			}
			if (Player.localPlayer && Player.localPlayer.transform.root == this.driverSeat.occupant.transform.root)
			{
				this.isSimulatedByMe = true;
			}
		}
		float travelSign = 1f;
		// When reversing, slip is measured against the backward direction, so driving straight
		// backward gives an angle near 0, which is clamped up to 1.
		if (this.mainRig.transform.InverseTransformDirection(this.mainRig.velocity).z < 0f)
		{
			travelSign = -1f;
		}
		this.forwardVector = this.mainRig.transform.forward;
		if (this.removeY)
		{
			this.forwardVector.y = 0f;
		}
		float slipAngle = Mathf.Clamp(Vector3.Angle(this.mainRig.velocity, this.forwardVector * travelSign), 1f, 90f);
		// Reverse input is capped at 70% and the thrust eases toward the input at rate 3.
		this.thrust = Mathf.Lerp(this.thrust, Mathf.Clamp(this.input.inputDirection.z, -0.7f, 1f), Time.deltaTime * 3f);
		float speedTurnFactor = this.speedTurnCurve.Evaluate(this.mainRig.velocity.magnitude * travelSign);
		if (this.gainSpeedFromSlopeAmount != 0f)
		{
			// Only downhill pitch counts. For a forward y of -0.3 the target is 0.6; the value
			// rises by 0.0025 and falls by 0.01 of the gap per step, and is held to 0..1.
			float target = Mathf.Clamp(this.forwardVector.y * -1f, 0f, 1f) * 2f;
			this.slopeAmount = Mathf.Lerp(this.slopeAmount, target, (target > this.slopeAmount) ? 0.0025f : 0.01f);
			this.slopeAmount = Mathf.Clamp(this.slopeAmount, 0f, 1f);
		}
		this.groundMultiplier = 0f;
		for (int i = 0; i < this.checkers.Length; i++)
		{
			// With 4 checkers and 3 grounded the multiplier is 0.75, and each grounded checker
			// also scales angular velocity by angularDrag once more.
			if (this.checkers[i].sinceGrounded < 0.1f)
			{
				this.groundMultiplier += 1f / (float)this.checkers.Length;
				this.mainRig.angularVelocity *= this.angularDrag;
			}
		}
		// A nonzero minWheelMultiplier keeps the multiplier above zero, so sinceGrounded never
		// counts up in that case.
		this.groundMultiplier = Mathf.Clamp(this.groundMultiplier, this.minWheelMultiplier, 1f);
		if (this.groundMultiplier != 0f)
		{
			this.sinceGrounded = 0f;
		}
		else
		{
			this.sinceGrounded += Time.deltaTime;
		}
		if (this.groundMultiplier > 0f)
		{
			this.mainRig.angularVelocity *= 0.98f;
			// Drift values change only while grounded, so in the air they keep their last values.
			// Drifting cuts sideways grip to a quarter and raises driftAmount toward 1.
			if (this.input.space && this.canDrift)
			{
				this.driftMultiplier = 0.25f;
				this.driftAmount = Mathf.Lerp(this.driftAmount, 1f, Time.deltaTime * 2f);
			}
			else
			{
				this.driftMultiplier = 1f;
				this.driftAmount = Mathf.Lerp(this.driftAmount, 0f, Time.deltaTime * 3f);
			}
		}
		// Slip is floored at driftAmount times 70 degrees before being scaled; at full drift with
		// 20 degrees of slip the curve is read at 7.
		float driftGas = this.driftCurveGas.Evaluate(Mathf.Clamp(slipAngle, this.driftAmount * 70f, 999f) / 10f);
		foreach (Collider collider in this.wheelColliders)
		{
			// Friction is 5 divided by speed minus 0.2, clamped to 0..0.5: at speed 10 it is 0.3,
			// and from speed 25 up it is 0. At rest the division gives infinity, which the clamp
			// turns into 0.5.
			collider.material.dynamicFriction = Mathf.Clamp(5f / this.mainRig.velocity.magnitude - 0.2f, 0f, 0.5f);
		}
		foreach (Wheel wheel in this.wheels)
		{
			// Forces are applied once per wheel, so their totals grow with the wheel count.
			// Inactive wheels are skipped unless minWheelMultiplier is nonzero.
			if (wheel.isActive || this.minWheelMultiplier != 0f)
			{
				this.mainRig.AddForce(-this.mainRig.transform.up * this.mainRig.velocity.magnitude * this.downwardsForce * this.groundMultiplier, ForceMode.Acceleration);
				// Steering torque is raised by up to 1.5 times while drifting.
				this.mainRig.AddTorque(this.mainRig.transform.up * (1f + this.driftAmount * 0.5f) * this.input.inputDirection.x * this.driftTurnCurve.Evaluate(slipAngle / 90f) * speedTurnFactor * this.turnTorque * this.groundMultiplier, ForceMode.Acceleration);
				// The drive direction moves from body forward toward the wheel's forward as speed
				// rises, following the curve; with removeY it uses only the flattened forward.
				Vector3 driveDirection = Vector3.Lerp(this.forwardVector, this.removeY ? this.forwardVector : wheel.forward, this.useWheelToTurnCurve.Evaluate(this.mainRig.velocity.magnitude)).normalized;
				// Drive gains up to 20% when the velocity is angled away from forward; an angle of
				// 20 degrees or more gives a factor of 1.2.
				Vector3 driveForce = driveDirection * this.forwardForceMultiplier * this.groundMultiplier * (1f + Mathf.Clamp(Vector3.Angle(this.forwardVector, this.mainRig.velocity), 0f, 20f) * 0.01f);
				if (this.thrust != 0f)
				{
					driveForce *= this.thrust;
				}
				// The drive is split into a part across the velocity and a part along it, which
				// add back up to driveForce; both are applied only when the throttle is above 0.1.
				Vector3 force = Vector3.ProjectOnPlane(driveForce, this.mainRig.velocity);
				Vector3 forceAlongVelocity = driveForce - force;
				if (Mathf.Abs(this.thrust) > 0.1f)
				{
					this.mainRig.AddForceAtPosition(force, wheel.transform.position, ForceMode.Acceleration);
				}
				if (Mathf.Abs(this.thrust) > 0.1f)
				{
					this.mainRig.AddForceAtPosition(forceAlongVelocity, wheel.transform.position, ForceMode.Acceleration);
				}
				if (this.leanTorque != 0f)
				{
					this.mainRig.AddTorque(this.forwardVector * driveForce.magnitude * this.input.inputDirection.x * this.leanTorque, ForceMode.Acceleration);
				}
				// The throttle magnitude is floored at 0.2, so even coasting gets a fifth of the
				// counter-force.
				float thrustAmount = Mathf.Clamp(this.thrust, 0.2f, 1f);
				if (this.thrust < 0f)
				{
					thrustAmount = Mathf.Clamp(-this.thrust, 0.2f, 1f);
				}
				float slopeGain = 1f;
				if (this.gainSpeedFromSlopeAmount != 0f)
				{
					slopeGain = this.gainSpeedFromSlopeCurve.Evaluate(this.slopeAmount * this.gainSpeedFromSlopeAmount);
				}
				// This resistance grows with speed. With default fields, speed 20, full throttle
				// and all wheels grounded, it is 0.4 per wheel.
				this.mainRig.AddForceAtPosition(-this.mainRig.velocity.normalized * Mathf.Pow(this.mainRig.velocity.magnitude, 1f) * slopeGain * this.forwardForceMultiplier * this.driveCounter * this.staticBreakForce * this.groundMultiplier * thrustAmount, wheel.transform.position, ForceMode.Acceleration);
				// Only wheels ahead of the car's origin get the extra drift braking.
				if (base.transform.InverseTransformPoint(wheel.transform.position).z > 0f)
				{
					this.mainRig.AddForceAtPosition(-this.mainRig.velocity.normalized * Mathf.Pow(this.mainRig.velocity.magnitude, 1f) * this.forwardForceMultiplier * this.driftAmount * 0.02f * this.driftBreak * this.groundMultiplier, wheel.transform.position, ForceMode.Acceleration);
				}
				this.mainRig.AddForce(this.mainRig.velocity * this.breakForce * -1f * this.driftBreakForceCurve.Evaluate(slipAngle / 10f) * this.groundMultiplier, ForceMode.Acceleration);
				// Sideways grip opposes local sideways velocity. Drifting weakens it, and it is
				// also divided by driftGas.
				this.mainRig.AddForce(-this.mainRig.transform.right * this.mainRig.transform.InverseTransformDirection(this.mainRig.velocity).x * 0.2f * this.groundMultiplier * this.glide * this.driftMultiplier * 10f / driftGas, ForceMode.Acceleration);
			}
		}
		if (!this.sounds)
		{
			return;
		}
		if (this.driverSeat.occupant)
		{
			this.sounds.Drive();
		}
		else
		{
			this.sounds.StopDrive();
		}
		// Volume reaches full at a speed of about 33.3, and pitch spans 0.2 to 1.2. Volume jumps
		// up at once but falls smoothly.
		float targetVolume = Mathf.Clamp(this.mainRig.velocity.magnitude * 0.03f, 0f, 1f);
		this.drivePitch = Mathf.Clamp(this.mainRig.velocity.magnitude * 0.03f, 0.2f, 1.2f);
		this.driveVolume = Mathf.Lerp(this.driveVolume, targetVolume, Time.fixedDeltaTime * 3f);
		if (targetVolume > this.driveVolume)
		{
			this.driveVolume = targetVolume;
		}
		// For example, 30 degrees of slip at speed 5 gives 15, which is not above 15, so there is
		// no skid; at speed 6 it gives 18 and the car skids.
		if (slipAngle * this.groundMultiplier * Mathf.Clamp(this.mainRig.velocity.magnitude * 0.1f, 0f, 1f) > 15f)
		{
			this.sounds.Skid();
		}
		else
		{
			this.sounds.StopSkid();
		}
		if (this.thrust < -0.1f)
		{
			this.sounds.Brake();
		}
		else
		{
			this.sounds.stopBrake();
		}
		if (this.input.pressedH)
		{
			this.sounds.Honk();
		}
	}

	public void RemoveColliders()
	{
		// The drowned flag makes this run once.
		if (this.drowned)
		{
			return;
		}
		this.drowned = true;
		Collider[] colliders = base.GetComponentsInChildren<Collider>();
		for (int i = 0; i < colliders.Length; i++)
		{
			colliders[i].enabled = false;
		}
	}

	private void OnDisable()
	{
		// This stops the looping sounds when the car is disabled, for example by Die.
		if (!this.sounds)
		{
			return;
		}
		this.sounds.stopBrake();
		this.sounds.StopDrive();
		this.sounds.StopSkid();
	}

	private void Update()
	{
		// For the local driver, the received pose tracks the live pose and the freeze timer is
		// reset, so a later switch to remote mode starts without a snap.
		if (this.isSimulatedByMe)
		{
			this.UnFreeze();
			this.recievedPosition = this.mainRig.transform.position;
			this.recievedRotation = this.mainRig.transform.rotation;
			this.m_LastMessage = Time.time;
			return;
		}
		if (this.m_SendingTempUpdates)
		{
			this.recievedPosition = this.mainRig.transform.position;
			this.recievedRotation = this.mainRig.transform.rotation;
			return;
		}
		this.CheckForFreeze();
		// A zero position means nothing has been received yet, so the car is left where it is.
		if (this.recievedPosition != Vector3.zero)
		{
			this.MoveCar(Vector3.Lerp(this.mainRig.transform.position, this.recievedPosition, Time.deltaTime * 4f), Quaternion.Lerp(this.mainRig.transform.rotation, this.recievedRotation, Time.deltaTime * 3f));
		}
	}

	private void CheckForFreeze()
	{
		float time = Time.time;
		if (time - this.m_LastMessage > FREEZE_AFTER)
		{
			this.Freeze();
		}
	}

	private void MoveCar(Vector3 carPos, Quaternion carRot)
	{
		// Children are detached while the root moves to the rigidbody's pose, so the root catches
		// up to the physics body without moving them.
		Transform[] children = new Transform[base.transform.childCount];
		for (int i = 0; i < children.Length; i++)
		{
			children[i] = base.transform.GetChild(i);
		}
		for (int j = 0; j < children.Length; j++)
		{
			children[j].SetParent(null, true);
		}
		base.transform.position = this.mainRig.position;
		base.transform.rotation = this.mainRig.rotation;
		for (int k = 0; k < children.Length; k++)
		{
			children[k].SetParent(base.transform, true);
		}
		// Occupants and their weapons ride along during the move to the new pose, and afterward
		// they are left at the scene root.
		for (int l = 0; l < this.seats.Length; l++)
		{
			Transform occupant = this.seats[l].occupant;
			if (occupant)
			{
				WeaponHandler weaponHandler = occupant.transform.root.GetComponent<WeaponHandler>();
				if (weaponHandler)
				{
					if (weaponHandler.leftWeapon)
					{
						weaponHandler.leftWeapon.transform.SetParent(base.transform, true);
					}
					if (weaponHandler.rightWeapon)
					{
						weaponHandler.rightWeapon.transform.SetParent(base.transform, true);
					}
				}
				occupant.SetParent(base.transform, true);
			}
		}
		base.transform.position = carPos;
		base.transform.rotation = carRot;
		for (int m = 0; m < this.seats.Length; m++)
		{
			Transform occupant = this.seats[m].occupant;
			if (occupant)
			{
				WeaponHandler weaponHandler = occupant.transform.root.GetComponent<WeaponHandler>();
				if (weaponHandler)
				{
					if (weaponHandler.leftWeapon)
					{
						weaponHandler.leftWeapon.transform.SetParent(null, true);
					}
					if (weaponHandler.rightWeapon)
					{
						weaponHandler.rightWeapon.transform.SetParent(null, true);
					}
				}
				occupant.SetParent(null, true);
			}
		}
	}

	public void NetworkUpdate(Vector3 carPos, Quaternion carRot, Vector3 carInput, CarDrivingState state)
	{
		// A message wakes a frozen car.
		if (this.mainRig.isKinematic)
		{
			this.UnFreeze();
		}
		this.input.inputDirection = carInput;
		this.recievedPosition = carPos;
		this.recievedRotation = carRot;
		if ((state & CarDrivingState.HONK) == CarDrivingState.HONK)
		{
			// The honk sound plays only when the flag turns on, not on each message while it stays
			// on.
			if (!this.m_NetworkHonking && this.sounds)
			{
				this.sounds.Honk();
			}
			this.m_NetworkHonking = true;
		}
		else
		{
			this.m_NetworkHonking = false;
		}
		if ((state & CarDrivingState.DRIFTING) == CarDrivingState.DRIFTING)
		{
			this.m_NetworkDrifting = true;
		}
		else
		{
			this.m_NetworkDrifting = false;
		}
		// Feeding the drift flag into the input lets FixedUpdate's drift logic run for remote
		// cars.
		this.input.space = this.m_NetworkDrifting;
		this.m_LastMessage = Time.time;
	}

	public Damagable ApplyNetworkDamagable(byte carPartIndex, float carPartHealth, string carPartName, int carIndex, Action<int, byte, float> onDamage)
	{
		// Names are compared without regard to case; the first match is initialized and returned,
		// and null is returned when none matches.
		foreach (Damagable damagable in base.GetComponentsInChildren<Damagable>())
		{
			if (damagable.name.ToLower() == carPartName.ToLower())
			{
				damagable.NetworkInit(carPartIndex, carPartHealth, carIndex, onDamage);
				return damagable;
			}
		}
		return null;
	}

	public void LocalDrive()
	{
		if (this.m_TempUpdates != null)
		{
			// Stopping the coroutine skips its ending, so the car is not frozen afterward.
			base.StopCoroutine(this.m_TempUpdates);
			this.m_SendingTempUpdates = false;
		}
		this.UnFreeze();
	}

	public void AssignLocalTemporaryOwner(PhotonServerHandler networkHandler, float t)
	{
		int updatesPerSecond = 5;
		// Five updates per second give a send interval of 0.2 seconds; a new call replaces any
		// coroutine already running.
		float sendRate = 1f / (float)updatesPerSecond;
		if (this.m_TempUpdates != null)
		{
			base.StopCoroutine(this.m_TempUpdates);
		}
		this.m_TempUpdates = base.StartCoroutine(this.SendTempCarUpdates(networkHandler, t, sendRate));
	}

	private IEnumerator SendTempCarUpdates(PhotonServerHandler networkHandler, float totalTime, float sendRate)
	{
		this.isSimulatedByMe = false;
		this.m_SendingTempUpdates = true;
		float timer = 0f;
		float tickTimer = 0f;
		// Unscaled time keeps this timing independent of the time scale. Resetting tickTimer to
		// zero drops any overshoot, and at the end the car freezes unless the local player is
		// simulating it.
		while (timer < totalTime)
		{
			timer += Time.unscaledDeltaTime;
			tickTimer += Time.unscaledDeltaTime;
			if (tickTimer >= sendRate)
			{
				Vector3 position = this.mainRig.position;
				Quaternion rotation = this.mainRig.rotation;
				networkHandler.SendCarTempUpdate(position, rotation, this.m_NetworkIndex);
				tickTimer = 0f;
			}
			yield return null;
		}
		this.m_SendingTempUpdates = false;
		if (!this.isSimulatedByMe)
		{
			this.Freeze();
		}
		yield break;
	}

	public void AssignIndex(int carIndex)
	{
		this.m_NetworkIndex = carIndex;
	}

	public void UnFreeze()
	{
		// Only mainRig is checked, but the change is applied to every cached rigidbody.
		if (!this.mainRig.isKinematic)
		{
			return;
		}
		Debug.Log("UnFreezing Car");
		for (int i = 0; i < this.allRigs.Length; i++)
		{
			this.allRigs[i].isKinematic = false;
		}
	}

	public void Freeze()
	{
		if (this.mainRig.isKinematic)
		{
			return;
		}
		Debug.Log("Freezing car..." + base.name, this);
		for (int i = 0; i < this.allRigs.Length; i++)
		{
			this.allRigs[i].isKinematic = true;
		}
	}

	/// <summary>
	/// This is the lowest grounded fraction that FixedUpdate allows.
	/// </summary>
	public float minWheelMultiplier;

	public float leanTorque;

	public bool removeY;

	public bool canDrift = true;

	public float forwardForceMultiplier = 1f;

	public float driveCounter = 0.02f;

	public float driftBreak = 1f;

	public float breakForce = 1f;

	public float staticBreakForce = 1f;

	public float glide = 1f;

	public float angularDrag = 0.98f;

	private float thrust;

	public AnimationCurve driftCurveGas;

	public AnimationCurve driftBreakForceCurve;

	public AnimationCurve driftVecloityForceCurve;

	public AnimationCurve driftTurnCurve;

	public AnimationCurve lowSpeedGripCurve;

	public AnimationCurve speedTurnCurve;

	public AnimationCurve useWheelToTurnCurve;

	public float turnTorque = 1f;

	private float driftMultiplier = 1f;

	private float driftAmount;

	private WobbleShake shake;

	public Rigidbody mainRig;

	private Rigidbody[] allRigs;

	[HideInInspector]
	public float drivePitch = 0.5f;

	public float downwardsForce;

	private GenericInputHandler input;

	[HideInInspector]
	public float groundMultiplier = 1f;

	private CollisionChecker[] checkers;

	private Collider[] wheelColliders;

	private float sinceGrounded;

	private Wheel[] wheels;

	private VehicleSoundHandler sounds;

	private Seat[] seats;

	[HideInInspector]
	public float driveVolume;

	private bool drowned;

	[HideInInspector]
	public bool isSimulatedByMe;

	public AnimationCurve gainSpeedFromSlopeCurve;

	public float gainSpeedFromSlopeAmount;

	private float slopeAmount;

	private Vector3 forwardVector;

	private bool m_NetworkDrifting;

	private bool m_NetworkHonking;

	/// <summary>
	/// This stays at zero until a first pose arrives, and Update relies on that.
	/// </summary>
	private Vector3 recievedPosition;

	private Quaternion recievedRotation;

	private float m_LastMessage;

	private const float FREEZE_AFTER = 10f;

	private bool m_SendingTempUpdates;

	private Coroutine m_TempUpdates;

	private int m_NetworkIndex;
}
