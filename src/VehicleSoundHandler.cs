/*
 * Plays a car's FMOD sounds at its main rig: one-shots for events such as crash or honk, and three
 * start/stop loops for driving, skidding and braking. Each loop has a flag that keeps a second
 * start from creating a second instance, and Update keeps playing loops at the rig's position each
 * frame. Without a Car on the same object there is no position, so every play call does nothing.
 * Destroying the component stops the drive and skid loops.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public class VehicleSoundHandler : MonoBehaviour
{
	private Transform positionTransform;

	[EventRef]
	public string startSound;

	[EventRef]
	public string brake;

	[EventRef]
	public string crash;

	[EventRef]
	public string explode;

	[EventRef]
	public string honk;

	[EventRef]
	public string enter;

	[EventRef]
	public string exit;

	[EventRef]
	public string eject;

	[EventRef]
	public string pedal;

	/// <summary>
	/// Each flag is set on start and cleared on stop, and it guards both against duplicate starts
	/// and the per-frame updates.
	/// </summary>
	private bool isPlayingMovementLoop;

	private bool isPlayingSkidLoop;

	private bool isPlayingBrakeLoop;

	private Car car;

	/// <summary>
	/// Once Drive runs, holds the same instance as m_movementLoopInstance, and Update feeds it the
	/// car's drive pitch as Speed.
	/// </summary>
	private EventInstance sfx;

	private EventInstance sfxSkid;

	private EventInstance m_movementLoopInstance;

	[EventRef]
	public string m_movementLoopEvent;

	private EventInstance skidLoopInstance;

	[EventRef]
	public string skidLoopEvent;

	private EventInstance brakeInstance;

	[EventRef]
	public string brakeLoopEvent;

	private void Start()
	{
		car = GetComponent<Car>();
		if (car)
		{
			positionTransform = car.mainRig.transform;
		}
	}

	public void Update()
	{
		if (isPlayingMovementLoop)
		{
			sfx.setParameterValue("Speed", car.drivePitch);
		}
		if (isPlayingSkidLoop)
		{
			sfxSkid.setVolume(car.driveVolume);
		}
		// The 3D position updates below need the rig transform, while the parameter and volume
		// updates above run without it.
		if (!positionTransform)
		{
			return;
		}
		if (isPlayingMovementLoop)
		{
			m_movementLoopInstance.set3DAttributes(positionTransform.To3DAttributes());
		}
		if (isPlayingSkidLoop)
		{
			skidLoopInstance.set3DAttributes(positionTransform.To3DAttributes());
		}
		if (isPlayingBrakeLoop)
		{
			brakeInstance.set3DAttributes(positionTransform.To3DAttributes());
		}
	}

	public string MovementLoopEvent
	{
		get
		{
			return m_movementLoopEvent;
		}
		set
		{
			m_movementLoopEvent = value;
		}
	}

	public void Drive()
	{
		// Returns when the loop is already playing, so calling this every frame keeps a single
		// instance.
		if (!positionTransform || isPlayingMovementLoop)
		{
			return;
		}
		isPlayingMovementLoop = true;
		sfx = Create3DSound(m_movementLoopEvent, positionTransform.position);
		sfx.start();
		m_movementLoopInstance = sfx;
	}

	private void OnDestroy()
	{
		StopDrive();
		StopSkid();
	}

	public void StopDrive()
	{
		if (isPlayingMovementLoop)
		{
			// ALLOWFADEOUT lets the event fade out, and release frees the instance once it has
			// stopped.
			m_movementLoopInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			m_movementLoopInstance.release();
			isPlayingMovementLoop = false;
		}
	}

	public string SkidLoopEvent
	{
		get
		{
			return skidLoopEvent;
		}
		set
		{
			skidLoopEvent = value;
		}
	}

	public void Skid()
	{
		if (!positionTransform || isPlayingSkidLoop)
		{
			return;
		}
		isPlayingSkidLoop = true;
		EventInstance eventInstance = Create3DSound(skidLoopEvent, positionTransform.position);
		eventInstance.start();
		skidLoopInstance = eventInstance;
	}

	public void StopSkid()
	{
		if (isPlayingSkidLoop)
		{
			skidLoopInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			skidLoopInstance.release();
			isPlayingSkidLoop = false;
		}
	}

	public string BrakeLoopEvent
	{
		get
		{
			return brakeLoopEvent;
		}
		set
		{
			brakeLoopEvent = value;
		}
	}

	public void Brake()
	{
		if (!positionTransform || isPlayingBrakeLoop)
		{
			return;
		}
		isPlayingBrakeLoop = true;
		EventInstance eventInstance = Create3DSound(brakeLoopEvent, positionTransform.position);
		eventInstance.start();
		brakeInstance = eventInstance;
	}

	public void stopBrake()
	{
		brakeInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
		brakeInstance.release();
		isPlayingBrakeLoop = false;
	}

	public void StartSound()
	{
		if (!positionTransform)
		{
			return;
		}
		// One-shots fire and are forgotten at the rig's position at call time, so they do not
		// follow the car.
		RuntimeManager.PlayOneShot(startSound, positionTransform.position);
	}

	public void Crash()
	{
		if (!positionTransform)
		{
			return;
		}
		RuntimeManager.PlayOneShot(crash, positionTransform.position);
	}

	public void Explode()
	{
		if (!positionTransform)
		{
			return;
		}
		RuntimeManager.PlayOneShot(explode, positionTransform.position);
	}

	public void Honk()
	{
		if (!positionTransform)
		{
			return;
		}
		RuntimeManager.PlayOneShot(honk, positionTransform.position);
	}

	public void Enter()
	{
		if (!positionTransform)
		{
			return;
		}
		RuntimeManager.PlayOneShot(enter, positionTransform.position);
	}

	public void Exit()
	{
		if (!positionTransform)
		{
			return;
		}
		RuntimeManager.PlayOneShot(exit, positionTransform.position);
	}

	public void Eject()
	{
		if (!positionTransform)
		{
			return;
		}
		RuntimeManager.PlayOneShot(eject, positionTransform.position);
	}

	public void Pedal()
	{
		if (!positionTransform)
		{
			return;
		}
		RuntimeManager.PlayOneShot(pedal, positionTransform.position);
	}

	/// <summary>
	/// Builds an unstarted instance placed at position; the caller must start it and later stop and
	/// release it. A null or empty event name logs an error and returns a default instance.
	/// </summary>
	public static EventInstance Create3DSound(string fmodEvent, Vector3 position)
	{
		if (string.IsNullOrEmpty(fmodEvent))
		{
			Debug.LogError("Cannot create 3D sound with null string!");
			return default(EventInstance);
		}
		EventInstance result = RuntimeManager.CreateInstance(fmodEvent);
		result.set3DAttributes(position.To3DAttributes());
		return result;
	}
}
