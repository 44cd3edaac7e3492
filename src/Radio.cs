/*
 * Drives a looping 3D FMOD radio event attached to this object, created lazily on first use.
 * Channel switching and power changes play a one-shot sound and set event parameters. On destroy,
 * an initialized event is stopped immediately and released.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
public class Radio : MonoBehaviour
{
	[EventRef]
	public string radioEvent;

	[EventRef]
	public string switchChannelSound;

	[EventRef]
	public string onOffSwitchSound;

	private EventInstance radioPlayer;

	public float radioTypeValue;

	private float channelNum;

	private float powerState;

	private bool m_isInitialized;

	private static int NUM_CHANNELS = 2;

	private void Start()
	{
		if (!m_isInitialized)
		{
			Initialize();
		}
	}

	private void Initialize()
	{
		channelNum = 0f;
		radioPlayer = RuntimeManager.CreateInstance(radioEvent);
		radioPlayer.setParameterValue("RadioChannel", channelNum);
		radioPlayer.setParameterValue("RadioType", radioTypeValue);
		// Attaching the transform and rigidbody keeps the event positioned on the moving object.
		RuntimeManager.AttachInstanceToGameObject(radioPlayer, GetComponent<Transform>(), GetComponent<Rigidbody>());
		radioPlayer.start();
		m_isInitialized = true;
	}

	[ContextMenu("ChangeRadioChannel")]
	public void ChangeRadioChannel()
	{
		if (!m_isInitialized)
		{
			Initialize();
		}
		// Channels wrap after NUM_CHANNELS. For example, channel 1 plus 1 reaches 2 and wraps back
		// to 0.
		channelNum += 1f;
		if (channelNum >= (float)NUM_CHANNELS)
		{
			channelNum -= NUM_CHANNELS;
		}
		RuntimeManager.PlayOneShot(switchChannelSound, base.transform.position);
		radioPlayer.setParameterValue("RadioChannel", channelNum);
	}

	[ContextMenu("PowerOn")]
	public void PowerOn()
	{
		if (!m_isInitialized)
		{
			Initialize();
		}
		RuntimeManager.PlayOneShot(onOffSwitchSound, base.transform.position);
		// Power is the PowerParam parameter: 1 for on and 0 for off.
		radioPlayer.setParameterValue("PowerParam", 1f);
	}

	[ContextMenu("PowerOff")]
	public void PowerOff()
	{
		RuntimeManager.PlayOneShot(onOffSwitchSound, base.transform.position);
		radioPlayer.setParameterValue("PowerParam", 0f);
	}

	private void OnDestroy()
	{
		if (m_isInitialized)
		{
			radioPlayer.stop(STOP_MODE.IMMEDIATE);
			radioPlayer.release();
			m_isInitialized = false;
		}
	}
}
