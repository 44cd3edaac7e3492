/*
 * Switches a ConfigurableJoint between closed and open settings. OpenDoor applies the open
 * settings and starts a two-second countdown, which Update runs down before calling CloseDoor.
 * Calling OpenDoor again restarts the countdown.
 */
using UnityEngine;



public class CarDoor : MonoBehaviour
{
	public bool isOpen;
	private ConfigurableJoint joint;

	public JointSettings jointSettingsOpen;
	public JointSettings jointSettingsClosed;
	private float openFor;

	private void Start()
	{
		joint = GetComponent<ConfigurableJoint>();
		JointUtilities.SetJointSettings (jointSettingsClosed, joint);
	}

	private void Update()
	{
		if (isOpen) {

			openFor -= Time.deltaTime;
			if (openFor < 0) {
				CloseDoor ();
			}
		}
	}

	public void OpenDoor()
	{
		isOpen = true;
		JointUtilities.SetJointSettings (jointSettingsOpen, joint);
		openFor = 2f;
	}
	public void CloseDoor()
	{
		isOpen = false;
		JointUtilities.SetJointSettings (jointSettingsClosed, joint);
	}
}
